/*
 * Maps a vendor row to a Vendor, taking its id from VendorId and its name from Name, both read as
 * text so a database null becomes an empty string.
 */
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    internal class VendorFactory
    {
        #region Fields

        internal static class FieldNames
        {
            public const string Id = "VendorId";
            public const string Name = "Name";
        }
        #endregion

        #region Methods
        public Vendor BuildEntity(IDataReader reader)
        {
            return new Vendor(reader[FieldNames.Id].ToString()) { Name = reader[FieldNames.Name].ToString()};
        }
        #endregion
    }
}
