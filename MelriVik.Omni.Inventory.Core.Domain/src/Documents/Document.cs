using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Inventory document domain object
    /// </summary>
    public class Document : Entity, IAggregateRoot
    {
        #region Fields
        private string transactionId;
        private string transactionType;
        private string documentNumber;
        private Terminal terminal;
        private InventoryLocation inventoryLocation;
        private decimal totalQty;
        private decimal qtyLeft;
        private decimal numberOfLines;
        private string documentMember;
        private string documentMemberName;
        private string documentType;
        private DateTime? expectedDate;
        private List<DocumentLine> documentLines;
        private int blindTotalNumberOfRecounts;
        private int blindRecountCounter;
        private DocumentInputType inputType;

        private DocumentProcessType processType;
        private bool isReceivePO;

        private DocumentQuantityMethod quantityMethod;
        private decimal quickScanQty;
        #endregion

        #region Construct
        /// <summary>
        /// Strings start empty, references null, and the line list empty, so the aggregate
        /// properties work before any lines are added.
        /// </summary>
        public Document(string id)
            : base(id)
        {
            transactionId = string.Empty;
            transactionType = string.Empty;

            terminal = null;
            inventoryLocation = null;
            totalQty = decimal.Zero;
            qtyLeft = decimal.Zero;
            documentMember = string.Empty;
            documentMemberName = string.Empty;
            documentType = string.Empty;
            documentNumber = string.Empty;

            expectedDate = null;

            documentLines = new List<DocumentLine>();
            blindTotalNumberOfRecounts = 0;
            blindRecountCounter = 0;

            inputType = DocumentInputType.Undetermined;
            // A new document defaults to picking, asks for quantities and has an undetermined
            // input type until the caller sets them.
            processType = DocumentProcessType.Pick;
            isReceivePO = false;

            quantityMethod = DocumentQuantityMethod.Ask;

            quickScanQty = decimal.Zero;
        }

        #endregion

        #region Properties
        public string TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        public string TransactionType
        {
            get { return transactionType; }
            set { transactionType = value; }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }

        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }

        public InventoryLocation InventoryLocation
        {
            get { return inventoryLocation; }
            set { inventoryLocation = value; }
        }

        public decimal TotalQty
        {
            get { return totalQty; }
            set { totalQty = value; }
        }

        /// <summary>
        /// Lines whose planned Qty is zero were added during entry, so their entered quantity
        /// counts instead; e.g. lines with Qty 5 and Qty 0 entered 3 give 8.
        /// </summary>
        public decimal TotalQtyWithAddedLines
        {
            get
            {
                decimal sum = decimal.Zero;
                // The setter can replace the list with null, so null yields zero instead of
                // throwing.
                if (documentLines != null)
                {
                    foreach (var l in documentLines)
                    {
                        if (l.Qty == decimal.Zero)
                        {
                            sum = sum + l.EnteredQty;
                        }
                        else
                        {
                            sum = sum + l.Qty;
                        }
                    }

                }
                return sum;
            }
        }

        public decimal QtyLeft
        {
            get { return qtyLeft; }
            set { qtyLeft = value; }
        }

        public decimal NumberOfLines
        {
            get { return numberOfLines; }
            set { numberOfLines = value; }
        }

        /// <summary>
        /// Sums what was entered on every line, voided or not, regardless of planned Qty; e.g.
        /// entered 2 and 3 gives 5.
        /// </summary>
        public decimal NumberOfItems
        {
            get
            {
                decimal sum = decimal.Zero;
                if (documentLines != null)
                {
                    foreach (var l in documentLines)
                    {
                        sum = sum + l.EnteredQty;
                    }
                    
                }
                return sum;
            }
            
        }

        public string DocumentMember
        {
            get { return documentMember; }
            set { documentMember = value; }
        }

        public string DocumentMemberName
        {
            get { return documentMemberName; }
            set { documentMemberName = value; }
        }

        public string DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }

        public DateTime? ExpectedDate
        {
            get { return expectedDate; }
            set { expectedDate = value; }
        }

        public List<DocumentLine> DocumentLines
        {
            get { return documentLines; }
            set { documentLines = value; }
        }

        public int BlindTotalNumberOfRecounts
        {
            get { return blindTotalNumberOfRecounts; }
            set { blindTotalNumberOfRecounts = value; }
        }

        public int BlindRecountCounter
        {
            get { return blindRecountCounter; }
            set { blindRecountCounter = value; }
        }

        public DocumentInputType InputType
        {
            get { return inputType; }
            set { inputType = value; }
        }

        public DocumentProcessType ProcessType
        {
            get { return processType; }
            set { processType = value; }
        }

        public DocumentQuantityMethod QuantityMethod
        {
            get { return quantityMethod; }
            set { quantityMethod = value; }
        }

        public decimal QuickScanQty
        {
            get { return quickScanQty; }
            set { quickScanQty = value; }
        }

        public bool IsReceivePO
        {
            get { return isReceivePO; }
            set { isReceivePO = value; }
        }
        #endregion

        #region method
        /// <summary>
        /// Nothing here stops the counter from passing BlindTotalNumberOfRecounts; callers compare
        /// the two.
        /// </summary>
        public void IncreaseBlindRecountCounter()
        {
            BlindRecountCounter++;
        }


        /// <summary>
        /// Resets only entered quantities; lines themselves, planned quantities and recount
        /// counters are kept.
        /// </summary>
        public void ClearDocument()
        {
            if (documentLines == null)
                return;
            foreach (var x in documentLines)
            {
                x.EnteredQty = decimal.Zero;
            }
        }

        /// <summary>
        /// Check to see if we are counting yet, if so we dont care when we go back and forth so we accept any counted value.
        /// If we are counting "forward" we need to check and see if we have complete counted first.
        /// That means we might want to go back and change something, if so the qty marked for counting and qty counted must not be equal.
        /// </summary>
        /// <returns></returns>
        public bool ValidateDocumentLineEntries()
        {
            // Each early return lets the user move on; only a blind document with recounts still
            // pending can be held back.
            if (InputType != DocumentInputType.Blind)
                return true;
            //Not Blind so all is good

            if (BlindTotalNumberOfRecounts == 0)
                return true;
            //is blind but No Recount, all is good

            if (BlindTotalNumberOfRecounts == BlindRecountCounter)
                return true;
            //is blind and last counter so we dont stop

            //may of may not have lines entered and a previous screen?
            //so we can dig a little deeper, if we not have any entered what is the harm of returning
            bool found = false;
            // Unlike ClearDocument, this loop has no null check, so a null line list throws here.
            foreach (var l in DocumentLines)
            {
                // Any line whose entered quantity differs from its planned Qty means another
                // recount pass is required.
                if (l.Qty != l.EnteredQty)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                return true; //search all entered so all is good
            return false; //opps we need to do another run over before we can move on

        }

        /// <summary>
        /// If the user has started to enter any qty against the doc lines
        /// used when clearing the doc
        /// </summary>
        /// <returns></returns>
        public bool HasChanges()
        {
            // Only a positive entered quantity counts as a change; zero or negative entries do
            // not, and a null line list throws.
            foreach (var line in DocumentLines)
            {
                if (line.EnteredQty > decimal.Zero)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

    }
}
