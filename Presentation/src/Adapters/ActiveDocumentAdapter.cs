/*
 * Feeds a RecyclerView with a list of active documents, showing each one's Name in a row built
 * from the active_document_list_item layout. SetItems replaces the list and triggers a full
 * rebind. ItemCount and OnBindViewHolder read that same list. Each row's holder reports a tap as
 * an adapter position, and a lambda looks that position up in the current list before calling the
 * listener with the document.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class ActiveDocumentAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Null until SetItems is first called; ItemCount treats that as an empty list, so nothing
        /// is bound.
        /// </summary>
        private List<ActiveDocumentValue> activeDocuments;

        private Action<ActiveDocumentValue> itemClickedListener;

        public ActiveDocumentAdapter(Action<ActiveDocumentValue> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<ActiveDocumentValue> activeDocuments)
        {
            this.activeDocuments = activeDocuments;
            // NotifyDataSetChanged makes the RecyclerView ask for ItemCount again and rebind every
            // visible row against the new list.
            this.NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (activeDocuments == null)
                    return 0;

                return activeDocuments.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var activeDocument = activeDocuments[position];

            var itemViewHolder = holder as ActiveDocumentViewHolder;

            if (activeDocument != null && itemViewHolder != null)
            {
                itemViewHolder.ItemName.Text = activeDocument.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new ActiveDocumentViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.active_document_list_item, parent), position =>
                                    {
                                        // The position is checked against the list current at
                                        // click time, since SetItems may have swapped it, and
                                        // RecyclerView reports -1 for a holder not bound to a row.
                                        if (activeDocuments == null || position < 0 || position >= activeDocuments.Count)
                                            return;

                                        var document = activeDocuments[position];

                                        if (this.itemClickedListener != null && document != null)
                                        {
                                            this.itemClickedListener(document);
                                        }
                                    });

        }
    }
}
