/*
 * Shows one row per DataSync record: its Id as the title, its creation time, a progress count and
 * its update type. Unlike the other adapters here, it takes no click listener, and the holder
 * class defined alongside it registers no click handling. SetDataSyncs replaces the list and
 * rebinds all rows.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class DataRetrievalAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetDataSyncs is called; ItemCount returns 0 in that state.
        /// </summary>
        private List<DataSync> dataSyncs;

        public DataRetrievalAdapter()
        {
        }

        public void SetDataSyncs(List<DataSync> dataSyncs)
        {
            this.dataSyncs = dataSyncs;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (dataSyncs == null)
                    return 0;

                return dataSyncs.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var dataSync = dataSyncs[position];

            var itemViewHolder = holder as DataRetrievalViewHolder;

            if (dataSync != null && itemViewHolder != null)
            {
                itemViewHolder.ItemTitle.Text = dataSync.Id;

                if (dataSync.CreateDate.HasValue)
                {
                    // "g" is the general pattern of the current culture: short date followed by
                    // short time.
                    itemViewHolder.ItemUpdateTime.Text = dataSync.CreateDate.Value.ToString("g");
                }

                // Joins Count and TotalCount with a slash; for example, 37 and 120 give "37/120".
                itemViewHolder.ItemCount.Text = (dataSync.Count + "/" + dataSync.TotalCount);
                itemViewHolder.ItemUpdateType.Text = dataSync.DataUpdateType.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DataRetrievalViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.data_retrieval_list_item, parent));
        }
    }

    /// <summary>
    /// Looks up the four TextViews of a data_retrieval_list_item row once, in the constructor, so
    /// that each bind only sets their text.
    /// </summary>
    public class DataRetrievalViewHolder : RecyclerView.ViewHolder
    {
        public TextView ItemTitle { get; private set; }

        public TextView ItemUpdateTime { get; private set; }

        public TextView ItemCount { get; private set; }

        public TextView ItemUpdateType { get; private set; }

        public DataRetrievalViewHolder(View itemView)
            : base(itemView)
        {
            this.ItemTitle = itemView.FindViewById<TextView>(Resource.Id.dataTitle);
            this.ItemUpdateTime = itemView.FindViewById<TextView>(Resource.Id.dataUpdateTime);
            this.ItemCount = itemView.FindViewById<TextView>(Resource.Id.dataCount);
            this.ItemUpdateType = itemView.FindViewById<TextView>(Resource.Id.dataUpdateType);
        }
    }
}
