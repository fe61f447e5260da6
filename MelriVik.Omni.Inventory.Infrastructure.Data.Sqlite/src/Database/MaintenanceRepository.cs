/*
 * Runs maintenance scripts on the SQLite database at SqlMobileHelper.ConnectionString. These clear
 * store-related tables when the store changes, run a clean-up script, and drop or recreate all
 * indexes. Each script runs as one command on its own connection. CleanUpDb, DropAllIndexes and
 * CreateAllIndexes then call the private CompactDb, which opens a second connection to run VACUUM.
 * If a script throws, the exception is rethrown and CompactDb is skipped.
 */
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.CreateDb;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database.Scripts.Maintenance;
using Mono.Data.Sqlite;
using System;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database
{
    public class MaintenanceRepository
    {
        /// <summary>
        /// ChangeStoreCleanUp always runs. With deleteItems true, the item script is appended to
        /// the same command text, and that script also clears DATASYNCTABLE. With deleteItems
        /// false, items, barcodes and the sync table are kept.
        /// </summary>
        public void ChangeStore(bool deleteItems)
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    string sql = ChangeStoreCleanUp.SqlStatements();
                    if (deleteItems)
                        sql += ChangeStoreCleanUpItem.SqlStatements();

                    SqliteCommand command = new SqliteCommand(sql, conn);  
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
        /// VACUUM rebuilds the database file to give back space freed by deletes or index changes.
        /// It runs only after the earlier script's connection is closed.
        /// </summary>
        void CompactDb()
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand command = new SqliteCommand(@"VACUUM;", conn);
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

        public void CleanUpDb()
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand command = new SqliteCommand(Scripts.Maintenance.CleanUpDb.SqlStatements(), conn);
                    command.ExecuteNonQuery();
                    command.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Compaction comes after the clean-up script, so any space the script frees is
            // reclaimed in the same call.
            CompactDb();
        }

        public void DropAllIndexes()
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand command = new SqliteCommand(CreateTables.SqlDropIndex(), conn);
                    command.ExecuteNonQuery();
                    command.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Dropping the indexes frees pages, and this compaction shrinks the file.
            // CreateAllIndexes compacts in the same way after rebuilding.
            CompactDb();
        }

        public void CreateAllIndexes()
        {
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    SqliteCommand command = new SqliteCommand(CreateTables.SqlCreateIndex(), conn);
                    command.ExecuteNonQuery();
                    command.Dispose();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            CompactDb();
        }
    }
}
