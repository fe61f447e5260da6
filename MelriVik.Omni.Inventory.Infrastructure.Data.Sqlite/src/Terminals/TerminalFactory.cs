/*
 * Builds a Terminal from the current reader row: TerminalId, Description and LicenseKey as
 * strings, and ShowNumpad converted to a boolean.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals;

    internal class TerminalFactory
    {
        public Terminal BuildEntity(IDataReader reader)
        {
            var item = new Terminal(reader[FieldNames.Id].ToString())
                {
                    Description = reader[FieldNames.Description].ToString(),
                    ShowNumpad = SqlMobileHelper.ToBool(reader[FieldNames.ShowNumpad].ToString()),
                    LicenseKey = reader[FieldNames.LicenseKey].ToString()
                };

            return item;
        }

        internal static class FieldNames
        {
            public const string Id = "TerminalId";
            public const string Description = "Description";
            public const string ShowNumpad = "ShowNumpad";
            public const string LicenseKey = "LicenseKey";
        }
    }
}
