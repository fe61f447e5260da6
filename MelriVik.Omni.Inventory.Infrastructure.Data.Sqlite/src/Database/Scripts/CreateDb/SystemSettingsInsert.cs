namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.CreateDb
{
    /// <summary>
    /// Runs after CreateTables on a new database. No setting has a default row: a missing key
    /// reads as an empty string, and TrialLicense must stay absent until SaveTrialLicenseKey
    /// writes the start of the trial. Mono.Data.Sqlite refuses an empty command text, so the
    /// script holds a comment.
    /// </summary>
    public static class SystemSettingsInsert
    {
        public static string SqlStatements()
        {
            return @"
	-- SYSTEMSETTINGS starts empty.
";
        }
    }
}
