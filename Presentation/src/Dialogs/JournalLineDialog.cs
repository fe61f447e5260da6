using System;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Asks the quantity for a worksheet line: an existing line, or an item about to be added to
    /// the mask's journal. In Edit mode the field holds the line's quantity, which the entry
    /// replaces; in New mode it starts empty, and where the entry adds to a line of the same item
    /// (the mask's entry type) the quantity counted so far is shown.
    /// </summary>
    public class JournalLineDialog : QuantityDialog
    {
        public enum JournalLineMode
        {
            New,
            Edit
        }

        private readonly Item item;
        private readonly string unitCode;
        private readonly JournalLine journalLine;
        private readonly JournalLineMode mode;
        private readonly Func<decimal, Task> onQuantity;

        public JournalLineDialog(JournalLine journalLine, Mask mask, JournalLineMode mode, Func<decimal, Task> onQuantity)
        {
            this.item = journalLine.Item;
            this.unitCode = journalLine.UnitOfMeasure?.Code;
            this.journalLine = journalLine;
            this.mode = mode;
            this.onQuantity = onQuantity;
        }

        public JournalLineDialog(Item item, Mask mask, string areaId, JournalLineMode mode, Func<decimal, Task> onQuantity)
        {
            this.item = item;
            this.unitCode = !string.IsNullOrEmpty(item.Barcode?.UnitOfMeasureCode) ? item.Barcode.UnitOfMeasureCode : item.GetCurrentUom(mask)?.Code;
            this.mode = mode;
            this.onQuantity = onQuantity;

            // The line the entry goes to, found as the mask service finds it: same area, item, unit
            // (the scanned barcode's, else the worksheet's) and variant. With AddLine every entry is
            // a line of its own.
            if (mask.EntryType != MaskEntryType.AddLine && mask.Journal != null)
            {
                journalLine = mask.Journal.JournalLines.FirstOrDefault(line => line.AreaId == areaId && line.Item.Id == item.Id
                    && (line.UnitOfMeasure == null || line.UnitOfMeasure.Code == unitCode)
                    && (line.Item.Variant == null || line.Item.Variant.Id == item.Variant?.Id));
            }
        }

        protected override string Title
        {
            get { return item.Description; }
        }

        protected override string Info
        {
            get { return Describe(item.Variant, unitCode); }
        }

        protected override decimal? CountedQty
        {
            get { return mode == JournalLineMode.New ? journalLine?.Qty : null; }
        }

        protected override decimal? StartQty
        {
            get { return mode == JournalLineMode.Edit ? journalLine?.Qty : null; }
        }

        protected override async void QuantityEntered(decimal qty)
        {
            await onQuantity(qty);
        }
    }
}
