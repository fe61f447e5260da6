/*
 * Holds the name TextView of one active-document row. It turns a tap anywhere on the row into a
 * call to the given callback with the holder's current adapter position, which is -1 when the row
 * is not bound.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class ActiveDocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        private Action<int> itemClicked;

        public ActiveDocumentViewHolder(View itemView, Action<int> itemClicked)
            : base(itemView)
        {
            this.ItemName = itemView.FindViewById<TextView>(Resource.Id.activeDocumentName);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
