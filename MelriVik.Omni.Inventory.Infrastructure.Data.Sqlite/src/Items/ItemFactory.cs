/*
 * Builds an Item from the current row of an IDataReader. The basic fields come straight from the
 * row. When loadDetails is true, the factory also queries through ItemRepository for the three
 * units of measure and the variant count, so the detailed path makes extra database calls for each
 * item.
 */
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    internal class ItemFactory
    {
        internal static class FieldNames
        {
            public const string Id                          = "ItemId";
            public const string Description                 = "Description";
            public const string VendorId                    = "VendorId";
            public const string VendorItemId                = "VendorItemId";
            public const string ProductGroupCode            = "ProductGroupCode";
            public const string BaseUnitOfMeasure           = "BaseUnitOfMeasure";
            public const string PurchaseUnitOfMeasure       = "PurchaseUnitOfMeasure";
            public const string SalesUnitOfMeasure          = "SalesUnitOfMeasure";
            public const string ScaleItem                   = "ScaleItem";
        }

        public Item BuildEntity(IDataReader reader, bool loadDetails)
        {
            Item item = new Item(reader[FieldNames.Id].ToString());

            item.Description = reader[FieldNames.Description].ToString();
            // ScaleItem is read as text and passed to SqlMobileHelper.ToBool. A DBNull value
            // reaches it as an empty string.
            item.ScaleItem = SqlMobileHelper.ToBool(reader[FieldNames.ScaleItem].ToString());
            item.VendorId = reader[FieldNames.VendorId].ToString();
            item.VendorItemId = reader[FieldNames.VendorItemId].ToString();
            item.ProductGroupCode = reader[FieldNames.ProductGroupCode].ToString();

            if (loadDetails)
            {
                var itemRepo = new ItemRepository();
                item.ProductGroupCode = reader[FieldNames.ProductGroupCode].ToString();
                // Each unit-of-measure lookup pairs the item id with a unit code stored in the
                // row. The base, purchase and sales codes come from three separate columns.
                item.BaseUOM = itemRepo.UOMGetByItemId(item.Id, reader[FieldNames.BaseUnitOfMeasure].ToString());
                item.PurchaseUOM = itemRepo.UOMGetByItemId(item.Id, reader[FieldNames.PurchaseUnitOfMeasure].ToString());
                item.SalesUOM = itemRepo.UOMGetByItemId(item.Id, reader[FieldNames.SalesUnitOfMeasure].ToString());
                
                // HasVariants is only ever set to true here. With a count of zero, or when
                // loadDetails is false, it keeps Item's own value.
                var itemVariantCount = new ItemRepository().VariantCountGetByItemId(item.Id);
                if (itemVariantCount > 0)
                {
                    item.HasVariants = true;
                }
            }

            return item;
        }
    }
}
