/*
 * Caches the text views and the overflow button of one document line row. Only the overflow button
 * gets a click listener, so a tap elsewhere on the row triggers nothing here. A tap on the button
 * forwards the button view and the holder's current adapter position to the callback, which
 * DocumentLineAdapter turns into a line lookup.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class DocumentLineViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }

        public TextView ItemUnitOfMeasure { get; private set; }

        public TextView ItemTotalQty { get; private set; }

        public TextView ItemCurrentQty { get; private set; }

        public ImageButton OverflowMenu { get; private set; }

        private Action<View, int> overflowClicked;

        public DocumentLineViewHolder(View itemView, Action<View, int> overflowClicked)
            : base(itemView)
        {
            this.ItemName = itemView.FindViewById<TextView>(Resource.Id.docLineItemName);

            this.ItemUnitOfMeasure = itemView.FindViewById<TextView>(Resource.Id.docLineItemUnitOfMeasure);

            this.ItemTotalQty = itemView.FindViewById<TextView>(Resource.Id.docLineItemTotalQty);

            this.ItemCurrentQty = itemView.FindViewById<TextView>(Resource.Id.docLineItemCurrentQty);

            this.OverflowMenu = itemView.FindViewById<ImageButton>(Resource.Id.overflow_menu_button);

            this.overflowClicked = overflowClicked;
            this.OverflowMenu.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // A null callback leaves the button inert instead of throwing.
            if (overflowClicked != null)
            {
                // v is always the overflow button, since it is the only view this holder is
                // registered on; the position may be -1 when the holder is unbound.
                overflowClicked(v, AdapterPosition);
            }
        }
    }
}
