/*
 * Binds document lines to document_line_item rows showing the item description, the unit of
 * measure code, the line's total quantity and the entered quantity. The document's input type is
 * fixed at construction and decides, for every row, whether the total is shown. Rows do not react
 * to taps as a whole. Only their overflow button reports back, and the adapter passes both the
 * tapped view and the matching line to the listener.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class DocumentLineAdapter : RecyclerView.Adapter
    {
        private List<DocumentLine> documentLines;

        /// <summary>
        /// Receives the overflow button view that was clicked, together with the line bound to its
        /// row.
        /// </summary>
        private Action<View, DocumentLine> overflowClickedListener;

        /// <summary>
        /// Readonly, and the Blind check in OnBindViewHolder applies to every row, so a different
        /// input type needs a new adapter.
        /// </summary>
        private readonly DocumentInputType documentType;

        public DocumentLineAdapter(DocumentInputType documentType, Action<View, DocumentLine> overflowClickedListener)
        {
            this.documentType = documentType;
            this.overflowClickedListener = overflowClickedListener;
        }

        public void SetItems(List<DocumentLine> documentLines)
        {
            // Replaces the list reference and rebinds every visible row; the input type stays as
            // it was.
            this.documentLines = documentLines;
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (documentLines == null)
                    return 0;

                return documentLines.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var documentLine = documentLines[position];

            var itemViewHolder = holder as DocumentLineViewHolder;

            if (documentLine != null && itemViewHolder != null)
            {
                // Each bound line must carry an Item, because its Description is read without a
                // null check.
                itemViewHolder.ItemName.Text = documentLine.Item.Description;

                // Blind lines hide the total quantity, and other types show it. Both branches
                // set Visibility because rows are recycled between them.
                if (documentType == DocumentInputType.Blind)
                {
                    itemViewHolder.ItemTotalQty.Visibility = ViewStates.Gone;
                }
                else
                {
                    itemViewHolder.ItemTotalQty.Visibility = ViewStates.Visible;
                    itemViewHolder.ItemTotalQty.Text = string.Format(itemViewHolder.ItemTotalQty.Context.GetString(Resource.String.doc_line_total_qty), documentLine.Qty);
                }

                // A missing unit hides the field instead of showing empty text. The Visible in the
                // else branch undoes a Gone left in a recycled row by an earlier line.
                if (documentLine.UnitOfMeasure == null)
                {
                    itemViewHolder.ItemUnitOfMeasure.Visibility = ViewStates.Gone;
                }
                else
                {
                    itemViewHolder.ItemUnitOfMeasure.Visibility = ViewStates.Visible;
                    itemViewHolder.ItemUnitOfMeasure.Text = documentLine.UnitOfMeasure.Code;
                }

                // Rounded to two decimals; for example, 12.3456 shows as 12.35. ToString uses the
                // current culture, so the decimal separator may be a comma.
                itemViewHolder.ItemCurrentQty.Text = Math.Round(documentLine.EnteredQty, 2).ToString();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DocumentLineViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.document_line_item, parent), (v, position) =>
                                                                                                                                            {
                                                                                                                                                // Rejects -1 from an unbound holder and positions
                                                                                                                                                // past a shortened list. A null line is still
                                                                                                                                                // forwarded here, so the listener receives whatever
                                                                                                                                                // entry sits at that index.
                                                                                                                                                if (position < 0 || position >= documentLines.Count) return;
                                                                                                                                                var documentLine = documentLines[position];

                                                                                                                                                if (this.overflowClickedListener != null)
                                                                                                                                                {
                                                                                                                                                    this.overflowClickedListener(v, documentLine);
                                                                                                                                                }
                                                                                                                                            });

        }
    }
}
