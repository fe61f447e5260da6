/*
 * Shows locations in location_list_item rows, one Name per row. SetItems swaps the list and calls
 * NotifyDataSetChanged so every visible row is rebound. Each row's holder reports taps by adapter
 * position, and the lambda built in OnCreateViewHolder looks that position up in the current list
 * before handing the location to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class LocationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is called; ItemCount then returns 0, so no row is bound.
        /// </summary>
        private List<Location> locations;

        private Action<Location> itemClickedListener;

        public LocationAdapter(Action<Location> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Location> locations)
        {
            this.locations = locations;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (locations == null)
                    return 0;

                return locations.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var location = locations[position];

            var itemViewHolder = holder as LocationViewHolder;

            if (location != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = location.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new LocationViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.location_list_item, parent), position =>
                                    {
                                        // Filters out -1, which RecyclerView reports for a holder
                                        // not bound to a row; the position then indexes the list
                                        // directly.
                                        if (position < 0)
                                            return;

                                        var location = locations[position];

                                        if (this.itemClickedListener != null && location != null)
                                        {
                                            this.itemClickedListener(location);
                                        }
                                    });

        }
    }
}
