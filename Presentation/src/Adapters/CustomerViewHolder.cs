/*
 * Caches the name TextView of a customer row. It sends every tap on the row to the callback as the
 * holder's adapter position, which is -1 if the holder is not bound.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class CustomerViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        private Action<int> itemClicked;

        public CustomerViewHolder(View itemView, Action<int> itemClicked)
            : base(itemView)
        {
            this.ItemName = itemView.FindViewById<TextView>(Resource.Id.customerName);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
