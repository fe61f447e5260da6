/*
 * Shows the actions of a context menu as a list of captions. SetItems swaps in the node list and
 * redraws. Each view holder reports the tapped position, and the adapter maps it to a node from
 * the list as it is at tap time. That node goes to the listener given at construction.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    /// <summary>
    /// Lists the actions of a context menu by caption and hands the tapped node back to the
    /// owning screen.
    /// </summary>
    public class ContextMenuAdapter : RecyclerView.Adapter
    {
        private List<TreeNode> treeNodes;

        private Action<TreeNode> itemClickedListener;

        public ContextMenuAdapter(Action<TreeNode> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<TreeNode> treeNodes)
        {
            // The caller's list itself is held, not a copy. Later changes to it show only after
            // another notify.
            this.treeNodes = treeNodes;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                // Until SetItems runs, the list is null and the adapter reports no rows.
                if (treeNodes == null)
                    return 0;

                return treeNodes.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var treeNode = treeNodes[position];

            var itemViewHolder = holder as ContextMenuViewHolder;

            // A null node, or a holder that is not a ContextMenuViewHolder, leaves the row as it
            // was.
            if (treeNode != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = treeNode.Caption;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ContextMenuViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.context_menu_item, parent), position =>
                                    {
                                        // The node is looked up in the current list when the tap
                                        // happens.
                                        if (position < 0 || position >= treeNodes.Count) return;
                                        var treeNode = treeNodes[position];

                                        // With no listener or a null node, the tap does nothing.
                                        if (this.itemClickedListener != null && treeNode != null)
                                        {
                                            this.itemClickedListener(treeNode);
                                        }
                                    });
        }
    }
}
