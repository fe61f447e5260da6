/*
 * Shows a list of Item records as rows with description and id, and reports a tapped row's Item to
 * the callback given at construction. The adapter owns the current list, which SetItems replaces
 * as a whole. Each view holder knows only its own adapter position. The adapter's click closure
 * resolves that position against the list at tap time.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;

using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class ItemLookupAdapter : RecyclerView.Adapter
    {
        private Action<Item> itemClickedListener;

        private List<Item> items;

        public ItemLookupAdapter(Action<Item> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        /// <summary>
        /// Replaces the list by reference and redraws every row. Passing null empties the view,
        /// because ItemCount then reports 0.
        /// </summary>
        public void SetItems(List<Item> items)
        {
            this.items = items; 
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (items == null) return 0;
                return items.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Item item = items[position];
            ItemLookupViewHolder extendedView = holder as ItemLookupViewHolder;

            if (item != null && extendedView != null)
            {
                extendedView.ItemName.Text = item.Description;
                extendedView.Id.Text = item.Id;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The position is resolved when the row is tapped, not when the holder is made,
            // because holders are reused for different rows. A position of -1, which RecyclerView
            // reports for a row no longer in the adapter, is ignored. So is a position past the
            // end of a shorter list set since binding.
            Action<int> clicked = (position) =>
            {
                if (items == null || position < 0 || position >= items.Count) return;
                Item item = items[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            };

            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_itemlookup, parent);
            return new ItemLookupViewHolder(view, clicked);
        }
    }

    public class ItemLookupViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        public TextView Id { get; private set; }

        Action<int> itemClicked;

        public ItemLookupViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.itemrow_itemName);
            Id = itemView.FindViewById<TextView>(Resource.Id.itemrow_itemNo);
			this.itemClicked = itemClicked;
			itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read at tap time and can be -1 while the row is being removed.
            itemClicked(AdapterPosition);
        }
    }
}
