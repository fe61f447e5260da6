/*
 * Maps the current row of a data reader onto a MenuLine, reading every column as a string through
 * the names in FieldNames. The reader must already be positioned on a row, and the query must
 * return all sixteen named columns.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.Menu;

    internal class MenuLineFactory
    {
        /// <summary>
        /// No type conversion happens here: id, status and flag-like columns all arrive as text,
        /// and a NULL column becomes an empty string, so callers cannot tell NULL from blank. A
        /// column name absent from the result set makes the reader indexer throw instead of leaving
        /// the property unset.
        /// </summary>
        public MenuLine BuildEntity(IDataReader reader)
        {
            var item = new MenuLine
                {
                    MenuID = reader[FieldNames.Id].ToString(),
                    LineId = reader[FieldNames.LineId].ToString(),
                    Text = reader[FieldNames.Text].ToString(),
                    CodeType = reader[FieldNames.CodeType].ToString(),
                    Code = reader[FieldNames.Code].ToString(),
                    Bitmap = reader[FieldNames.Bitmap].ToString(),
                    Status = reader[FieldNames.Status].ToString(),
                    OriginalCodeType = reader[FieldNames.OriginalCodeType].ToString(),
                    MaskType = reader[FieldNames.MaskType].ToString(),
                    MaskGroupId = reader[FieldNames.MaskGroupId].ToString(),
                    MaskId = reader[FieldNames.MaskId].ToString(),
                    VendorId = reader[FieldNames.VendorId].ToString(),
                    CustomerId = reader[FieldNames.CustomerId].ToString(),
                    LocationCode = reader[FieldNames.LocationCode].ToString(),
                    CardView = reader[FieldNames.CardView].ToString(),
                    ItemNo = reader[FieldNames.ItemId].ToString()
                };
            return item;
        }

        /// <summary>
        /// Property and column names differ in two places: MenuID is filled from MenuId and ItemNo
        /// from ItemId, so renaming either column means changing only the constant here.
        /// </summary>
        internal static class FieldNames
        {            
            public const string Id = "MenuId";
            public const string LineId = "LineId";
            public const string Text = "Text";
            public const string CodeType = "CodeType";
            public const string Code = "Code";
            public const string Bitmap = "Bitmap";
            public const string Status = "Status";
            public const string OriginalCodeType = "OriginalCodeType";
            public const string MaskType = "MaskType";
            public const string MaskGroupId = "MaskGroupId";
            public const string MaskId = "MaskId";
            public const string VendorId = "VendorId";
            public const string CustomerId = "CustomerId";
            public const string LocationCode = "LocationCode";
            public const string CardView = "CardView";
            public const string ItemId = "ItemId";
        }
    }
}
