using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using System;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    /// <summary> 
    /// Mask - Base
    /// </summary>
    public class Mask : Entity, IAggregateRoot
    {
        private string description;
        private MaskType type;
        private MaskGroup group;
        private Terminal terminal;
        private Journal journal;
        private MaskUnit unit;
        private Vendor vendor;
        private bool useArea;
        private MaskEntryType entryType;
        private QuantityMethod quantityMethod;

        private string transactionId;

        private MaskSearchForItemBy searchForItemBy;
        private string productGroupFilter;

        /// <summary> 
        /// Mask Constructor
        /// </summary>
        /// <param name="id">Mask Id</param>
        public Mask(string id) : base(id)
        {
            // Strings start empty, not null, so ToString and TransactionId return "" until
            // assigned.
            description = string.Empty;
            // A new mask defaults to a purchase mask that counts in base units, adds a line per
            // entry and has no item search mode set.
            type = MaskType.Purchase;
            // Group, terminal, journal, vendor and quantity method start null and stay null until
            // assigned, so callers must check them before use.
            group = null;
            terminal = null;
            journal = null;
            unit = MaskUnit.BaseUnit;
            vendor = null;
            useArea = false;
            entryType = MaskEntryType.AddLine;
            quantityMethod = null;
            transactionId = string.Empty;
            searchForItemBy = MaskSearchForItemBy.None;
            productGroupFilter = String.Empty;
        }

        /// <summary> 
        /// Property that represents the description of the mask
        /// </summary>
        public string Description
        {
            get { return description; }
            // No validation. Null is stored as given, and ToString then returns null.
            set { description = value; }
        }

        /// <summary> 
        /// Property that represents the type of the mask
        /// </summary>
        public MaskType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary> 
        /// Property that represents the group of the mask
        /// </summary>
        public MaskGroup Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary> 
        /// Property that returns the terminal of the mask
        /// </summary>
        public Terminal Terminal
        {
            get { return terminal; }
            set { terminal = value; }
        }

        /// <summary> 
        /// Property that returns the journal of the mask
        /// </summary>
        public Journal Journal
        {
            get { return journal; }
            set { journal = value; }
        }

        /// <summary> 
        /// Property that represents the unit of the mask
        /// </summary>
        public MaskUnit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary> 
        /// Property that represents the vendor of the mask
        /// </summary>
        public Vendor Vendor
        {
            get { return vendor; }
            set { vendor = value; }
        }

        /// <summary> 
        /// Property that represents if a mask has an area to count
        /// </summary>
        public bool UseArea
        {
            get { return useArea; }
            set { useArea = value; }
        }


        /// <summary> 
        /// Represents the type to count in a mask
        /// </summary>
        public MaskEntryType EntryType
        {
            get { return entryType; }
            set { entryType = value; }
        }

        /// <summary> 
        /// Represents if a mask should set the whole quantity or increment the existing one
        /// </summary>
        public QuantityMethod QuantityMethod
        {
            get { return quantityMethod; }
            set { quantityMethod = value; }
        }

        /// <summary> 
        /// Property that represents how the mask is going to search for an item
        /// </summary>
        public MaskSearchForItemBy SearchForItemBy
        {
            get { return searchForItemBy; }
            set { searchForItemBy = value; }
        }

        /// <summary> 
        /// Property that represents the product group filter
        /// </summary>
        public string ProductGroupFilter
        {
            get { return productGroupFilter; }
            set { productGroupFilter = value; }
        }

        /// <summary>
        /// Starts as an empty string and is never changed by this class itself.
        /// </summary>
        public string TransactionId { get { return transactionId; } set { transactionId = value; } }

        /// <summary> 
        /// Clear the current content of the journal
        /// </summary>
        public void Clear()
        {
            // The journal is null until assigned, so Clear does nothing on a new mask.
            if (journal != null)
            { 
                // Only the lines are removed and the journal stays attached. Every holder of this
                // same Journal instance sees the emptied list.
                journal.JournalLines.Clear();
            }
        }


        /// <summary>
        /// Return the description of the mask
        /// </summary>
        /// <returns>Mask description</returns>
        public override string ToString()
        {
            // Returns only the description, so two masks with the same description cannot be told
            // apart by ToString.
            return description;
        }
    }
}
