/*
 * Renders the menu's TreeNode entries as rows with an icon, a caption and an optional debug
 * subtitle, and reports a tapped node to the callback given at construction. The icon comes from
 * the node's ActionItem type. Nodes without an ActionItem, or with an unmatched type, take it from
 * their Bitmap code through NAVImageCodeToResource. Rows for unsent worksheets and unsent
 * documents append a count from AppData, refreshed first through MaskModel or DocumentModel when
 * AppData marks it stale. Binding is async void, so RecyclerView does not wait for these
 * refreshes.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using Presentation.Utils.Utils;
using Presentation.Utils;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Models;

namespace Presentation.Adapters
{
    public class MenuAdapter : RecyclerView.Adapter
    {
        private Action<TreeNode> itemClickedListener;

        private List<TreeNode> nodes;

        private MaskModel maskModel;

        private DocumentModel documentModel;

        /// <summary>
        /// The context is used only to build the two models that refresh the counts.
        /// </summary>
        public MenuAdapter(Context context, Action<TreeNode> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
            maskModel = new MaskModel(context);
            documentModel = new DocumentModel(context);          
        }

        public void SetItems(List<TreeNode> nodes)
        {
            this.nodes = nodes; 
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (nodes == null) return 0;
                return nodes.Count;
            }
        }

        /// <summary>
        /// Because this method is async void, it returns to RecyclerView at the first await and
        /// finishes later on the same holder. By then that holder may be showing another row.
        /// </summary>
        public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TreeNode item = nodes[position];
            MenuItemViewHolder extendedView = holder as MenuItemViewHolder;

            if (item != null && extendedView != null)
            {
                // The caption is set first on every bind, so a reused holder drops any count
                // suffix from an earlier row before the counted branches add their own.
                extendedView.ItemName.Text = item.Caption;
                  
                // The subtitle shows the ActionItem's runtime type name, e.g. "WhoAmI", only when
                // AppData.UseDebugSettings is true for this context. Otherwise it is set to Gone
                // so it takes up no space.
                if (item.ActionItem != null && AppData.UseDebugSettings(extendedView.ItemSubtitle.Context))
                {
                    extendedView.ItemSubtitle.Text = item.ActionItem.GetType().Name;
                    extendedView.ItemSubtitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    extendedView.ItemSubtitle.Visibility = ViewStates.Gone;
                }

                if (item.ActionItem == null)
                {
                    extendedView.ItemIcon.SetImageResource(NAVImageCodeToResource(item.Bitmap));
                }            
                else if (item.ActionItem is MaskList)
                {
                    MaskList maskList = item.ActionItem as MaskList;

                    // Transfer, Receiving and Picking masks each get their own drawable, and every
                    // other MaskType uses the worksheet icon.
                    if (maskList.MaskType == MaskType.Transfer)
                    {
                        extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menmuitem_transfer);
                    }
                    else if (maskList.MaskType == MaskType.Receiving)
                    {
                        extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_receiving);
                    }
                    else if (maskList.MaskType == MaskType.Picking)
                    {
                        extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_shipping);
                    }
                    else
                    {
                        extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_worksheet);
                    }     
                }
                else if (item.ActionItem is MaskProcess)
                {
                }
                else if (item.ActionItem is ItemLookup)
                {
                    // Item, customer and vendor lookups share the search icon.
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_search);
                }
                else if (item.ActionItem is CustomerLookup)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_search);
                }
                else if (item.ActionItem is VendorLookup)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_search);
                }
                else if (item.ActionItem is MasterDataUpdate)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_update);
                }
                else if (item.ActionItem is CustomerVendorDataUpdate)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_update);
                }
                else if (item.ActionItem is ChangeStore)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_changestore);
                }
                else if (item.ActionItem is WhoAmI)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_whoami);
                }
                else if (item.ActionItem is DataRetrieval)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_retrieve);
                }              
                else if (item.ActionItem is MaintainDb)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_maintaindb);
                }
                else if (item.ActionItem is UnsentWorksheets)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_unsent);

                    // The count is refreshed only when AppData flags it as stale. Otherwise the
                    // cached AppData.WorksheetCount is shown without waiting.
                    if (AppData.WorksheetNumberNeedsUpdate)
                    {
                        await maskModel.UpdateWorksheetCount();
                    }

                    // After the await the holder may have been reused for another row, and writing
                    // the caption then would put this count on the wrong row. So if the holder was
                    // bound at position 3 but now sits at 7, the update is dropped and the later
                    // binding's text stays.
                    if (extendedView.AdapterPosition != position) return;

                    // The count is added in parentheses, e.g. caption "Worksheets" with count 4
                    // shows "Worksheets (4)".
                    extendedView.ItemName.Text = item.Caption + string.Format(" ({0})", AppData.WorksheetCount);
                }
                else if (item.ActionItem is UnsentDocuments)
                {
                    extendedView.ItemIcon.SetImageResource(Resource.Drawable.ic_menuitem_unsent);

                    // This uses the same stale-flag refresh and reused-holder check as the
                    // worksheet row, with DocumentModel and AppData.DocumentCount.
                    if (AppData.DocumentNumberNeedsUpdate)
                    {
                        await documentModel.UpdateDocumentCount();
                    }

                    if (extendedView.AdapterPosition != position) return;

                    extendedView.ItemName.Text = item.Caption + string.Format(" ({0})", AppData.DocumentCount);
                }
                else
                {
                    // ActionItem types not matched above fall back to the node's Bitmap code, as
                    // nodes without an ActionItem do.
                    extendedView.ItemIcon.SetImageResource(NAVImageCodeToResource(item.Bitmap));
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Action<int> clicked = (position) =>
            {
                // Taps are ignored when the position is -1 because the holder is being removed, or
                // past the end of a list replaced since binding.
                if (position < 0 || position >= nodes.Count) return;
                TreeNode item = nodes[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            };

            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_menuitem, parent);
            return new MenuItemViewHolder(view, clicked);
        }

        /// <summary>
        /// Turns a menu Bitmap code string into a drawable, and several codes share one drawable.
        /// Null, empty or unknown codes fall to the default branch and get ic_menuitem_default.
        /// </summary>
        private int NAVImageCodeToResource(string imageCode)
        {
            switch (imageCode)
            {
                case ("BITM01"):
                    return Resource.Drawable.ic_menuitem_whoami;
                case ("BITM02"):
                    return Resource.Drawable.ic_menuitem_maintaindb;
                case ("BITM03"):
                    return Resource.Drawable.ic_menuitem_update;
                case ("BITM04"):
                    return Resource.Drawable.ic_menuitem_changestore;
                case ("BITM05"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                case ("BITM06"):
                case ("BITM07"):
                case ("BITM08"):
                    return Resource.Drawable.ic_menuitem_default;
                case ("BITM09"):
                    return Resource.Drawable.ic_menuitem_receiving;
                case ("BITM10"):
                    return Resource.Drawable.ic_menuitem_default;
                case ("BITM11"):
                    return Resource.Drawable.ic_menmuitem_transfer;
                case ("BITM12"):
                    return Resource.Drawable.ic_menuitem_search;
                case ("BITM13"):
                    return Resource.Drawable.ic_menuitem_search;
                case ("BITM14"):
                    return Resource.Drawable.ic_menuitem_search;
                case ("BITM15"):
                    return Resource.Drawable.ic_menuitem_search;
                case ("BITM16"):
                    return Resource.Drawable.ic_menuitem_search;
                case ("BITM17"):
                    return Resource.Drawable.ic_back;
                case ("BITM18"):
                    return Resource.Drawable.ic_menuitem_update;
                case ("BITM19"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                case ("BITM20"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                case ("BITM21"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                case ("BITM22"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                case ("BITM23"):
                    return Resource.Drawable.ic_menuitem_worksheet;
                case ("BITM24"):
                    return Resource.Drawable.ic_menuitem_checkavail;
                default:
                    return Resource.Drawable.ic_menuitem_default;
            }
        }
    }

    public class MenuItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public ImageView ItemIcon { get; private set; }

        public TextView ItemName { get; private set; }

        public TextView ItemSubtitle { get; private set; }

        private Action<int> itemClicked;

        public MenuItemViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            // The three views are looked up once per holder, and each bind reuses them.
            ItemIcon = itemView.FindViewById<ImageView>(Resource.Id.menuitemrow_icon);
            ItemName = itemView.FindViewById<TextView>(Resource.Id.menuitemrow_itemTitle);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.menuitemrow_itemData);

            this.itemClicked = itemClicked;
            
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read at tap time, so the closure resolves the row this holder
            // currently shows.
            itemClicked(AdapterPosition);
        }
    } 
}
