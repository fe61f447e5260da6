/*
 * Lists Vendor records by name and reports a tapped row's Vendor to the callback given at
 * construction. SetItems swaps in a new list and redraws every row. On a tap the holder sends its
 * current adapter position, and the adapter's closure looks it up in whatever list is set at that
 * moment.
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
    public class VendorLookupAdapter : RecyclerView.Adapter
    {
        private Action<Vendor> itemClickedListener;

        private List<Vendor> vendors;

        public VendorLookupAdapter(Action<Vendor> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Vendor> vendors)
        {
            this.vendors = vendors;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                // A null list, before SetItems is called or after null is passed to it, shows no
                // rows.
                if (vendors == null) return 0;
                return vendors.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Vendor item = vendors[position];
            VendorViewHolder extendedView = holder as VendorViewHolder;

            if (item != null && extendedView != null)
            {
                extendedView.ItemName.Text = item.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Action<int> clicked = (position) =>
            {
                // A tap is ignored when no list is set or the position is -1 because the row is
                // leaving the adapter. It is also ignored when a shorter list has replaced the old
                // one, e.g. position 5 after SetItems with 3 vendors.
                if (vendors == null || position < 0 || position >= vendors.Count) return;
                Vendor item = vendors[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            };

            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_vendorlookup, parent);
            return new VendorViewHolder(view, clicked);
        }
    }

    public class VendorViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

		Action<int> itemClicked;

        public VendorViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.vendorrow_itemName);			
            this.itemClicked = itemClicked;			
			// The whole row view is the click target, so a tap anywhere on it reaches OnClick.
			itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
