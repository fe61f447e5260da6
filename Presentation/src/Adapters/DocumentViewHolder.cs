/*
 * Caches the name, number, item count and remaining quantity views of a document row, so that
 * DocumentAdapter can fill them on each bind. It reports a tap anywhere on the row as the holder's
 * adapter position.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class DocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        public TextView ItemNumber { get; private set; }

        public TextView ItemItems { get; private set; }

        public TextView ItemQtyLeft { get; private set; }

        private Action<int> itemClicked;

        public DocumentViewHolder(View itemView, Action<int> itemClicked)
            : base(itemView)
        {
            this.ItemName = itemView.FindViewById<TextView>(Resource.Id.docName);
            this.ItemNumber = itemView.FindViewById<TextView>(Resource.Id.docNumber);
            this.ItemItems = itemView.FindViewById<TextView>(Resource.Id.docItems);
            this.ItemQtyLeft = itemView.FindViewById<TextView>(Resource.Id.docQtyLeft);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is -1 when the holder is not bound to a row. The callback is invoked
            // without a null check, so it has to be supplied and must accept -1.
            itemClicked(AdapterPosition);
        }
    }
}
