/*
 * Lists counting areas in a RecyclerView, with each row showing the area name inserted into the
 * localized counting_area_name format string. SetItems swaps the list and rebinds everything. The
 * click lambda made for each row maps the holder's position back into the current list and hands
 * that counting area to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class CountingAreaAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Stays null until SetItems is called; ItemCount reports 0 in that state.
        /// </summary>
        private List<CountingArea> countingAreas;

        private Action<CountingArea> itemClickedListener;

        public CountingAreaAdapter(Action<CountingArea> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<CountingArea> countingAreas)
        {
            this.countingAreas = countingAreas;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (countingAreas == null)
                    return 0;

                return countingAreas.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var countingArea = countingAreas[position];

            var itemViewHolder = holder as CountingAreaViewHolder;

            if (countingArea != null && itemViewHolder != null)
            {
                // The format string is read from the row's own context on every bind. For example,
                // a format of "Area {0}" with AreaName "B2" would give "Area B2".
                itemViewHolder.ItemName.Text = string.Format(itemViewHolder.ItemName.Context.GetString(Resource.String.counting_area_name), countingArea.AreaName);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CountingAreaViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.counting_area_item, parent), position =>
                                    {
                                        // Covers a null list, the -1 reported for an unbound
                                        // holder, and a position left over from a longer list that
                                        // SetItems has since replaced.
                                        if (countingAreas == null || position < 0 || position >= countingAreas.Count)
                                            return;
                                        var countingArea = countingAreas[position];

                                        if (this.itemClickedListener != null && countingArea != null)
                                        {
                                            this.itemClickedListener(countingArea);
                                        }
                                    });

        }
    }
}
