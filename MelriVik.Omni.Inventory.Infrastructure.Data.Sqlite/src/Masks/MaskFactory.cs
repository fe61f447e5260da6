/*
 * Builds a Mask from the current row of the mask table. It casts stored integers to the mask enums
 * and wraps vendor, group and quantity settings in their domain objects. It then attaches the
 * mask's journal through JournalFactory, passing on whether journal lines should be loaded.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    internal class MaskFactory
    {
        internal static class FieldNames
        {
            public const string Id = "MaskId";
            public const string Description = "Description";
            public const string StoreId = "StoreId";
            public const string Type = "Type";
            public const string Unit = "Unit";
            public const string VendorId = "VendorId";
            public const string GroupId = "GroupId";
            public const string UseArea = "UseArea";
            public const string EntryType = "EntryType";
            public const string QuantityMethod = "QuantityMethod";
            public const string QuickScanQuantity = "QuickScanQuantity";
            public const string SearchForItemBy = "SearchForItemBy";
            public const string ProductGroupFilter = "ProductGroupFilter";
        }

        /// <summary>
        /// loadJournalLines is passed to JournalFactory unchanged: MaskRepository passes false for
        /// list queries and true when fetching one mask by id.
        /// </summary>
        public Mask BuildEntity(IDataReader reader, bool loadJournalLines)
        {
            // Enum columns are read as text and parsed with Convert.ToInt32, so a NULL gives an
            // empty string that fails to parse. The parsed integer is cast to the enum without
            // checking that it is a defined member. QuantityMethod pairs the method column with
            // QuickScanQuantity.
            var mask = new Mask(reader[FieldNames.Id].ToString())
                {
                    Description = reader[FieldNames.Description].ToString(),
                    Type = (MaskType)Convert.ToInt32(reader[FieldNames.Type].ToString()),
                    Unit = (MaskUnit)Convert.ToInt32(reader[FieldNames.Unit].ToString()),
                    Vendor = new Vendor(reader[FieldNames.VendorId].ToString()),
                    Group = new MaskGroup(reader[FieldNames.GroupId].ToString()),
                    UseArea = SqlMobileHelper.ToBool(reader[FieldNames.UseArea].ToString()),
                    EntryType = (MaskEntryType)Convert.ToInt32(reader[FieldNames.EntryType].ToString()),
                    QuantityMethod = new QuantityMethod((MaskQuantityMethod)Convert.ToInt32(reader[FieldNames.QuantityMethod].ToString()),
                        Convert.ToDecimal(reader[FieldNames.QuickScanQuantity].ToString())),
                    SearchForItemBy = (MaskSearchForItemBy)Convert.ToInt32(reader[FieldNames.SearchForItemBy].ToString()),
                    ProductGroupFilter = reader[FieldNames.ProductGroupFilter].ToString()
                };

            var journalFactory = new JournalFactory();
            // This uses the mask's Id and Type, so it has to run after the mask above is built.
            mask.Journal = journalFactory.BuildEntity(mask.Id.ToString(), mask.Type, loadJournalLines);

            return mask;
        }
    }
}
