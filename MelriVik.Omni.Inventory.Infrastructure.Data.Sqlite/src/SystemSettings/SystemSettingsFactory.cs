/*
 * Builds a SystemSetting from the current reader row, taking its key from the ID column and its
 * text from VALUE.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.SystemSettings;

    internal class SystemSettingsFactory
    {
        public SystemSetting BuildEntity(IDataReader reader)
        {
            var item = new SystemSetting(reader[FieldNames.Id].ToString())
                {
                    Value = reader[FieldNames.Value].ToString()
                };

            return item;
        }

        /// <summary>
        /// The upper-case names match the columns that SystemSettingsRepository's SQL writes and
        /// reads.
        /// </summary>
        internal static class FieldNames
        {
            public const string Id = "ID";
            public const string Value = "VALUE";
        }
    }
}
