/*
 * Supplies the SQL text that MaintenanceRepository.CleanUpDb runs before compacting the database.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.Maintenance
{
    public static class CleanUpDb
    {
        public static string SqlStatements()
        {
            return @"
 
 
";
        }
    }
}
