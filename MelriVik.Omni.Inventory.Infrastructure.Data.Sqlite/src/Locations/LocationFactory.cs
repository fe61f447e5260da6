/*
 * Turns the current row of a data reader into a Location, taking the LOCATIONCODE column as its
 * identifier and the LOCATIONNAME column as its name.
 */
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Locations;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Locations
{
    internal class LocationFactory
    {
        internal static class FieldNames
        {
            public const string Id = "LOCATIONCODE";
            public const string Name = "LOCATIONNAME";
        }

        public Location BuildEntity(IDataReader reader)
        {
            return new Location(reader[FieldNames.Id].ToString())
                {
                    Name = reader[FieldNames.Name].ToString()
                };

        }
    }
}
