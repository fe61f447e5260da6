/*
 * Turns the current reader row into a MenuHeader, copying the MenuId, Title and Bitmap columns as
 * strings.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.Menu;

    internal class MenuHeaderFactory
    {
        public MenuHeader BuildEntity(IDataReader reader)
        {
            // A database NULL becomes an empty string through DBNull.ToString rather than null.
            var item = new MenuHeader(reader[FieldNames.Id].ToString())
                {
                    Title = reader[FieldNames.Title].ToString(),
                    Bitmap = reader[FieldNames.Bitmap].ToString()
                };

            return item;
        }

        internal static class FieldNames
        {
            public const string Id = "MenuId";
            public const string Title = "Title";
            public const string Bitmap = "Bitmap";
        }
    }
}
