using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;


namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    /// <summary>
    /// One scanned entry on a worksheet; the Id doubles as its line number.
    /// </summary>
    public class JournalLine : Entity
    {
        private Item item;
        private decimal qty;
        private string areaId;
        private bool voided;
        private UnitOfMeasure unitOfMeasure;

        /// <summary>
        /// Item and unit start null and must be set before the line is saved or matched by
        /// MaskService.
        /// </summary>
        public JournalLine(string journalLineId)
            :base(journalLineId)
        {
            item = null;
            qty = 0;
            areaId = string.Empty;
            voided = false;
            unitOfMeasure = null;
        }

        /// <summary>
        /// Item associated with this line
        /// </summary>
        public Item Item{ get {return item;} set{item =value;} }

        /// <summary>
        /// Quantiy of items in this line
        /// </summary>
        public decimal Qty { get { return qty; } set { qty = value; } }

        /// <summary>
        /// Area the item was scanned in
        /// </summary>
        public string AreaId { get { return areaId; } set { areaId = value; } }

        /// <summary>
        /// Flags if the line has been voided
        /// </summary>
        public bool Voided { get { return voided; } set { voided = value; } }

        /// <summary>
        /// Null unit is treated by MaskService as matching any unit when looking for a line to
        /// update.
        /// </summary>
        public UnitOfMeasure UnitOfMeasure { get { return unitOfMeasure; } set { unitOfMeasure = value; } }
    }
}
