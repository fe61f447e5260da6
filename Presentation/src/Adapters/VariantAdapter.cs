/*
 * Lists variants in add_line_variants_list_item rows, labelling each one with the variant's
 * ToString text. SetItems replaces the list and rebinds. A tap on a row reaches the lambda built
 * in OnCreateViewHolder as a position, which is resolved against the current list before the
 * variant is passed to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class VariantAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is called; ItemCount returns 0 in that state.
        /// </summary>
        private List<Variant> variants;

        private Action<Variant> itemClickedListener;

        public VariantAdapter(Action<Variant> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Variant> variants)
        {
            this.variants = variants;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (variants == null)
                    return 0;

                return variants.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var variant = variants[position];

            var itemViewHolder = holder as VariantViewHolder;

            if (variant != null && itemViewHolder != null)
            {
                // This uses the same ToString text that ItemAdapter shows for an item's variant.
                itemViewHolder.ItemName.Text = variant.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new VariantViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.add_line_variants_list_item, parent), position =>
                                    {
                                        // Rejects -1 from an unbound holder and positions past the
                                        // end of a list that SetItems has shortened.
                                        if (position < 0 || position >= variants.Count) return;
                                        var variant = variants[position];

                                        if (this.itemClickedListener != null && variant != null)
                                        {
                                            this.itemClickedListener(variant);
                                        }
                                    });

        }
    }
}
