/*
 * Shows a menu tree for the signed-in staff member and turns taps on its entries into screen
 * launches. OnCreateView builds the list with a MenuAdapter. It then shows the tree cached in
 * AppData or fetches one through MenuModel. LoadTreeNode either steps into a folder node or passes
 * a leaf's ActionItem to LoadScreen. LoadScreen matches the item's runtime type and starts an
 * activity with intent extras, shows a confirmation or information dialog, or opens a document
 * search dialog. selectedNode is the navigation state shared by IsTreeRoot, GoBack and GoHome,
 * which are public so the host can drive back and home navigation.
 */
using System;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using Presentation.Activities.MaskList;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Activities.Lookup;
using Android.Content;
using Presentation.Activities.SelectDocument;
using Presentation.Activities.VendorDocument;
using Presentation.Activities.ItemDocument;
using Presentation.Activities.CustomerDocument;
using Presentation.Activities.SelectActiveDocument;
using Presentation.Activities.Login;
using Android.Support.V7.App;
using Presentation.Activities.UnsentWorksheets;
using Presentation.Activities.Utility;
using Presentation.Dialogs;
using Presentation.Activities.LocationDocument;
using Presentation.Activities.Document;
using Android.App;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Android.Content.PM;

namespace Presentation.Activities.Menu
{
    /// <summary>
    /// Each menu level is shown in this one fragment. Moving between levels replaces the adapter's
    /// items instead of pushing new fragments, so the back stack holds only the screens that leaf
    /// entries start.
    /// </summary>
    public class MenuFragment : InventoryFragment
    {
        /// <summary>
        /// Request code for SelectDocument results. Every screen in this class is opened with
        /// StartActivity, so no result comes back to this fragment through it.
        /// </summary>
        private const int SelectDocumentRequestCode = 0;

        /// <summary>
        /// Created in OnCreateView with the activity as its context. It is used only to fetch the
        /// tree when AppData holds no cached tree.
        /// </summary>
        private MenuModel menuModel;
        /// <summary>
        /// The folder node whose children are listed. It is null until the first folder loads, and
        /// it never holds a leaf because leaves only launch screens.
        /// </summary>
        private TreeNode selectedNode;
        /// <summary>
        /// Created once per view. LoadTreeNode swaps its items and OnResume asks it to redraw them.
        /// </summary>
        private MenuAdapter adapter;
        /// <summary>
        /// The list that hosts the adapter. It is configured once in OnCreateView and is not
        /// touched during navigation.
        /// </summary>
        private RecyclerView menuRecyclerView;

        /// <summary>
        /// Takes no arguments and sets no argument bundle. Everything the fragment shows comes from
        /// AppData and from the menu tree.
        /// </summary>
        public static MenuFragment NewInstance()
        {
            var fragment = new MenuFragment();
            return fragment;
        }

        /// <summary>
        /// Runs each time the view is created. The model, adapter and layout manager are rebuilt on
        /// every run, while the tree itself lives on in AppData.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Options menus must be enabled here, or OnCreateOptionsMenu is never called for this
            // fragment.
            SetHasOptionsMenu(true);
            // A fresh model is made for each view, with the hosting activity as its context.
            menuModel = new MenuModel(Activity);

            // The layout is inflated without a parent. ViewUtils decides how the final flag is
            // used.
            var rootView = ViewUtils.Inflate(inflater, Resource.Layout.MenuLayout, null, true);
            // The id must exist in MenuLayout. Otherwise FindViewById returns null and the
            // configuration calls that follow throw.
            menuRecyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.menuRecyclerView);
            // The default LinearLayoutManager orientation is vertical, so each menu entry takes
            // one row.
            var layoutManager = new LinearLayoutManager(Activity);
            menuRecyclerView.SetLayoutManager(layoutManager);
            // The list size does not depend on item content, so the RecyclerView can skip full
            // relayouts when the items change.
            menuRecyclerView.HasFixedSize = true;
            // AddItemDecoration adds to a list, so calling it again would stack decorations. It is
            // called here, once per view, and not in LoadTreeNode, which runs on every navigation
            // step.
            menuRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            // Taps on the adapter's nodes route back through TreeNodeClicked into LoadTreeNode.
            adapter = new MenuAdapter(Activity, TreeNodeClicked);
            // The adapter is attached while still empty. LoadTreeNode fills it later, either right
            // away from the cache or after the awaited fetch finishes.
            menuRecyclerView.SetAdapter(adapter);

            // The menu tree is cached in AppData for the whole app. A recreated fragment reuses it
            // and reopens at the root, not at the node that was showing before.
            if (AppData.MenuTree == null)
            {
                // The fetch is not awaited here. OnCreateView returns an empty list at once, and
                // the rows appear when the task finishes and loads the root.
                LoadMenuTree();
            }
            else
            {
                // Cached path: the root folder is loaded synchronously, so the list, title and
                // icon are set before the view is returned.
                LoadTreeNode(AppData.MenuTree.Root);
            }
            // When the fetch path was taken, the view returned here may still have no rows.
            return rootView;
        }
        
        /// <summary>
        /// The adapter is redrawn on each resume so that captions or states changed by a child
        /// screen show without reloading the tree.
        /// </summary>
        public override void OnResume()
        {
            // The base class resumes first, then the list is redrawn.
            base.OnResume();
            // This redraws rows from the adapter's current items and does not change which node is
            // selected or what the title says.
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// This is async void, so any exception from GetMenuTree is not seen by OnCreateView. A
        /// null tree leaves the list empty, leaves AppData.MenuTree null and leaves selectedNode
        /// unset.
        /// </summary>
        private async void LoadMenuTree()
        {
            // AppData.Terminal.Staff must already be set when the view is created, because it is
            // read here before anything else checks it.
            MenuTree menuTree = await menuModel.GetMenuTree(AppData.Terminal.Staff);
            // A null result produces no message, and the cache stays null, so the next
            // OnCreateView tries the fetch again.
            if (menuTree != null)
            {
                // The tree is cached before it is shown, so a later OnCreateView skips the fetch.
                AppData.MenuTree = menuTree;
                // Loading the root also sets selectedNode, the title, the item list and the side
                // menu icon in a single call.
                LoadTreeNode(menuTree.Root);
            }
        }

        /// <summary>
        /// The callback handed to MenuAdapter. It only forwards, so taps and code-driven navigation
        /// such as GoBack share the same path.
        /// </summary>
        private void TreeNodeClicked(TreeNode treeNode)
        {
            LoadTreeNode(treeNode);
        }

        /// <summary>
        /// A node with no ActionItem is a folder: it becomes the selected node and its children
        /// fill the list. A node with an ActionItem is a leaf: it opens a screen and leaves
        /// selectedNode, the title and the list unchanged.
        /// </summary>
        private void LoadTreeNode(TreeNode node)
        {
            // Example: the root folder "Main" has a folder child "Pick" and a leaf "Who am I" with
            // a WhoAmI action. Tapping "Pick" makes it selectedNode and lists its children.
            // Tapping "Who am I" starts WhoAmIActivity and "Main" stays selected.
            if (node.ActionItem == null)
            {
                // This is assigned before the title and items change, so IsTreeRoot and GoBack
                // already see the new level by the time the list redraws.
                selectedNode = node;
                // The activity title follows the current folder, so it changes with each level of
                // navigation.
                Activity.Title = node.Caption;
                // The list shows only the direct children of the node, never the deeper levels.
                adapter.SetItems(node.Children);
                // Only the root has no parent, so it gets the side menu icon and every deeper
                // level gets the back arrow.
                if (node.Parent == null)
                {
                    SetActivityUpButton(Resource.Drawable.sidemenu);
                }
                else
                {
                    // Every level below the root, however deep, gets the same back arrow icon.
                    SetActivityUpButton(Resource.Drawable.arrow_back);
                }
            }
            else
            {
                // The leaf caption is passed on so the opened screen can use it as its title.
                LoadScreen(node.ActionItem, node.Caption);
            }
        }

        /// <summary>
        /// selectedNode is set only once a folder node has loaded. Before the tree arrives there
        /// is nothing to go up to, so this counts as the root.
        /// </summary>
        public bool IsTreeRoot()
        {
            // Example: at the root Parent is null, so the result is true. One level down Parent is
            // the root, so the result is false. Before any tree loads selectedNode is null, which
            // also gives true.
            if (selectedNode == null || selectedNode.Parent == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The up button is set only when the host is an InventoryActivity. Any other host keeps
        /// its own action bar state.
        /// </summary>
        void SetActivityUpButton(int resourcesId)
        {
            // The "is" test also accepts subclasses of InventoryActivity. SupportActionBar has to
            // be non-null for the two calls below to succeed.
            if (Activity is InventoryActivity)
            {
                ((InventoryActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                ((InventoryActivity)Activity).SupportActionBar.SetHomeAsUpIndicator(resourcesId);
            }
        }

        /// <summary>
        /// Maps each action item type to one screen or dialog. An item that matches no branch does
        /// nothing: no screen, no dialog and no message. The caption parameter is the tree node's
        /// caption.
        /// </summary>
        private void LoadScreen(ActionItem actionItem, string caption)
        {
            // Branches are tested top to bottom and the first match wins. The "is" tests also
            // match subclasses, so a more derived action type must be tested before any base type
            // it inherits from, or it will open the base type's screen.
            if (actionItem is MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList)
            {
                // After the "is" test above, this "as" cast cannot produce null.
                MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList maskItem = actionItem as MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList;
                // The intent is explicit: SetClass names the target activity by type, so no intent
                // filter is involved.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(MaskListActivity));
                // MaskGroup is optional. When it is absent, the extra is left out entirely, and
                // the receiver must handle the missing key.
                if (maskItem.MaskGroup != null)
                {
                    // Only the group's Id goes to the next screen, not the group object.
                    intent.PutExtra("MaskGroup", maskItem.MaskGroup.Id);
                }
                // The enum is sent as an int because intent extras carry primitives. The receiver
                // casts it back, so the enum's numeric values must stay stable.
                intent.PutExtra("MaskType", (int)maskItem.MaskType);
                // The mask list caption comes from the action item, while every other screen uses
                // the tree node caption.
                intent.PutExtra("Caption", maskItem.Caption);
                // The new screen opens on top of the menu. When the user returns, this fragment's
                // OnResume redraws the list.
                StartActivity(intent);
            }
            else if (actionItem is ItemLookup)
            {
                // Non-null here, because the "is" test above already matched.
                ItemLookup itemLookup = actionItem as ItemLookup;
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(ItemLookupActivity));
                // Lookups carry the entity id and card view settings from the menu configuration.
                // The item lookup is the only one that also carries a location code.
                intent.PutExtra("EntityId", itemLookup.EntityId);
                // CardView is copied unchanged from the action item. How it is used is up to the
                // lookup screen.
                intent.PutExtra("CardView", itemLookup.CardView);
                intent.PutExtra("LocationCode", itemLookup.LocationCode);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem is CustomerLookup)
            {
                // The customer lookup sends the same extras as the item lookup, except
                // LocationCode.
                CustomerLookup customerLookup = actionItem as CustomerLookup;
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(CustomerLookupActivity));
                intent.PutExtra("EntityId", customerLookup.EntityId);
                intent.PutExtra("CardView", customerLookup.CardView);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem is VendorLookup)
            {
                // Mirrors the customer lookup. Only the target activity differs.
                VendorLookup vendorLookup = actionItem as VendorLookup;
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(VendorLookupActivity));
                intent.PutExtra("EntityId", vendorLookup.EntityId);
                intent.PutExtra("CardView", vendorLookup.CardView);
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem is MasterDataUpdate)
            {
                // Held in a local so that the OK delegate can read UpdateType when the button is
                // tapped, which happens after LoadScreen has returned.
                MasterDataUpdate masterDataUpdate = actionItem as MasterDataUpdate;

                // The full type name keeps the support AlertDialog apart from the Android.App one,
                // because both namespaces are imported in this file.
                var builder = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                // Both update kinds show the same message. The kind only decides which extra is
                // sent after OK.
                builder.SetMessage(Resource.String.StatusUpdateDialogMessage);
                // Both update kinds restart through LoginActivity. ClearTop together with
                // SingleTop removes the screens above it and reuses an existing LoginActivity
                // instance, so the extra arrives through its new intent handler.
                builder.SetPositiveButton(Resource.String.DialogOKButton, delegate
                {
                    // Update sends UpdateReplication. Any other UpdateType, not only a full one,
                    // sends FullReplication.
                    if (masterDataUpdate.UpdateType == DataUpdateType.Update)
                    {
                        Intent intent = new Intent();
                        // In the shown code each intent carries exactly one of the two replication
                        // flags, never both.
                        intent.PutExtra("UpdateReplication", true);
                        intent.SetClass(Activity, typeof(LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                    else
                    {
                        Intent intent = new Intent();
                        intent.PutExtra("FullReplication", true);
                        intent.SetClass(Activity, typeof(LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                });

                // Cancel only closes the dialog and nothing is started.
                builder.SetNegativeButton(Resource.String.DialogCancelButton, delegate { });
                // Show returns at once. The menu stays as it is until a button is tapped.
                builder.Show();
            }
            else if (actionItem.GetType() == typeof(CustomerVendorDataUpdate))
            {
                // This branch tests with an exact type match, unlike the "is" tests above. A
                // subclass of CustomerVendorDataUpdate skips it and goes on to the later tests.
                // Because the match is exact, the cast here always succeeds.
                CustomerVendorDataUpdate customerVendorDataUpdate = actionItem as CustomerVendorDataUpdate;

                var builder = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                // Uses the same message resource as the master data update dialog.
                builder.SetMessage(Resource.String.StatusUpdateDialogMessage);
                builder.SetPositiveButton(Resource.String.DialogOKButton, delegate
                {
                    // Update sends CustomerVendorUpdateReplication. Any other value sends
                    // CustomerVendorFullReplication.
                    if (customerVendorDataUpdate.UpdateType == DataUpdateType.Update)
                    {
                        Intent intent = new Intent();
                        // Customer and vendor replication uses its own pair of extra names, so
                        // LoginActivity can tell this request apart from the master data flags.
                        intent.PutExtra("CustomerVendorUpdateReplication", true);
                        intent.SetClass(Activity, typeof(LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                    else
                    {
                        Intent intent = new Intent();
                        intent.PutExtra("CustomerVendorFullReplication", true);
                        intent.SetClass(Activity, typeof(LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop);
                        intent.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(intent);
                    }
                });

                builder.SetNegativeButton(Resource.String.DialogCancelButton, delegate { });
                // Cancel here also starts nothing. Only the OK delegate builds an intent.
                builder.Show();
            }
            else if (actionItem.GetType() == typeof(ChangeStore))
            {
                // ChangeStore, WhoAmI, UnsentDocuments and UnsentWorksheets are all matched by
                // exact type, and each sends only the caption to its screen.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(StoreSelectionActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem.GetType() == typeof(WhoAmI))
            {
                // WhoAmI carries no data this fragment reads. The target screen gets only its
                // title.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(WhoAmIActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem.GetType() == typeof(UnsentDocuments))
            {
                // Opens the list of unsent documents with the node caption as its title.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(UnsentDocumentsActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem.GetType() == typeof(MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.UnsentWorksheets))
            {
                // The fully qualified type name sets the action item class apart from the
                // UnsentWorksheets activity namespace, which is also imported.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(UnsentWorksheetsActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem is DataRetrieval)
            {
                // This branch uses "is", so subclasses of DataRetrieval land here too. Only the
                // caption is passed on.
                Intent intent = new Intent();
                intent.SetClass(Activity, typeof(DataRetrievalActivity));
                intent.PutExtra("Caption", caption);
                StartActivity(intent);
            }
            else if (actionItem is MaintainDb)
            {
                // Shows an information dialog only. This branch makes no call beyond building and
                // showing the dialog.
                var builder = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.MaintainDbDialogMessage);
                // This entry only shows a message. The single button closes it without further
                // action.
                builder.SetPositiveButton(Resource.String.DialogCloseButton, delegate { });

                // The dialog is not cancelled or stored, so the back key or the close button
                // dismisses it.
                builder.Show();
            }
            else if (actionItem is DocumentSearch)
            {
                // The callback runs only when the dialog returns a document id. The id is used
                // both as the lookup key and as the title of the document screen.
                DocumentSearchDialog documentSearchDialog = new DocumentSearchDialog((documentId) =>
                {
                    // Both search branches target DocumentActivity and send DocumentId and Caption
                    // with the same string.
                    Intent intent = new Intent();
                    intent.SetClass(Activity, typeof(DocumentActivity));
                    intent.PutExtra("DocumentId", documentId);
                    // Plain search opens the document with quantity input, and the blind search
                    // below uses blind input. The two branches differ only in this value.
                    intent.PutExtra("InputType", (int)DocumentInputType.List);
                    // IsSearch is set only by the two search branches. None of the menu document
                    // flows below send it.
                    intent.PutExtra("IsSearch", true);
                    intent.PutExtra("Caption", documentId);
                    StartActivity(intent);
                });

                // The dialog's title is the menu caption, while the screen it leads to uses the
                // document id as its title.
                documentSearchDialog.Show(Activity, caption);
            }
            else if (actionItem is DocumentSearchBlind)
            {
                DocumentSearchDialog documentSearchDialog = new DocumentSearchDialog((documentId) =>
                {
                    Intent intent = new Intent();
                    intent.SetClass(Activity, typeof(DocumentActivity));
                    intent.PutExtra("DocumentId", documentId);
                    intent.PutExtra("InputType", (int)DocumentInputType.Blind);
                    intent.PutExtra("IsSearch", true);
                    intent.PutExtra("Caption", documentId);
                    StartActivity(intent);
                });

                // Shown with the activity and the menu caption, the same as the plain search.
                documentSearchDialog.Show(Activity, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderCreateAll)
            {
                PickPurchaseReturnOrderCreateAll pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderCreateAll;
                // Each Create action passes its value type to one shared helper. Purchase returns
                // use Vendor, sales orders use Customer and transfers use Location.
                PickCreateAll(pickPurchaseReturnOrder.LocationCode, DocumentValueType.Vendor, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderCreateActive)
            {
                PickPurchaseReturnOrderCreateActive pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderCreateActive;
                // Same helper pattern as above. The Active helper opens
                // SelectActiveDocumentActivity.
                PickCreateActive(pickPurchaseReturnOrder.LocationCode, DocumentValueType.Vendor, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderCreateLocal)
            {
                PickPurchaseReturnOrderCreateLocal pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderCreateLocal;
                // Local create chooses its screen from the value type. Vendor here leads to
                // VendorDocumentActivity.
                PickCreateLocal(pickPurchaseReturnOrder.LocationCode, DocumentValueType.Vendor, caption);
            }

            else if (actionItem is PickSalesOrderCreateAll)
            {
                PickSalesOrderCreateAll pickSalesOrder = actionItem as PickSalesOrderCreateAll;
                // Sales order create with Customer: the same helper as the purchase return, with a
                // different value type.
                PickCreateAll(pickSalesOrder.LocationCode, DocumentValueType.Customer, caption);
            }
            else if (actionItem is PickSalesOrderCreateActive)
            {
                PickSalesOrderCreateActive pickSalesOrder = actionItem as PickSalesOrderCreateActive;
                // With Customer, PickCreateActive sends ValueType Customer to
                // SelectActiveDocumentActivity.
                PickCreateActive(pickSalesOrder.LocationCode, DocumentValueType.Customer, caption);
            }
            else if (actionItem is PickSalesOrderCreateLocal)
            {
                PickSalesOrderCreateLocal pickSalesOrder = actionItem as PickSalesOrderCreateLocal;
                // Example: PickSalesOrderCreateLocal leads to PickCreateLocal with Customer, which
                // opens CustomerDocumentActivity.
                PickCreateLocal(pickSalesOrder.LocationCode, DocumentValueType.Customer, caption);
            }

            else if (actionItem is PickTransferOrderCreateAll)
            {
                PickTransferOrderCreateAll pickTransferOrder = actionItem as PickTransferOrderCreateAll;
                // Transfers pass Location, so the All selection screen filters on locations.
                PickCreateAll(pickTransferOrder.LocationCode, DocumentValueType.Location, caption);
            }
            else if (actionItem is PickTransferOrderCreateActive)
            {
                PickTransferOrderCreateActive pickTransferOrder = actionItem as PickTransferOrderCreateActive;
                // Location value type for the Active create selection.
                PickCreateActive(pickTransferOrder.LocationCode, DocumentValueType.Location, caption);
            }
            else if (actionItem is PickTransferOrderCreateLocal)
            {
                PickTransferOrderCreateLocal pickTransferOrder = actionItem as PickTransferOrderCreateLocal;
                // With Location, PickCreateLocal opens LocationDocumentActivity.
                PickCreateLocal(pickTransferOrder.LocationCode, DocumentValueType.Location, caption);
            }

            else if (actionItem is PickPurchaseReturnOrderAllBlind)
            {
                PickPurchaseReturnOrderAllBlind pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderAllBlind;
                // Each Blind and List pair calls the same helper and differs only in the
                // DocumentInputType it passes.
                PickPurchaseReturnOrderAll(pickPurchaseReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderAllList)
            {
                PickPurchaseReturnOrderAllList pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderAllList;
                PickPurchaseReturnOrderAll(pickPurchaseReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderActiveBlind)
            {
                PickPurchaseReturnOrderActiveBlind pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderActiveBlind;
                // The Active purchase return pick goes to SelectActiveDocumentActivity with Blind
                // input.
                PickPurchaseReturnOrderActive(pickPurchaseReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderActiveList)
            {
                PickPurchaseReturnOrderActiveList pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderActiveList;
                PickPurchaseReturnOrderActive(pickPurchaseReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderItemBlind)
            {
                PickPurchaseReturnOrderItemBlind pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderItemBlind;
                // The Item variants open ItemDocumentActivity. Blind here, List in the next
                // branch.
                PickPurchaseReturnOrderItem(pickPurchaseReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderItemList)
            {
                PickPurchaseReturnOrderItemList pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderItemList;
                PickPurchaseReturnOrderItem(pickPurchaseReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderLocalBlind)
            {
                PickPurchaseReturnOrderLocalBlind pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderLocalBlind;
                // The Local purchase return pick opens VendorDocumentActivity directly, with no
                // selection screen in between.
                PickPurchaseReturnOrderLocal(pickPurchaseReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickPurchaseReturnOrderLocalList)
            {
                PickPurchaseReturnOrderLocalList pickPurchaseReturnOrder = actionItem as PickPurchaseReturnOrderLocalList;
                PickPurchaseReturnOrderLocal(pickPurchaseReturnOrder.LocationCode, DocumentInputType.List, caption);
            }

            else if (actionItem is PickSalesOrderAllBlind)
            {
                PickSalesOrderAllBlind pickSalesOrder = actionItem as PickSalesOrderAllBlind;
                // Sales order pick helpers fix ValueType to Customer inside each helper rather
                // than taking it as an argument.
                PickSalesOrderAll(pickSalesOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickSalesOrderAllList)
            {
                PickSalesOrderAllList pickSalesOrder = actionItem as PickSalesOrderAllList;
                PickSalesOrderAll(pickSalesOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickSalesOrderActiveBlind)
            {
                PickSalesOrderActiveBlind pickSalesOrder = actionItem as PickSalesOrderActiveBlind;
                // Active sales order pick with Blind input.
                PickSalesOrderActive(pickSalesOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickSalesOrderActiveList)
            {
                PickSalesOrderActiveList pickSalesOrder = actionItem as PickSalesOrderActiveList;
                PickSalesOrderActive(pickSalesOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickSalesOrderItemBlind)
            {
                PickSalesOrderItemBlind pickSalesOrder = actionItem as PickSalesOrderItemBlind;
                // Item-based sales order pick. No DocumentType extra is sent.
                PickSalesOrderItem(pickSalesOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickSalesOrderItemList)
            {
                PickSalesOrderItemList pickSalesOrder = actionItem as PickSalesOrderItemList;
                PickSalesOrderItem(pickSalesOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickSalesOrderLocalBlind)
            {
                PickSalesOrderLocalBlind pickSalesOrder = actionItem as PickSalesOrderLocalBlind;
                // The Local sales order pick opens CustomerDocumentActivity.
                PickSalesOrderLocal(pickSalesOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickSalesOrderLocalList)
            {
                PickSalesOrderLocalList pickSalesOrder = actionItem as PickSalesOrderLocalList;
                PickSalesOrderLocal(pickSalesOrder.LocationCode, DocumentInputType.List, caption);
            }

            else if (actionItem is PickTransferOrderAllBlind)
            {
                PickTransferOrderAllBlind pickTransferOrder = actionItem as PickTransferOrderAllBlind;
                // Transfer pick helpers fix ValueType to Location.
                PickTransferOrderAll(pickTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickTransferOrderAllList)
            {
                PickTransferOrderAllList pickTransferOrder = actionItem as PickTransferOrderAllList;
                PickTransferOrderAll(pickTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickTransferOrderActiveBlind)
            {
                PickTransferOrderActiveBlind pickTransferOrder = actionItem as PickTransferOrderActiveBlind;
                // Active transfer pick with Blind input.
                PickTransferOrderActive(pickTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickTransferOrderActiveList)
            {
                PickTransferOrderActiveList pickTransferOrder = actionItem as PickTransferOrderActiveList;
                PickTransferOrderActive(pickTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickTransferOrderItemBlind)
            {
                PickTransferOrderItemBlind pickTransferOrder = actionItem as PickTransferOrderItemBlind;
                // Item-based transfer pick. Like the other Item helpers, it sends no DocumentType.
                PickTransferOrderItem(pickTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickTransferOrderItemList)
            {
                PickTransferOrderItemList pickTransferOrder = actionItem as PickTransferOrderItemList;
                PickTransferOrderItem(pickTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is PickTransferOrderLocalBlind)
            {
                PickTransferOrderLocalBlind pickTransferOrder = actionItem as PickTransferOrderLocalBlind;
                // The Local transfer pick opens LocationDocumentActivity.
                PickTransferOrderLocal(pickTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is PickTransferOrderLocalList)
            {
                PickTransferOrderLocalList pickTransferOrder = actionItem as PickTransferOrderLocalList;
                PickTransferOrderLocal(pickTransferOrder.LocationCode, DocumentInputType.List, caption);
            }

            else if (actionItem is ReceivePurchaseOrderCreateAll)
            {
                ReceivePurchaseOrderCreateAll receivePurchaseOrder = actionItem as ReceivePurchaseOrderCreateAll;
                // The receive Create helpers take no input type. Each one fixes InputType and
                // DocumentType to Create itself.
                ReceivePurchaseOrderCreateAll(receivePurchaseOrder.LocationCode, caption);
            }
            else if (actionItem is ReceivePurchaseOrderCreateActive)
            {
                ReceivePurchaseOrderCreateActive receivePurchaseOrder = actionItem as ReceivePurchaseOrderCreateActive;
                // Same extras as the All create, sent to SelectActiveDocumentActivity.
                ReceivePurchaseOrderCreateActive(receivePurchaseOrder.LocationCode, caption);
            }
            else if (actionItem is ReceivePurchaseOrderCreateLocal)
            {
                ReceivePurchaseOrderCreateLocal receivePurchaseOrder = actionItem as ReceivePurchaseOrderCreateLocal;
                // The Local create receive opens VendorDocumentActivity and sends no Value extra.
                ReceivePurchaseOrderCreateLocal(receivePurchaseOrder.LocationCode, caption);
            }

            else if (actionItem is ReceivePurchaseOrderAllBlind)
            {
                ReceivePurchaseOrderAllBlind receivePurchaseOrder = actionItem as ReceivePurchaseOrderAllBlind;
                // Every purchase order receive helper sends IsReceivePO true, whatever the input
                // type or screen.
                ReceivePurchaseOrderAll(receivePurchaseOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceivePurchaseOrderAllList)
            {
                ReceivePurchaseOrderAllList receivePurchaseOrder = actionItem as ReceivePurchaseOrderAllList;
                ReceivePurchaseOrderAll(receivePurchaseOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceivePurchaseOrderActiveBlind)
            {
                ReceivePurchaseOrderActiveBlind receivePurchaseOrder = actionItem as ReceivePurchaseOrderActiveBlind;
                // Active purchase order receive with Blind input.
                ReceivePurchaseOrderActive(receivePurchaseOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceivePurchaseOrderActiveList)
            {
                ReceivePurchaseOrderActiveList receivePurchaseOrder = actionItem as ReceivePurchaseOrderActiveList;
                ReceivePurchaseOrderActive(receivePurchaseOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceivePurchaseOrderItemBlind)
            {
                ReceivePurchaseOrderItemBlind receivePurchaseOrder = actionItem as ReceivePurchaseOrderItemBlind;
                // Item-based purchase order receive. It keeps IsReceivePO but sends no
                // DocumentType.
                ReceivePurchaseOrderItem(receivePurchaseOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceivePurchaseOrderItemList)
            {
                ReceivePurchaseOrderItemList receivePurchaseOrder = actionItem as ReceivePurchaseOrderItemList;
                ReceivePurchaseOrderItem(receivePurchaseOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceivePurchaseOrderLocalBlind)
            {
                ReceivePurchaseOrderLocalBlind receivePurchaseOrder = actionItem as ReceivePurchaseOrderLocalBlind;
                // The Local purchase order receive opens VendorDocumentActivity with no Value
                // extra.
                ReceivePurchaseOrderLocal(receivePurchaseOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceivePurchaseOrderLocalList)
            {
                ReceivePurchaseOrderLocalList receivePurchaseOrder = actionItem as ReceivePurchaseOrderLocalList;
                ReceivePurchaseOrderLocal(receivePurchaseOrder.LocationCode, DocumentInputType.List, caption);
            }

            else if (actionItem is ReceiveSalesReturnOrderAllBlind)
            {
                ReceiveSalesReturnOrderAllBlind receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderAllBlind;
                // Sales return receives use the Customer value type, which matches the sales order
                // picks.
                ReceiveSalesReturnOrderAll(receiveSalesReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderAllList)
            {
                ReceiveSalesReturnOrderAllList receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderAllList;
                ReceiveSalesReturnOrderAll(receiveSalesReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderActiveBlind)
            {
                ReceiveSalesReturnOrderActiveBlind receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderActiveBlind;
                // The Active sales return receive, which sends IsReceivePO true.
                ReceiveSalesReturnOrderActive(receiveSalesReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderActiveList)
            {
                ReceiveSalesReturnOrderActiveList receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderActiveList;
                ReceiveSalesReturnOrderActive(receiveSalesReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderItemBlind)
            {
                ReceiveSalesReturnOrderItemBlind receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderItemBlind;
                // The Item sales return receive, which sends no IsReceivePO extra.
                ReceiveSalesReturnOrderItem(receiveSalesReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderItemList)
            {
                ReceiveSalesReturnOrderItemList receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderItemList;
                ReceiveSalesReturnOrderItem(receiveSalesReturnOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderLocalBlind)
            {
                ReceiveSalesReturnOrderLocalBlind receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderLocalBlind;
                // The Local sales return receive opens CustomerDocumentActivity.
                ReceiveSalesReturnOrderLocal(receiveSalesReturnOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveSalesReturnOrderLocalList)
            {
                ReceiveSalesReturnOrderLocalList receiveSalesReturnOrder = actionItem as ReceiveSalesReturnOrderLocalList;
                ReceiveSalesReturnOrderLocal(receiveSalesReturnOrder.LocationCode, DocumentInputType.List, caption);
            }

            else if (actionItem is ReceiveTransferOrderAllBlind)
            {
                ReceiveTransferOrderAllBlind receiveTransferOrder = actionItem as ReceiveTransferOrderAllBlind;
                // Transfer receives use the Location value type.
                ReceiveTransferOrderAll(receiveTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveTransferOrderAllList)
            {
                ReceiveTransferOrderAllList receiveTransferOrder = actionItem as ReceiveTransferOrderAllList;
                ReceiveTransferOrderAll(receiveTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveTransferOrderActiveBlind)
            {
                ReceiveTransferOrderActiveBlind receiveTransferOrder = actionItem as ReceiveTransferOrderActiveBlind;
                // The Active transfer receive, which sends IsReceivePO true.
                ReceiveTransferOrderActive(receiveTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveTransferOrderActiveList)
            {
                ReceiveTransferOrderActiveList receiveTransferOrder = actionItem as ReceiveTransferOrderActiveList;
                ReceiveTransferOrderActive(receiveTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveTransferOrderItemBlind)
            {
                ReceiveTransferOrderItemBlind receiveTransferOrder = actionItem as ReceiveTransferOrderItemBlind;
                // The Item transfer receive, which sends no IsReceivePO extra.
                ReceiveTransferOrderItem(receiveTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveTransferOrderItemList)
            {
                ReceiveTransferOrderItemList receiveTransferOrder = actionItem as ReceiveTransferOrderItemList;
                ReceiveTransferOrderItem(receiveTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
            else if (actionItem is ReceiveTransferOrderLocalBlind)
            {
                ReceiveTransferOrderLocalBlind receiveTransferOrder = actionItem as ReceiveTransferOrderLocalBlind;
                // The Local transfer receive opens LocationDocumentActivity.
                ReceiveTransferOrderLocal(receiveTransferOrder.LocationCode, DocumentInputType.Blind, caption);
            }
            else if (actionItem is ReceiveTransferOrderLocalList)
            {
                ReceiveTransferOrderLocalList receiveTransferOrder = actionItem as ReceiveTransferOrderLocalList;
                ReceiveTransferOrderLocal(receiveTransferOrder.LocationCode, DocumentInputType.List, caption);
            }
        }
        /// <summary>
        /// Value is sent empty so the selection screen starts unfiltered for the given value type.
        /// </summary>
        private void PickCreateAll(string locationCode, DocumentValueType valueType, string caption)
        {
            Intent intent = new Intent();
            // SelectDocumentActivity is the target for every All variant. The Active create helper
            // below differs from this one only in its target.
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            // ValueType is whatever the caller passed in: Vendor, Customer or Location.
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            // Example: PickCreateAll("L1", Vendor, "Returns") sends LocationCode L1, ValueType
            // Vendor, an empty Value, Pick, DocumentType Create, InputType Create and Caption
            // Returns.
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Sends the same extras as PickCreateAll, but to SelectActiveDocumentActivity.
        /// </summary>
        private void PickCreateActive(string locationCode, DocumentValueType valueType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Local create opens the document screen that matches the value type (vendor, customer or
        /// location), and no Value extra is sent.
        /// </summary>
        private void PickCreateLocal(string locationCode, DocumentValueType valueType, string caption)
        {
            Intent intent = new Intent();
            // Example: Customer opens CustomerDocumentActivity and Location opens
            // LocationDocumentActivity. Vendor, and any other value, falls through to
            // VendorDocumentActivity.
            intent.SetClass(Activity, valueType == DocumentValueType.Customer ? typeof(CustomerDocumentActivity)
                : valueType == DocumentValueType.Location ? typeof(LocationDocumentActivity) : typeof(VendorDocumentActivity));
            // Sends no Value extra, because the document screen opens directly without a selection
            // list.
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Active variants open SelectActiveDocumentActivity with DocumentType Document. The
        /// Create variants use Create.
        /// </summary>
        private void PickPurchaseReturnOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            // ValueType is fixed to Vendor here instead of taken from a parameter, as it is in the
            // Create helpers.
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            // InputType is Blind or List, whichever the menu branch chose.
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Item variants send no DocumentType extra, so the receiver sees its default for that
        /// key.
        /// </summary>
        private void PickPurchaseReturnOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            // Pick is the process type, the same as in every helper above the receive section.
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Customer counterpart of PickPurchaseReturnOrderActive. Only ValueType differs.
        /// </summary>
        private void PickSalesOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Customer counterpart of PickPurchaseReturnOrderItem. DocumentType is left out here
        /// too.
        /// </summary>
        private void PickSalesOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Location counterpart of the Active pick helpers, with DocumentType Document.
        /// </summary>
        private void PickTransferOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Location counterpart of the Item pick helpers, with no DocumentType extra.
        /// </summary>
        private void PickTransferOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// Example: PickPurchaseReturnOrderAllBlind with location L1 sends LocationCode L1,
        /// ValueType Vendor, an empty Value, Pick, DocumentType Document and InputType Blind.
        /// </summary>
        private void PickPurchaseReturnOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Local variants send no Value extra and open the document screen that matches the value
        /// type: vendor, customer or location.
        /// </summary>
        private void PickPurchaseReturnOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            // The target is fixed to VendorDocumentActivity, not chosen from the value type as in
            // PickCreateLocal.
            intent.SetClass(Activity, typeof(VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            // Unlike the Item helpers, the Local helpers do send DocumentType Document.
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Customer version of the All pick helper, targeting SelectDocumentActivity.
        /// </summary>
        private void PickSalesOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Opens CustomerDocumentActivity with no Value extra.
        /// </summary>
        private void PickSalesOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(CustomerDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Location version of the All pick helper.
        /// </summary>
        private void PickTransferOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Opens LocationDocumentActivity with no Value extra.
        /// </summary>
        private void PickTransferOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(LocationDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Pick);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// This is the same as PickCreateAll with Receive and Vendor, and it also sets IsReceivePO
        /// true.
        /// </summary>
        private void ReceivePurchaseOrderCreateAll(string locationCode, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            // IsReceivePO is sent by every purchase order receive helper, including the Create
            // ones.
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Same extras as ReceivePurchaseOrderCreateAll, with SelectActiveDocumentActivity as the
        /// target.
        /// </summary>
        private void ReceivePurchaseOrderCreateActive(string locationCode, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// Fixed to VendorDocumentActivity. Like every Local helper, it sends no Value extra.
        /// </summary>
        private void ReceivePurchaseOrderCreateLocal(string locationCode, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Create);
            intent.PutExtra("InputType", (int)DocumentInputType.Create);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// IsReceivePO is true for Active purchase orders, and also for Active sales returns and
        /// Active transfers below.
        /// </summary>
        private void ReceivePurchaseOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Item purchase order receive keeps IsReceivePO true but, like every Item helper,
        /// sends no DocumentType.
        /// </summary>
        private void ReceivePurchaseOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Customer version of ReceivePurchaseOrderActive, which still sends IsReceivePO true.
        /// </summary>
        private void ReceiveSalesReturnOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The sales return Item variant sends no IsReceivePO extra, unlike the Active one.
        /// </summary>
        private void ReceiveSalesReturnOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Location version of the Active receive helper, which also sends IsReceivePO true.
        /// </summary>
        private void ReceiveTransferOrderActive(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectActiveDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The transfer Item variant also sends no IsReceivePO extra.
        /// </summary>
        private void ReceiveTransferOrderItem(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(ItemDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The All variant for purchase orders sets IsReceivePO true. The All variants for sales
        /// returns and transfers set it explicitly false.
        /// </summary>
        private void ReceivePurchaseOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            // IsReceivePO by helper: purchase orders send true everywhere. Sales returns and
            // transfers send true for Active, false for All, and no extra at all for Item and
            // Local.
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Local purchase order receive: VendorDocumentActivity, no Value extra, IsReceivePO
        /// true.
        /// </summary>
        private void ReceivePurchaseOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(VendorDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Vendor);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", true);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Customer All receive targets SelectDocumentActivity with Receive and DocumentType
        /// Document.
        /// </summary>
        private void ReceiveSalesReturnOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            // IsReceivePO is explicitly false here, while the Active sales return variant sends
            // true.
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Local sales return variant omits IsReceivePO and Value.
        /// </summary>
        private void ReceiveSalesReturnOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(CustomerDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Customer);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The Location All receive mirrors the sales return one, with ValueType Location.
        /// </summary>
        private void ReceiveTransferOrderAll(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("Value", string.Empty);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            // IsReceivePO is explicitly false for the All transfer receive.
            intent.PutExtra("IsReceivePO", false);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }
        /// <summary>
        /// The Local transfer receive omits IsReceivePO and Value and opens
        /// LocationDocumentActivity.
        /// </summary>
        private void ReceiveTransferOrderLocal(string locationCode, DocumentInputType inputType, string caption)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(LocationDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)DocumentValueType.Location);
            intent.PutExtra("DocumentProcessType", (int)DocumentProcessType.Receive);
            intent.PutExtra("DocumentType", (int)DocumentType.Document);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("Caption", caption);
            StartActivity(intent);
        }

        /// <summary>
        /// The base options menu is built first, and the debug entry is added on top of it.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Calling the base first keeps any entries it adds. The debug entry is then added to
            // the same menu.
            base.OnCreateOptionsMenu(menu, inflater);
            // The debug ticket menu entry is added only when the package with this exact name is
            // installed on the device. Otherwise the options menu has no entry for this fragment.
            if (AppUtils.IsPackageInstalled("melrivik.omni.pos.android", Activity))
            {
                // The inflated entries go into the menu passed in, and OnOptionsItemSelected
                // handles them by item id.
                inflater.Inflate(Resource.Menu.HydraDebugTicket, menu);
            }
        }
        /// <summary>
        /// Items other than the debug ticket go to the base handler, which also covers the home
        /// button.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // This switch handles only menu_debugTicket. Every other id goes on to the base
            // handler.
            switch (item.ItemId)
            {
                case Resource.Id.menu_debugTicket:
                    // AppData is cleared before the staff record is read from AppData.Terminal, so
                    // this path depends on Clear leaving Terminal.Staff in place. Keep the two
                    // steps in this order.
                    AppData.Clear();
                    Intent replicationIntent = new Intent();
                    Staff staff = AppData.Terminal.Staff;
                    replicationIntent.PutExtra("DoLogin", true);
                    // The staff id and password are copied into the result intent as extras.
                    replicationIntent.PutExtra("StaffId", staff.Id);
                    replicationIntent.PutExtra("Password", staff.Password);
                    // The staff id and password go back to the calling activity as an Ok result
                    // with DoLogin set. Finishing this activity then hands control to that caller
                    // so it can log in again.
                    Activity.SetResult(Result.Ok, replicationIntent);
                    // Finish ends the host activity, not only this fragment, so the whole menu
                    // screen closes.
                    Activity.Finish();
                    // Returning true marks the item as consumed, so the base handler does not see
                    // it.
                    return true;
            }
            // The base handler covers ids this fragment does not know, including the home button.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns false at the root so the caller can handle back itself. Otherwise it moves up
        /// one level and reports the back press as handled.
        /// </summary>
        public bool GoBack()
        {
            // selectedNode is always a folder node, because LoadTreeNode never assigns a leaf to
            // it. Its parent is therefore a folder too. Before the tree arrives it is null, and
            // back is left to the caller.
            if (selectedNode != null && selectedNode.Parent != null)
            {
                // Example: at Main > Pick > Sales, back loads Pick, which becomes selectedNode. A
                // second back reaches Main, and a third returns false.
                LoadTreeNode(selectedNode.Parent);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks parent links up to the node with no parent and loads it. At the root this reloads
        /// the same node.
        /// </summary>
        public void GoHome()
        {
            // selectedNode has to be set before GoHome is called, because the loop reads its
            // Parent directly.
            var treeNode = selectedNode;
            // Example: from Main > Pick > Sales the loop steps from Sales to Pick to Main and
            // stops at Main, whose Parent is null.
            while (treeNode.Parent != null)
            {
                treeNode = treeNode.Parent;
            }
            // Loading the root resets the title, the list and the side menu icon in one call.
            LoadTreeNode(treeNode);
        }
    }
}
