/*
 * Stores one line of an inventory Document: the item, its unit of measure, vendor, location and
 * the quantities Document reads. Document.TotalQtyWithAddedLines sums Qty, but uses EnteredQty for
 * lines whose Qty is zero. NumberOfItems sums EnteredQty alone. During blind recounts,
 * ValidateDocumentLineEntries blocks moving on while any line's Qty differs from its EnteredQty.
 * ClearDocument resets every EnteredQty to zero, and HasChanges looks for any EnteredQty above
 * zero.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// An document line entity
    /// </summary>
    public class DocumentLine : Entity
    {
        #region Fields
        private Item item;
        /// <summary>
        /// Expected quantity for the line; a zero here makes Document totals fall back to
        /// enteredQty, so a line added with Qty 0 and EnteredQty 3 adds 3.
        /// </summary>
        private decimal qty;
        private decimal outstandingQty;
        /// <summary>
        /// Quantity the user has entered so far; Document.ClearDocument sets it back to zero, and
        /// HasChanges treats any value above zero as unsaved input.
        /// </summary>
        private decimal enteredQty;
        private bool voided;
        private string transactionId;
        private UnitOfMeasure unitOfMeasure;
        private decimal quantityBase;
        private decimal outstandingQtyBase;
        private Vendor vendor;

        private InventoryLocation inventoryLocation;

        private int displayOrder;

        private DocumentLineInputMethod inputMethod;
        private bool scanItemOnRecount;
        #endregion

        #region Construct
        /// <summary>
        /// Starts all quantities at zero and the transaction id at an empty string. Item, unit,
        /// vendor and location start null until the caller assigns them.
        /// </summary>
        public DocumentLine(string documentLineId)
            : base(documentLineId)
        {
            item = null;
            qty = decimal.Zero;
            outstandingQty = decimal.Zero;
            enteredQty = decimal.Zero;
            voided = false;
            transactionId = "";

            unitOfMeasure = null;
            quantityBase = decimal.Zero;
            outstandingQtyBase = decimal.Zero;

            vendor = null;

            inventoryLocation = null;

            displayOrder = 0;

            // New lines default to scan input unless the caller sets another method.
            inputMethod = DocumentLineInputMethod.Scan;

            scanItemOnRecount = false;
        }

        #endregion

        #region Properties

        public Item Item
        {
            get { return item; }
            set { item = value; }
        }

        public decimal Qty
        {
            get { return qty; }
            set { qty = value; }
        }

        public decimal OutstandingQty
        {
            get { return outstandingQty; }
            set { outstandingQty = value; }
        }

        public decimal EnteredQty
        {
            get { return enteredQty; }
            set { enteredQty = value; }
        }

        public bool Voided
        {
            get { return voided; }
            set { voided = value; }
        }

        public string TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        public UnitOfMeasure UnitOfMeasure
        {
            get { return unitOfMeasure; }
            set { unitOfMeasure = value; }
        }

        public decimal QuantityBase
        {
            get { return quantityBase; }
            set { quantityBase = value; }
        }

        public decimal OutstandingQtyBase
        {
            get { return outstandingQtyBase; }
            set { outstandingQtyBase = value; }
        }

        public Vendor Vendor
        {
            get { return vendor; }
            set { vendor = value; }
        }

        public InventoryLocation InventoryLocation
        {
            get { return inventoryLocation; }
            set { inventoryLocation = value; }
        }

        public int DisplayOrder
        {
            get { return displayOrder; }
            set { displayOrder = value; }
        }

        public DocumentLineInputMethod InputMethod
        {
            get { return inputMethod; }
            set { inputMethod = value; }
        }

        public bool ScanItemOnRecount
        {
            get { return scanItemOnRecount; }
            set { scanItemOnRecount = value; }
        }
        #endregion


    }

}
