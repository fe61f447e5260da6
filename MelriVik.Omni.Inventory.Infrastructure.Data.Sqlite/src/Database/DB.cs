/*
 * Creates, updates and removes the SQLite database file whose path comes from SqlMobileHelper.
 * CreateDatabase builds a new file only when none exists: it runs the create-tables script, then
 * the system-settings script, each on its own short-lived connection. UpdateDatabase runs the
 * UpdateDb script against the existing file. Existence is judged by the file alone, so
 * CreateDatabase deletes the file again when either step fails.
 */
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.CreateDb;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.Maintenance;
using Mono.Data.Sqlite;
using System;
using System.IO;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database
{
    public static class DB
    {
        private const string VERSION_TYPE_DATABASE = "1";

        public static string DatabaseFilePath()
        {
            return SqlMobileHelper.DatabaseFilePath;
        }
        
        public static void CreateDatabase()
        {
            try
            {
                // If the file is already there, nothing is run, even when its schema is older.
                // UpdateDatabase is the route for changing an existing file.
                if (!DatabaseExists())
                {
                    CreateTables();

                    SystemSettingsInsert();
                }
            }
            catch (Exception ex)
            {
                // DatabaseExists only checks for the file, so a half-built file left behind would
                // make the next call skip creation. Errors from the delete are swallowed, so the
                // exception rethrown is the original failure.
                try { DeleteDatabase(); }
                catch (Exception) { } 
                throw ex;
            }
        }

        public static void DeleteDatabase()
        {
            try
            {
                // A missing file is not an error; the call simply does nothing.
                if (DatabaseExists())
                {
                    File.Delete(SqlMobileHelper.DatabaseFilePath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static bool DatabaseExists()
        {
            return File.Exists(SqlMobileHelper.DatabaseFilePath);
        }

        private static void CreateTables()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                SqliteCommand command = new SqliteCommand(Scripts.CreateDb.CreateTables.SqlCreateTables(), conn);
                command.ExecuteNonQuery();
                command.Dispose();
                conn.Close();
            }
        }

        private static void SystemSettingsInsert()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                SqliteCommand command = new SqliteCommand(Scripts.CreateDb.SystemSettingsInsert.SqlStatements(), conn);
                command.ExecuteNonQuery();
                command.Dispose();
                conn.Close();
            }
        }

        public static void UpdateDatabase()
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand command = new SqliteCommand(UpdateDb.SqlStatements(), conn);
                    command.ExecuteNonQuery();
                    command.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reruns the create-tables script, clears the customer and vendor tables, and then
        /// removes the Customer and Vendor sync records, so those entities sync again in full.
        /// </summary>
        public static void DeleteCustomerVendor()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                // The two scripts are joined into one command text and run in a single call. If
                // the table script fails, the customer and vendor deletes never run.
                SqliteCommand command = new SqliteCommand(Scripts.CreateDb.CreateTables.SqlCreateTables() + global::Infrastructure.Data.SQLite.Database.Scripts.Maintainance.DeleteCustomerVendor.SqlDeleteCustomerVendor(), conn);
                command.ExecuteNonQuery();
                command.Dispose();
                conn.Close();
            }

            // The sync records are removed only after the SQL above has succeeded. An exception
            // there skips these calls.
            var dsRepo = new DataSyncRepository();
            dsRepo.DataSyncDeleteById(DataSyncCode.Customer);
            dsRepo.DataSyncDeleteById(DataSyncCode.Vendor); 
        }
    }
}
