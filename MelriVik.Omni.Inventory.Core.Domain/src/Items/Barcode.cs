/*
 * Holds a scanned barcode as an entity keyed by the barcode text, along with the item, variant,
 * description and unit-of-measure code it maps to. Item.GetCurrentUom compares UnitOfMeasureCode
 * against the item's base, purchase and sales unit codes to pick the unit for a scan.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public class Barcode : Entity
    {
        #region Fields

        private string itemId;
        private string description;
        private string variantCode;
        private string unitOfMeasureCode;

        #endregion 

        #region Properties

        /// <summary>
        /// The barcode text becomes the entity id. The four detail fields start empty, so each
        /// getter returns an empty string rather than null until it is set.
        /// </summary>
        public Barcode(string itemBarcode)
            : base(itemBarcode)
        {
            itemId = string.Empty;
            description = string.Empty;
            variantCode = string.Empty;
            unitOfMeasureCode = string.Empty;
        }

        #endregion 

        public string ItemId
        {
            get 
            {
                return itemId;
            }
            set 
            {
                itemId = value;
            }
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
        public string VariantCode
        {
			get 
            {
                return variantCode;
            }
            set 
            {
                variantCode = value;
            }
        }
        public string UnitOfMeasureCode
        {
            get
            {
                return unitOfMeasureCode;
            }
            set
            {
                unitOfMeasureCode = value;
            }
        }
    }
}
