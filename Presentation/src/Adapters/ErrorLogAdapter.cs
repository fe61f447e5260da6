/*
 * Lists log entries in support_list_item rows, labelling each one by its creation date in the
 * current culture's full date and time pattern. Rows are LogViewHolder instances that report taps
 * by position. The adapter resolves that position to a log in the current list and passes it to
 * the listener. SetItems replaces the list and rebinds.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    class ErrorLogAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null before the first SetItems call; ItemCount returns 0 in that state.
        /// </summary>
        private List<Log> logs;

        private Action<Log> itemClickedListener;

        public ErrorLogAdapter(Action<Log> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Log> logs)
        {
            this.logs = logs;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (logs == null)
                    return 0;

                return logs.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var log = logs[position];

            var itemViewHolder = holder as LogViewHolder;

            if (log != null && itemViewHolder != null)
            {
                // "F" is the long date followed by the long time pattern.
                itemViewHolder.ItemName.Text = log.CreateDate.ToString("F");
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new LogViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.support_list_item, parent), position =>
                                    {
                                        // Filters out -1, which RecyclerView reports for a holder
                                        // that is not bound to a row.
                                        if (position < 0)
                                            return;

                                        var log = logs[position];

                                        if (this.itemClickedListener != null && log != null)
                                        {
                                            this.itemClickedListener(log);
                                        }
                                    });

        }
    }
}
