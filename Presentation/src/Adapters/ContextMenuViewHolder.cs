/*
 * Row holder for a list whose text view has the id name. It registers itself as the click listener
 * for the whole row and forwards each tap to the callback as the holder's adapter position, which
 * is -1 when unbound.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class ContextMenuViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        private Action<int> itemClicked;

        public ContextMenuViewHolder(View itemView, Action<int> itemClicked)
            : base(itemView)
        {
            this.ItemName = itemView.FindViewById<TextView>(Resource.Id.name);

            this.itemClicked = itemClicked;

            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
