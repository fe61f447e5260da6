/*
 * Lists journal lines with a title, a subtitle of variant and unit, and a rounded quantity. Taps
 * on a row's overflow button are forwarded together with the button view and the row's
 * JournalLine. Binding and click handling both go through GetItem, which can reverse the order
 * according to AppSettings.JournalListDisplayMode. In reversed mode a display position and a list
 * index therefore differ. SetJournalLines replaces the list as a whole.
 */
using System.Collections.Generic;
using System;

using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;

using Presentation.Utils.Utils;

using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Utils;

namespace Presentation.Adapters
{
    class JournalAdapter : RecyclerView.Adapter
    {
        private Action<View, JournalLine> overflowClickedAction;

        private List<JournalLine> journalLines;

        public JournalAdapter(Action<View, JournalLine> overflowClickedAction)
        {
            this.overflowClickedAction = overflowClickedAction;
        }

        /// <summary>
        /// Maps a display position to a list index according to the journal display setting. With
        /// NormalDirection the stored order is kept; any other mode reverses it. For example, with 5
        /// lines, position 0 shows index 4 and position 4 shows index 0.
        /// </summary>
        public JournalLine GetItem(int position)
        {
            if (AppSettings.JournalListDisplayMode == MelriVik.Omni.Inventory.Core.Domain.Utils.AppSettings.ListDisplayMode.NormalDirection)
            {    
                return journalLines[position];
            }
            else
            {
                return journalLines[journalLines.Count - position - 1];
            }
        }

        public void SetJournalLines(List<JournalLine> journalLines)
        {
            // Every row is redrawn. The display mode is read on each GetItem call, so rows already
            // on screen show a mode change only after they are bound again.
            this.journalLines = journalLines;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (journalLines == null) return 0;
                return journalLines.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            JournalLine item = GetItem(position);
            JournalViewHolder extendedView = holder as JournalViewHolder;

            if (item != null && extendedView != null)
            {
                extendedView.ItemTitle.Text = item.Item.Description;
                // The subtitle is the variant followed by a space when one exists, then the unit
                // code. For example, variant "RED" and unit "PCS" give "RED PCS", and no variant
                // gives "PCS".
                string itemSubtitle = string.Empty;
                if (item.Item.Variant != null)
                {
                    itemSubtitle += item.Item.Variant + " ";
                }
                itemSubtitle += item.UnitOfMeasure.Code;
                extendedView.ItemSubtitle.Text = itemSubtitle;
                // The quantity is rounded to two decimals before it goes into the journal_qty
                // format string, so 3.14159 shows as 3.14.
                extendedView.ItemQty.Text = string.Format(extendedView.ItemQty.Context.Resources.GetString(Resource.String.journal_qty), Math.Round(item.Qty, 2));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Bounds are checked against ItemCount before GetItem, since the holder may report -1
            // or a position from before a list change. The checked position is then mapped through
            // GetItem, so in reversed mode the listener gets the line the user actually saw, e.g.
            // position 0 of 5 gives index 4.
            Action<View, int> overflowClicked = (overflowView, position) =>
            {
                if (position < 0 || position >= ItemCount) return;
                JournalLine item = GetItem(position);

                if (overflowClickedAction != null && item != null)
                {
                    overflowClickedAction(overflowView, item);
                }
            };

            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_journalline, parent);
            return new JournalViewHolder(view, overflowClicked);
        }
    }

    public class JournalViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemTitle { get; private set; }

        public TextView ItemSubtitle { get; private set; }

        public TextView ItemQty { get; private set; }

        public ImageButton ItemOverflowButton { get; private set; }

        private Action<View, int> overflowClicked;

        public JournalViewHolder(View itemView, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.journalrow_itemTitle);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.journalrow_itemData);
            ItemQty = itemView.FindViewById<TextView>(Resource.Id.journalrow_qty);

            this.overflowClicked = overflowClicked;

            // Only the overflow button gets this holder as its listener, so a tap elsewhere in the
            // row does nothing here.
            ItemOverflowButton = itemView.FindViewById<ImageButton>(Resource.Id.journalrow_overflowButton);
            ItemOverflowButton.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            int id = v.Id;

            if (id == Resource.Id.journalrow_overflowButton)
            {
                overflowClicked(v, AdapterPosition);
            }
        }
    }
}
