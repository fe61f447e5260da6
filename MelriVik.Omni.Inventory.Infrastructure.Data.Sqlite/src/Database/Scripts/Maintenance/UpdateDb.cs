/*
 * Supplies the SQL text that DB.UpdateDatabase runs against the existing database file.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.Maintenance
{
    public static class UpdateDb
    {
        public static string SqlStatements()
        {
            return @"
 
 
";
        }
    }
}
