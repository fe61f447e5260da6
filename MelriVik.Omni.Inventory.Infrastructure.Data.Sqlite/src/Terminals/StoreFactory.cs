/*
 * Builds a Store from the current reader row, using the StoreId column as its identity and Name as
 * its display name; both come through as strings, with NULL becoming empty.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals;

    internal class StoreFactory
    {
        public Store BuildEntity(IDataReader reader)
        {
            var item = new Store(reader[FieldNames.Id].ToString())
                {
                    Name = reader[FieldNames.Name].ToString()
                };

            return item;
        }

        internal static class FieldNames
        {
            public const string Id = "StoreId";
            public const string Name = "Name";
        }
    }
}
