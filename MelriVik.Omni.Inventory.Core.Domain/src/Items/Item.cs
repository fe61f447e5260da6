/*
 * Models a stock item as an aggregate root holding descriptions, vendor data, an optional barcode
 * and variant, three units of measure (base, purchase, sales) and a list of further units. The two
 * GetCurrentUom overloads choose which unit a quantity is counted in, reading static mode settings
 * from AppSettings. One overload is driven by a mask and the barcode, the other by the document
 * mode and the barcode. When a barcode is set, its UnitOfMeasureCode is matched against the three
 * unit codes.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Utils;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public class Item : Entity, IAggregateRoot
    {
        #region Fields
        
        /// <summary>
        /// Stays null until assigned. Both GetCurrentUom overloads treat null as "no barcode" and
        /// take their non-barcode path or fallback.
        /// </summary>
        private Barcode barcode;
        private string description;
        private string description2;
        private string productGroupCode;
        private string vendorId;
        private string vendorItemId;
        private UnitOfMeasure baseUOM;
        private UnitOfMeasure purchaseUOM;
        private UnitOfMeasure salesUOM;
        private Variant variant;
        private bool scaleItem;
        private bool hasVariants;
        private List<UnitOfMeasure> itemUOMs;

        #endregion 

        #region Properties
        
        /// <summary>
        /// The item id goes to the base entity. The strings start empty, the units, barcode and
        /// variant start null, and ItemUOMs starts as an empty list, so callers can add to it
        /// without a null check.
        /// </summary>
        public Item(string itemId) : base(itemId)
        {
            barcode = null;
			description = string.Empty;
            description2 = string.Empty;
			productGroupCode = string.Empty;
			vendorId = string.Empty;
            baseUOM = null;
            purchaseUOM = null;
            salesUOM = null;
            variant = null;
			scaleItem = false;
			hasVariants = false;
			itemUOMs = new List<UnitOfMeasure>();
        }
        
        #endregion
        
        public Barcode Barcode
        {
            get { return barcode; }
            set { barcode = value; }
        }

        public string Description
        {
            get 
            {
                return description;
            }
            set 
            {
                description = value;
            }
        }
        public string Description2
        {
            get
            {
                return description2;
            }
            set
            {
                description2 = value;
            }
        }
        public string ProductGroupCode
        {
            get 
            {
                return productGroupCode;
            }
            set 
            {
                productGroupCode = value;
            }
        }
        public string VendorId
        {
			get 
            {
                return vendorId;
            }
            set 
            {
                vendorId = value;
            }
        }
        public string VendorItemId
        {
            get
            {
                return vendorItemId;
            }
            set
            {
                vendorItemId = value;
            }
        }

        public UnitOfMeasure BaseUOM
        {
            get
            {
                return baseUOM;
            }
            set
            {
                baseUOM = value;
            }
        }

        public UnitOfMeasure PurchaseUOM
        {
            get
            {
                return purchaseUOM;
            }
            set
            {
                purchaseUOM = value;
            }
        }

        public UnitOfMeasure SalesUOM
        {
            get
            {
                return salesUOM;
            }
            set
            {
                salesUOM = value;
            }
        }

        public Variant Variant
        {
            get
            {
                return variant;
            }
            set
            {
                variant = value;
            }
        }

        public bool ScaleItem
        {
            get
            {
                return scaleItem;
            }
            set
            {
                scaleItem = value;
            }
        }

        /// <summary>
        /// The setter swaps the whole list reference, so code still holding the old list no longer
        /// sees the item's units.
        /// </summary>
        public List<UnitOfMeasure> ItemUOMs
        {
            get
            {
                return itemUOMs;
            }
            set
            {
                itemUOMs = value;
            }
        }

        public bool HasVariants
        {
            get
            {
                return hasVariants;
            }
            set
            {
                hasVariants = value;
            }
        }
        #region Methods

        /// <summary>
        /// In barcode mode with a barcode present, the barcode's unit code is compared with the
        /// base, then purchase, then sales codes; if two units share a code the earlier one wins,
        /// and an unmatched code falls back to the base unit. Otherwise mask.Unit picks the unit.
        /// The stored unit object itself is returned, not a new one.
        /// </summary>
        public UnitOfMeasure GetCurrentUom(Mask mask)
        {        
            // This stays the result only when the mask branch runs and mask.Unit is none of the
            // three known units.
            UnitOfMeasure currentUnitOfMeasure = new UnknownUnitOfMeasure();

            if (AppSettings.UnitOfMeasureMaskMode== AppSettings.UomMode.FromBarcode && barcode != null)
            {
                // Example: barcode code "BOX" with base "PCS" and purchase "BOX" fails this test,
                // matches the next one, and returns purchaseUOM.
                if (barcode.UnitOfMeasureCode == baseUOM.Code)
                {
                    currentUnitOfMeasure = baseUOM;
                }
                else if (barcode.UnitOfMeasureCode == purchaseUOM.Code)
                {
                    currentUnitOfMeasure = purchaseUOM;
                }
                else if (barcode.UnitOfMeasureCode == salesUOM.Code)
                {
                    currentUnitOfMeasure = salesUOM;
                }
                else
                {
                    //default back
                    currentUnitOfMeasure = baseUOM;
                }            
            }
            else
            {
                if (mask.Unit == MaskUnit.BaseUnit)
                {
                    currentUnitOfMeasure = baseUOM;
                }
                else if (mask.Unit == MaskUnit.SalesUnit)
                {
                    currentUnitOfMeasure = salesUOM;
                }
                else if (mask.Unit == MaskUnit.PurchaseUnit)
                {
                    currentUnitOfMeasure = purchaseUOM;
                }
            }
 
            return currentUnitOfMeasure;
        }

        /// <summary>
        /// The three FromBarcodeThen modes look at the barcode first and fall back to the unit
        /// named in the mode. The three plain From modes return the stored unit directly.
        /// </summary>
        public UnitOfMeasure GetCurrentUom(Documents.Document document)
        {
            // Returned unchanged when the document mode is none of the six values tested below.
            UnitOfMeasure currentUnitOfMeasure = new UnknownUnitOfMeasure();

            if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenBaseUnitOfMeasure || 
                AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure || 
                AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenSalesUnitOfMeasure)            
            {
                // With no barcode, the stored unit named by the mode's fallback is returned as is.
                if (barcode == null)
                {
                    //default back
                    if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenBaseUnitOfMeasure)
                    {
                        currentUnitOfMeasure = baseUOM;
                    }
                    else if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure)
                    {
                        currentUnitOfMeasure = purchaseUOM;
                    }
                    else if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBarcodeThenSalesUnitOfMeasure)
                    {
                        currentUnitOfMeasure = salesUOM;
                    }
                }
                else
                {
                    // With a barcode, a new UnitOfMeasure is built instead of returning a stored
                    // one. Its code comes from the barcode, and its quantity from the first of
                    // purchase, sales, base whose code matches; this order differs from the mask
                    // overload. Example: barcode "PACK" with purchase code "PACK" and qty 12 gives
                    // a new unit ("PACK", 12). The starting qty of 1 is replaced in every branch.
                    decimal qty = 1;
                    string uomCode = barcode.UnitOfMeasureCode;
                    if (barcode.UnitOfMeasureCode == purchaseUOM.Code)
                        qty = purchaseUOM.Qty;
                    else if (barcode.UnitOfMeasureCode == salesUOM.Code)
                        qty = salesUOM.Qty;
                    else if (barcode.UnitOfMeasureCode == baseUOM.Code)
                        qty = baseUOM.Qty;
                    else
                    {
                        // When no unit matches the barcode code, both quantity and code come from
                        // the base unit, so the result describes the base unit rather than the
                        // scanned code.
                        qty = baseUOM.Qty;
                        uomCode = baseUOM.Code; // this is not the same but we do not know any better
                    }

                    currentUnitOfMeasure = new UnitOfMeasure(uomCode, qty);
                }
            }
            else
            {
                if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromBaseUnitOfMeasure)
                {
                    currentUnitOfMeasure = baseUOM;
                }
                else if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromPurchaseUnitOfMeasure)
                {
                    currentUnitOfMeasure = purchaseUOM;
                }
                else if (AppSettings.UnitOfMeasureDocumentMode == AppSettings.DocumentUomMode.FromSalesOfMeasure)
                {
                    currentUnitOfMeasure = salesUOM;
                }
            }

            return currentUnitOfMeasure;
        }
        
        /// <summary>
        /// Returns the primary description, so string displays of an item show that text rather
        /// than its id.
        /// </summary>
        public override string ToString()
        {
            return description;
        }

        #endregion
    }
}
