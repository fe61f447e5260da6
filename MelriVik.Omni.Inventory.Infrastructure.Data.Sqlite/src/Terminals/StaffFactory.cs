/*
 * Builds a Staff from the current reader row, reading only StaffId and FirstName unless loadDetail
 * asks for the full record. The detailed form also resolves the staff member's store with a
 * separate repository query, so building it costs an extra connection per row.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals
{
    using System.Data;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals;
    using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;

    internal class StaffFactory
    {
        /// <summary>
        /// TerminalRepository passes true for a single staff lookup and false for the name list, so
        /// list entries carry no password, last name, menu or store from the row.
        /// </summary>
        public Staff BuildEntity(IDataReader reader, bool loadDetail)
        {
            var item = new Staff(reader[FieldNames.Id].ToString())
                {
                    FirstName = reader[FieldNames.FirstName].ToString()
                };

            if (loadDetail)
            {
                item.Password = reader[FieldNames.Password].ToString();                
                item.LastName = reader[FieldNames.LastName].ToString();                
                // The raw column value, not its string form, goes to ToBool here.
                item.InventoryActive = SqlMobileHelper.ToBool(reader[FieldNames.InventoryActive]);                
                item.InventoryMainMenuId = reader[FieldNames.InventoryMainMenuId].ToString();                
                // Goes through TerminalRepository, so an unknown StoreId yields an UnknownStore
                // rather than null, and a failed lookup surfaces as SqLite_StoreGetByIdError.
                item.Store = (new TerminalRepository()).StoreGetById(reader[FieldNames.StoreId].ToString());
            }            
            
            return item;
        }
           
        internal static class FieldNames
        {
            public const string Id = "StaffId";
            public const string Password = "Password";
            public const string FirstName = "FirstName";
            public const string LastName = "LastName";
            public const string InventoryActive = "InventoryActive";
            public const string InventoryMainMenuId = "InventoryMainMenuId";
            public const string StoreId = "StoreId";
        }
    }
}
