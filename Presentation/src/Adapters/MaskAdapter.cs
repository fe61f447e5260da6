/*
 * Lists Mask entries with their description and their number of journal lines, and handles two
 * kinds of tap. A tap on the row reports the Mask, and a tap on the overflow button reports the
 * button view and the Mask. One holder handles both through a single OnClick that tells them apart
 * by view id. The adapter's closures turn the holder's position into a Mask from the list last
 * given to SetMasks.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;

using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class MaskListAdapter : RecyclerView.Adapter
    {
        private Action<Mask> itemClickedListener;

        private Action<View, Mask> overflowClickedListener;

        private List<Mask> mask;

        public MaskListAdapter(Action<Mask> itemClickedListener, Action<View, Mask> overflowClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
            this.overflowClickedListener = overflowClickedListener;
        }

        public void SetMasks(List<Mask> mask)
        {
            this.mask = mask;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (mask == null) return 0;

                return mask.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Mask item = mask[position];
            MaskViewHolder extendedView = holder as MaskViewHolder;

            if (item != null && extendedView != null)
            {
                extendedView.ItemTitle.Text = item.Description;
                // The subtitle formats item.Journal.NumberOfJournalLines into
                // masklist_journalLinesNum, so every bound mask needs a non-null Journal.
                extendedView.ItemSubtitle.Text = string.Format(extendedView.ItemSubtitle.Context.Resources.GetString(Resource.String.masklist_journalLinesNum), item.Journal.NumberOfJournalLines);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Action<int> clicked = (position) =>
            {
                // RecyclerView reports position -1 for a holder whose row is no longer in the
                // adapter, and such taps are dropped.
                if (position < 0) return;

                Mask item = mask[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            };

            // The tapped button view is passed through with the Mask, so the listener receives the
            // exact view that was pressed.
            Action<View, int> overflowClicked = (overflowView, position) =>
            {
                if (position < 0) return;

                Mask item = mask[position];

                if (overflowClickedListener != null && item != null)
                {
                    overflowClickedListener(overflowView, item);
                }
            };

            View view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.rowdata_mask, parent);
            return new MaskViewHolder(view, clicked, overflowClicked);
        }
    }

    public class MaskViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemTitle { get; private set; }

        public TextView ItemSubtitle { get; private set; }

        public ImageButton ItemOverflow { get; private set; }

        private Action<int> itemClicked;

        private Action<View, int> overflowClicked;

        public MaskViewHolder(View itemView, Action<int> itemClicked, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.maskrow_itemTitle);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.maskrow_itemData);
            ItemOverflow = itemView.FindViewById<ImageButton>(Resource.Id.maskrow_overflowButton);

            this.itemClicked = itemClicked;
            this.overflowClicked = overflowClicked;

            // The button and the whole row both use this holder as their listener. Android
            // delivers a tap on the button to the button alone, so it does not also count as a row
            // tap.
            ItemOverflow.SetOnClickListener(this);
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            int id = v.Id;

            // The id separates the two sources, and any other view, namely the row itself, counts
            // as a row tap.
            if (id == Resource.Id.maskrow_overflowButton)
            {
                overflowClicked(v, AdapterPosition);
            }
            else
            {
                itemClicked(AdapterPosition);
            }
        }
    }
}
