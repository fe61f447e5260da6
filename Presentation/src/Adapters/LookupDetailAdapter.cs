/*
 * Shows a read-only list of label and value pairs, with Item1 as each row's label and Item2 as its
 * value. SetItems replaces the list as a whole, a null list shows no rows, and rows have no click
 * handling.
 */
using System.Collections.Generic;
using System;

using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;

using Presentation.Utils.Utils;
using Android.Graphics;

namespace Presentation.Adapters
{
    public class LookupDetailAdapter : RecyclerView.Adapter
    {
        private List<Tuple<string, string>> items;

        public LookupDetailAdapter()
        {
            
        }

        public void SetItems(List<Tuple<string,string>> items)
        {
            // Replacing the list and calling NotifyDataSetChanged redraws every row rather than
            // animating single changes.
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
            Tuple<string, string> item = items[position];
            LookupDetailViewHolder extendedView = holder as LookupDetailViewHolder;

            if (item != null && extendedView != null)
            {
                extendedView.ItemTitle.Text = item.Item1;
                extendedView.ItemSubtitle.Text = item.Item2;
            }            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            // The row layout is inflated through ViewUtils with the parent passed in. The holder
            // looks up the label and value views once, so later binds need no further lookups.
            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_lookupdetail, parent);
            return new LookupDetailViewHolder(view);
        }


    }

    public class LookupDetailViewHolder : RecyclerView.ViewHolder
    {
        public TextView ItemTitle { get; private set; }

        public TextView ItemSubtitle { get; private set; }
        
        public LookupDetailViewHolder(View itemView) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.lookuprow_label);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.lookuprow_value);
        }
    }
}
