using System;
using MelriVik.Omni.Inventory.Core.Domain.Documents;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Asks the quantity for a document line. In New mode the field starts empty and shows what is
    /// counted already (the caller adds the entry to it); in Edit mode the field holds the entered
    /// quantity, which the entry replaces. The callback gets the line, the input method it was
    /// given and the quantity.
    /// </summary>
    public class DocumentLineDialog : QuantityDialog
    {
        public enum DocumentLineMode
        {
            New,
            Edit
        }

        private readonly DocumentLine documentLine;
        private readonly DocumentLineInputMethod inputMethod;
        private readonly DocumentLineMode mode;
        private readonly Action<DocumentLine, DocumentLineInputMethod, decimal> onQuantity;

        public DocumentLineDialog(DocumentLine documentLine, DocumentLineInputMethod inputMethod, DocumentLineMode mode, Action<DocumentLine, DocumentLineInputMethod, decimal> onQuantity)
        {
            this.documentLine = documentLine;
            this.inputMethod = inputMethod;
            this.mode = mode;
            this.onQuantity = onQuantity;
        }

        protected override string Title
        {
            get { return documentLine.Item.Description; }
        }

        protected override string Info
        {
            get { return Describe(documentLine.Item.Variant, documentLine.UnitOfMeasure?.Code); }
        }

        protected override decimal? CountedQty
        {
            get { return mode == DocumentLineMode.New && documentLine.EnteredQty != 0 ? documentLine.EnteredQty : (decimal?)null; }
        }

        protected override decimal? StartQty
        {
            get { return mode == DocumentLineMode.Edit ? documentLine.EnteredQty : (decimal?)null; }
        }

        protected override void QuantityEntered(decimal qty)
        {
            onQuantity(documentLine, inputMethod, qty);
        }
    }
}
