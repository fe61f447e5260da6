/*
 * Builds a JournalLine from the current row of the journal lines table and fills in its item,
 * variant and barcode through further lookups on ItemRepository. The LineNum column becomes the
 * line's identifier. The optional AreaId, VariantId and Barcode columns are applied only when they
 * are not DBNull.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    internal class JournalLineFactory
    {
        internal static class FieldNames
        {
            public const string Id = "TransactionId";
            public const string LineNum = "LineNum";
            public const string StoreId = "StoreId";
            public const string ItemId = "ItemId";
            public const string Description = "Description";
            public const string Qty = "Qty";
            public const string VariantId = "VariantId";
            public const string AreaId = "AreaId";
            public const string Voided = "Voided";
            public const string UnitOfMeasureCode = "UnitOfMeasureCode";
            public const string QtyPerUnitOfMeasure = "QtyPerUnitOfMeasure";
            public const string Barcode = "Barcode";
        }

        public JournalLine BuildEntity(IDataReader reader)
        {
            var journalLine = new JournalLine(reader[FieldNames.LineNum].ToString());

            // One ItemRepository per row serves both the item lookup and the variant lookup.
            var itemRepository = new ItemRepository();
            // Later steps set Variant and Barcode on this returned item, so they rely on the
            // lookup returning an object.
            journalLine.Item = itemRepository.ItemGetById(reader[JournalLineFactory.FieldNames.ItemId].ToString());
            // Qty is parsed from its string form, so Convert.ToDecimal follows the current
            // culture's number format.
            journalLine.Qty = Convert.ToDecimal(reader[JournalLineFactory.FieldNames.Qty].ToString());
            journalLine.Voided = SqlMobileHelper.ToBool(reader[JournalLineFactory.FieldNames.Voided]);

            if (reader[JournalLineFactory.FieldNames.AreaId] != DBNull.Value)
            {
                journalLine.AreaId = reader[JournalLineFactory.FieldNames.AreaId].ToString();
            }

            if (reader[JournalLineFactory.FieldNames.VariantId] != DBNull.Value)
            {
                // The variant lookup needs both the variant id and the id of the item loaded
                // above.
                journalLine.Item.Variant = itemRepository.VariantGetById(reader[JournalLineFactory.FieldNames.VariantId].ToString(), journalLine.Item.Id);
            }

            // These two columns have no DBNull check. A NULL QtyPerUnitOfMeasure becomes an empty
            // string, which Convert.ToDecimal rejects with an exception.
            journalLine.UnitOfMeasure = new UnitOfMeasure(reader[JournalLineFactory.FieldNames.UnitOfMeasureCode].ToString(), Convert.ToDecimal(reader[JournalLineFactory.FieldNames.QtyPerUnitOfMeasure].ToString()));

            if (reader[JournalLineFactory.FieldNames.Barcode] != DBNull.Value)
            {
                journalLine.Item.Barcode = new Barcode(reader[JournalLineFactory.FieldNames.Barcode].ToString());
            }

            return journalLine;
        }
    }
}
