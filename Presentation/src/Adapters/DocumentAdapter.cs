/*
 * Binds documents to rows of the docment_list_item layout, filling four text views: the document
 * Id, its number, a line count and the remaining quantity. The last two go through localized
 * format strings. SetItems swaps the list and rebinds. Taps come back from the holder as a
 * position, which is mapped to the document in the current list and passed to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class DocumentAdapter : RecyclerView.Adapter
    {
        private List<Document> documents;

        private Action<Document> itemClickedListener;

        public DocumentAdapter(Action<Document> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Document> documents)
        {
            this.documents = documents;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (documents == null)
                    return 0;

                return documents.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var document = documents[position];

            var itemViewHolder = holder as DocumentViewHolder;

            if (document != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = document.Id;

                itemViewHolder.ItemNumber.Text = document.DocumentNumber;

                // The format string is read through the ItemQtyLeft view's Resources, although the
                // text goes into ItemItems.
                itemViewHolder.ItemItems.Text = string.Format(itemViewHolder.ItemQtyLeft.Resources.GetString(Resource.String.doc_list_items), document.NumberOfLines);

                // The remaining quantity is rounded to two decimals before formatting; for
                // example, 3.14159 becomes 3.14. Math.Round rounds midpoints to even by default.
                itemViewHolder.ItemQtyLeft.Text = string.Format(itemViewHolder.ItemQtyLeft.Resources.GetString(Resource.String.doc_list_qty_left), Math.Round(document.QtyLeft, 2));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DocumentViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.docment_list_item, parent), position =>
                                    {
                                        // Rejects -1 from an unbound holder and positions past the
                                        // end of a list that SetItems has shortened.
                                        if (position < 0 || position >= documents.Count) return;
                                        var document = documents[position];

                                        if (this.itemClickedListener != null && document != null)
                                        {
                                            this.itemClickedListener(document);
                                        }
                                    });

        }
    }
}
