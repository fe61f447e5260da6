/*
 * Shows the detail lines of one item, vendor or customer lookup in a list. OnCreateView builds the
 * models and the list, and OnResume reads the lookup type and ids from the fragment arguments and
 * starts the matching load. Each load awaits the lookup model, then either fills the adapter or
 * finishes the host activity when nothing is returned. While resumed, the fragment is registered
 * as a broadcast observer with an InventoryActivity host and unregistered in OnPause. A finish
 * broadcast received in that window closes the activity.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Views;
using Android.Support.V7.Widget;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.ContextMenu;
using Android.Content;

namespace Presentation.Activities.LookupDetailScreen
{
    public class LookupDetailFragment : InventoryFragment, IBroadcastObserver
    {
        /// <summary>
        /// Stored in the arguments as an int under "LookupType", so reordering the members changes
        /// which lookup an existing int selects: Item is 0, Vendor is 1, Customer is 2.
        /// </summary>
        public enum LookupType { Item, Vendor, Customer }

        LookupDetailAdapter adapter;
        LookupModel lookupModel;
        ItemModel itemModel;
        RecyclerView itemLookupRecyclerView;

        public static LookupDetailFragment NewInstance()
        {
            return new LookupDetailFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The models take the activity as context and must exist before OnResume calls the
            // load methods, which the fragment lifecycle ensures by running OnCreateView first.
            lookupModel = new LookupModel(Activity);
            itemModel = new ItemModel(Activity);

            var view = Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.LookupItemLayout, null, true);
            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);
            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new LookupDetailAdapter();
            itemLookupRecyclerView.SetAdapter(adapter);

           return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Registering here and removing in OnPause limits broadcasts to the time the fragment
            // is resumed.
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).AddObserver(this);
            }
            // Arguments is read without a null check, so it must be set before the fragment
            // resumes. Without a "LookupType" key nothing is loaded.
            if (Arguments.ContainsKey("LookupType"))
            {
                var lookupType = (LookupType)Arguments.GetInt("LookupType");
                // With debug settings on, the caption is not applied and the activity keeps its
                // current title.
                if (!AppData.UseDebugSettings(Activity))
                {
                    Activity.Title = Arguments.GetString("Caption", string.Empty);
                }

                // This runs on every resume, so coming back from another screen loads the lookup
                // again.
                if (lookupType == LookupType.Customer)
                {
                    var customerId = Arguments.GetString("EntityId");
                    var cardView = Arguments.GetString("CardView");
                    LoadCustomer(customerId, cardView);
                }
                else if (lookupType == LookupType.Item)
                {
                    // Item values default to empty strings, while the customer and vendor branches
                    // use GetString without a default and get null for a missing key.
                    var itemId = Arguments.GetString("EntityId", string.Empty);
                    var barcode = Arguments.GetString("Barcode", string.Empty);
                    var variantId = Arguments.GetString("VariantId", string.Empty);
                    var locationCode = Arguments.GetString("LocationCode", string.Empty);
                    var cardView = Arguments.GetString("CardView", string.Empty);
                    LoadItem(itemId, barcode, variantId, locationCode, cardView);
                }
                else if (lookupType == LookupType.Vendor)
                {
                    var vendorId = Arguments.GetString("EntityId");
                    var cardView = Arguments.GetString("CardView");
                    LoadVendor(vendorId, cardView);
                }
            }
        }

        public override void OnPause()
        {
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).RemoveObserver(this);
            }
            base.OnPause();
        }

        public async void LoadCustomer(string customerId, string cardView)
        {
            // A null result closes the whole host activity, not just this fragment.
            var lookup = await lookupModel.CustomerLookupGet(customerId, cardView);
            if (lookup == null)
            {
                Activity.Finish();
            }
            else
            {
                adapter.SetItems(lookup.Lines);
            }
        }

        public async void LoadItem(string itemId, string barcode, string variantId, string locationCode, string cardView)
        {
            // The raw barcode is replaced by the parsed one before the lookup, so the lookup only
            // ever receives the parsed value.
            barcode = await itemModel.ParseBarcode(barcode);
            var lookup = await lookupModel.ItemLookupGet(itemId, barcode, variantId, cardView, locationCode);
            if (lookup == null)
            {
                Activity.Finish();
            }
            else
            {
                adapter.SetItems(lookup.Lines);

                // The item context menu is set only when the host supports it and the menu tree
                // yields at least one Item node. The menu is keyed by the lookup's id and variant
                // code.
                if (Activity is InventoryContextMenuActivity)
                {
                    List<TreeNode> nodes = ContextMenu.GetAvailableNodes(ContextMenu.ContextMenuType.Item, AppData.MenuTree);
                    if (nodes != null && nodes.Count > 0)
                    {
                        (Activity as InventoryContextMenuActivity).SetTypeItem(nodes, lookup.Id, lookup.VariantCode);
                    }
                }
            }
        }

        public async void LoadVendor(string vendorId, string cardView)
        {
            var lookup = await lookupModel.VendorLookupGet(vendorId, cardView);
            if (lookup == null)
            {
                Activity.Finish();
            }
            else
            {
                adapter.SetItems(lookup.Lines);
            }
        }


        public void BroadcastReceived(Intent intent)
        {
            string action = intent.Action;
            // Only the finish action is handled, and any other action is ignored.
            switch (action)
            {
                case "Com.Melrivik.Omni.Pos.FinishActivity":
                    Activity.Finish();
                    return;
            }
        }
    }
}
