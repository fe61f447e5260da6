/*
 * Writes Store records into STORETABLE in the on-device SQLite database, either emptying the table
 * with DeleteAll or swapping its whole contents in one transaction with Save. Each method opens
 * and closes its own connection from SqlMobileHelper.ConnectionString, so the two share no state
 * and need no call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Replaces the store table with the list given. The delete happens only when the list has at
    /// least one entry.
    /// </summary>
    public class StoreImportRepository
    {
        private string sqlInsert = @"
INSERT OR REPLACE INTO STORETABLE(STOREID,NAME) VALUES(@STOREID,@NAME)
";

        /// <summary>
        /// Runs outside any transaction, so unlike Save it empties the table even when no
        /// replacement rows follow.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var command = new SqliteCommand(@"delete from STORETABLE", conn)) 
                { 
                    command.ExecuteNonQuery(); 
                }
                conn.Close();
            }
        }

        public void Save(List<Store> storeList)
        {
            if (storeList == null || storeList.Count == 0)
                return;

            // The delete runs inside the insert transaction, so a failed import keeps the old rows.
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var deleteCommand = new SqliteCommand(@"delete from STORETABLE", conn))
                    {
                        // Enlisting the delete here ties it to the same commit as the inserts
                        // below.
                        deleteCommand.Transaction = transaction;
                        deleteCommand.ExecuteNonQuery();
                    }

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        SqliteParameter paramStoreId = new SqliteParameter("@STOREID", DbType.String);
                        SqliteParameter paramName = new SqliteParameter("@NAME", DbType.String);

                        cmd.Parameters.Add(paramStoreId);
                        cmd.Parameters.Add(paramName);

                        // The insert is prepared once and reused; each loop pass only changes the
                        // two parameter values before executing.
                        cmd.Prepare();

                        foreach (Store store in storeList)
                        {
                            paramStoreId.Value = store.Id; 
                            paramName.Value = store.Name;

                            cmd.ExecuteNonQuery();
                        }
                    }
                    // If any insert throws, Commit is skipped and disposing the uncommitted
                    // transaction discards the delete and every earlier insert together.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
