/*
 * Binds items to item_list_item rows that show the description and, when the item has one, its
 * variant. The holder class is nested and private, so rows are created and read only by this
 * adapter. Taps travel from the holder as a position to a lambda that looks up the item in the
 * current list and passes it to the listener. SetItems replaces the list and rebinds all rows.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class ItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is called; ItemCount reports 0 in that state.
        /// </summary>
        private List<Item> items;

        private Action<Item> itemClickedListener;

        public ItemAdapter(Action<Item> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Item> items)
        {
            this.items = items;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (items == null)
                    return 0;

                return items.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = items[position];

            var itemViewHolder = holder as ItemViewHolder;

            if (item != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = item.Description;

                // Without a variant, the field is hidden and the method returns early. This hides
                // a variant that a recycled row showed for an earlier item, and the Visible below
                // brings the field back for rows that need it.
                if (item.Variant == null)
                {
                    itemViewHolder.ItemVariant.Visibility = ViewStates.Gone;
                    return;
                }

                itemViewHolder.ItemVariant.Visibility = ViewStates.Visible;
                // The variant text comes from the variant's ToString, the same text VariantAdapter
                // shows in its rows.
                itemViewHolder.ItemVariant.Text = item.Variant.ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ItemViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.item_list_item, parent), position =>
                                    {
                                        // Drops -1 from an unbound holder and positions beyond a
                                        // list that SetItems has shortened.
                                        if (position < 0 || position >= items.Count)
                                            return;

                                        var item = items[position];

                                        if (this.itemClickedListener != null && item != null)
                                        {
                                            this.itemClickedListener(item);
                                        }
                                    });
        }

        /// <summary>
        /// Caches the name and variant views and forwards taps on the whole row as the holder's
        /// adapter position.
        /// </summary>
        private class ItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            public TextView ItemName { get; private set; }

            public TextView ItemVariant { get; private set; }

            private Action<int> itemClicked;

            public ItemViewHolder(View itemView, Action<int> itemClicked)
                : base(itemView)
            {
                this.ItemName = itemView.FindViewById<TextView>(Resource.Id.itemName);

                this.ItemVariant = itemView.FindViewById<TextView>(Resource.Id.itemVariant);

                this.itemClicked = itemClicked;

                itemView.SetOnClickListener(this);
            }

            public void OnClick(View v)
            {
                // AdapterPosition can be -1, and the adapter's lambda discards that value.
                itemClicked(AdapterPosition);
            }
        }
    }
}
