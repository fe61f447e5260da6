/*
 * Extends the base screen with a drawer of actions for one item or variant. OnCreate wires a
 * recycler whose adapter calls ItemClicked on each tap. SetTypeItem stores the ids, fills the
 * adapter and unlocks the drawer. The toolbar action, shown only while the drawer is unlocked,
 * opens and closes it. SetTypeItem must run after OnCreate, since the adapter and drawer are
 * assigned there.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.ContextMenu;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using Presentation.Activities.MaskList;
using Presentation.Adapters;
using static MelriVik.Omni.Inventory.Core.Domain.ContextMenu.ContextMenu;

namespace Presentation.Activities.Base
{
    /// <summary>
    /// Adds an end-side drawer of item actions, locked shut until SetTypeItem supplies the items.
    /// </summary>
    public class InventoryContextMenuActivity : InventoryActivity
    {
        /// <summary>
        /// Passed unchanged as the ItemId and VariantId extras of the mask list intent; null until
        /// SetTypeItem runs.
        /// </summary>
        private string itemId;
        private string variantId;
        /// <summary>
        /// SetTypeItem sets this to Item, the only type ItemClicked acts on.
        /// </summary>
        private ContextMenuType type;

        private List<TreeNode> treeNodes;

        private RecyclerView contextMenuRecyclerView;
        private ContextMenuAdapter adapter;

        private DrawerLayout drawerLayout;

        protected override void OnCreate(Bundle bundle)
        {
            // The base OnCreate calls the overridden SetContentView, so the context-menu layout is
            // already inflated when the views below are looked up.
            base.OnCreate(bundle);

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // Locked closed at start, which also hides the toolbar action in OnCreateOptionsMenu.
            SetDrawerEnabled(GravityCompat.End, false);

            contextMenuRecyclerView = FindViewById<RecyclerView>(Resource.Id.contextMenuRecyclerView);

            contextMenuRecyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // Declares that adapter changes do not resize the list itself, which lets the recycler
            // skip a full relayout.
            contextMenuRecyclerView.HasFixedSize = true;

            contextMenuRecyclerView.AddItemDecoration(new DefaultItemDecoration(this));

            // Taps on drawer entries come back to ItemClicked with the tapped node.
            adapter = new ContextMenuAdapter(ItemClicked);
            contextMenuRecyclerView.SetAdapter(adapter);
        }

        /// <summary>
        /// Can be called again with new nodes; the adapter and ids are replaced each time.
        /// </summary>
        public void SetTypeItem(List<TreeNode> treeNodes, string itemId, string variantId)
        {
            type = ContextMenuType.Item;

            this.treeNodes = treeNodes;
            this.itemId = itemId;
            this.variantId = variantId;

            adapter.SetItems(treeNodes);
            SetDrawerEnabled(GravityCompat.End, true);
            // Rebuilds the options menu so the drawer toggle appears now that the drawer is
            // unlocked.
            SupportInvalidateOptionsMenu();
        }

        /// <summary>
        /// Only MaskList actions of item menus open a screen; other actions do nothing here.
        /// </summary>
        void ItemClicked(TreeNode treeNode)
        {
            if (type == ContextMenuType.Item)
            {
                if (treeNode.ActionItem is MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList)
                {
                    MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList mask = treeNode.ActionItem as MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems.MaskList;

                    // Explicit intent: the class is set directly, so no intent resolution takes
                    // place.
                    Intent intent = new Intent();
                    intent.SetClass(this, typeof(MaskListActivity));

                    // MaskGroup is optional; without it the extra is simply left out.
                    if (mask.MaskGroup != null)
                    {
                        intent.PutExtra("MaskGroup", mask.MaskGroup.Id);
                    }
                    // The enum is sent as its int value, so the receiving screen must cast it
                    // back.
                    intent.PutExtra("MaskType", (int)mask.MaskType);
                    intent.PutExtra("Caption", mask.Caption);
                    intent.PutExtra("ItemId", itemId);
                    intent.PutExtra("VariantId", variantId);

                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// Both layouts must contain drawer_layout and contextMenuRecyclerView; if either is
        /// missing, OnCreate fails with a null reference.
        /// </summary>
        protected override void SetContentView()
        {
            if (IsTablet)
            {
                SetContentView(Resource.Layout.activity_base_contextmenu_scroll);
            }
            else
            {
                SetContentView(Resource.Layout.activity_base_contextmenu);
            }
        }

        /// <summary>
        /// For example, enabled false gives LockModeLockedClosed, so the drawer can be opened
        /// neither by swipe nor by the toolbar action.
        /// </summary>
        void SetDrawerEnabled(int gravity, bool enabled)
        {
            var lockMode = DrawerLayout.LockModeLockedClosed;

            if (enabled)
            {
                lockMode = DrawerLayout.LockModeUnlocked;
            }
            drawerLayout.SetDrawerLockMode(lockMode, gravity);
        }

        /// <summary>
        /// If the end drawer is open it closes, otherwise it opens.
        /// </summary>
        void ToggleDrawer()
        {
            if (drawerLayout.IsDrawerOpen((int)GravityFlags.End))
            {
                drawerLayout.CloseDrawer((int)GravityFlags.End);
            }
            else
            {
                drawerLayout.OpenDrawer((int)GravityFlags.End);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The drawer toggle shows only while the end drawer is unlocked.
            if (drawerLayout.GetDrawerLockMode((int)GravityFlags.End) == DrawerLayout.LockModeUnlocked)
            {
                MenuInflater.Inflate(Resource.Menu.contextmenu, menu);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            // Returning true consumes the tap; every other item goes to the base handling.
            if (id == Resource.Id.action_contextMenu)
            {
                ToggleDrawer();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
