/*
 * Maps the current row of an IDataReader to a Barcode, reading five columns by the names in
 * FieldNames. The caller moves the reader onto a row before calling BuildEntity.
 */
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    internal class BarcodeFactory
    {
        internal static class FieldNames
        {
            public const string ItemBarcode = "ItemBarcode";
            public const string ItemId = "ItemId";
            public const string Description = "Description";
            public const string VariantCode = "VariantCode";
            public const string UnitOfMeasureCode = "UnitOfMeasureCode";
        }

        public Barcode BuildEntity(IDataReader reader)
        {
            // Every column goes through ToString, so a DBNull value becomes an empty string, not
            // null.
            Barcode barcode = new Barcode(reader[FieldNames.ItemBarcode].ToString())
            {
                ItemId = reader[FieldNames.ItemId].ToString(),
                Description = reader[FieldNames.Description].ToString(),
                VariantCode = reader[FieldNames.VariantCode].ToString(),
                UnitOfMeasureCode = reader[FieldNames.UnitOfMeasureCode].ToString()
            };
            return barcode;
        }
    }
}
