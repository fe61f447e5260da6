/*
 * Turns the current row of a data reader into a CountingArea, reading each column by the names in
 * FieldNames and storing it as a string. The quantity total is then rewritten as a whole number.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    class CountingAreaFactory
    {
        // Creates a CountingArea object from the database
        public CountingArea BuildEntity(IDataReader reader)
        {
                CountingArea area = new CountingArea((string)reader[FieldNames.AreaId].ToString());
                area.MaskId = Convert.ToString(reader[FieldNames.MaskId].ToString());
                area.AreaName = Convert.ToString(reader[FieldNames.AreaName].ToString());
                area.CountedBy = Convert.ToString(reader[FieldNames.CountedBy].ToString());
            
                // Add item information to the area
                area.ItemCount = Convert.ToString(reader[FieldNames.NumItems].ToString());
                area.ItemQty = Convert.ToString(reader[FieldNames.QtyItems].ToString());
                if (!string.IsNullOrEmpty(area.ItemQty))
                {
                    // A NULL total, meaning an area with no journal lines, reads as an empty
                    // string and is kept empty. Otherwise the text is parsed as a decimal in the
                    // current culture and rounded with group separators, so 1234.6 becomes 1,235
                    // under en-US.
                    area.ItemQty = Convert.ToDecimal(area.ItemQty).ToString("N0");
                }
                return area;
        }

        internal static class FieldNames
        {
            public const string MaskId = "MASKID";
            public const string AreaId = "AREAID";
            public const string AreaName = "AREANAME";
            public const string CountedBy = "COUNTEDBY";
            public const string NumItems = "numItems";
            public const string QtyItems = "qtyItems";
        }
    }
}
