/*
 * Keeps the TERMINALTABLE table in the SQLite database at SqlMobileHelper.ConnectionString in step
 * with imported terminal data. Save swaps the whole table in one transaction: it deletes every
 * row, then runs one prepared INSERT OR REPLACE for each Terminal, license key included. DeleteAll
 * clears the table with no transaction. InsertLicenseKey changes the key of a terminal that is
 * already stored. Each method opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class TerminalImportRepository
    {
        /// <summary>
        /// The five placeholders are matched by name to the parameters built in Save. Adding a
        /// column needs a matching parameter, an Add call and a value assignment there.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO TERMINALTABLE(TERMINALID,DESCRIPTION,INVENTORYMAINMENUID,SHOWNUMPAD,LICENSEKEY) 
VALUES(@TERMINALID,@DESCRIPTION,@INVENTORYMAINMENUID,@SHOWNUMPAD,@LICENSEKEY)
"; 
        /// <summary>
        /// Clears every terminal row and commits at once, with no transaction to roll back.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var command = new SqliteCommand(@"delete from TERMINALTABLE", conn)) 
                { 
                    command.ExecuteNonQuery(); 
                } 
                conn.Close();
            }
        }

        public void Save(List<Terminal> terminalList)
        {
            if (terminalList == null || terminalList.Count == 0)
                return;

            // A null or empty list keeps the current terminals. Otherwise every row is deleted
            // first, in the same transaction as the inserts.

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand deleteCmd = conn.CreateCommand())
                    {
                        deleteCmd.CommandText = @"delete from TERMINALTABLE";
                        deleteCmd.Transaction = transaction;
                        deleteCmd.ExecuteNonQuery();
                    }

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        // The parameters are created once and reused for each terminal. Only their
                        // Value changes inside the loop.
                        SqliteParameter paramTerminalId = new SqliteParameter("@TERMINALID", DbType.String);
                        SqliteParameter paramDescription = new SqliteParameter("@DESCRIPTION", DbType.String);
                        SqliteParameter paramInventoryMainMenuId = new SqliteParameter("@INVENTORYMAINMENUID", DbType.String);
                        SqliteParameter paramShowNumpad = new SqliteParameter("@SHOWNUMPAD", DbType.Boolean);
						SqliteParameter paramLicenseKey = new SqliteParameter("@LICENSEKEY", DbType.String);
                        
                        cmd.Parameters.Add(paramTerminalId);
                        cmd.Parameters.Add(paramDescription);
                        cmd.Parameters.Add(paramInventoryMainMenuId); 
                        cmd.Parameters.Add(paramShowNumpad);
						cmd.Parameters.Add(paramLicenseKey); 
                        
                        // Prepare compiles the statement once for all rows in the list.
                        cmd.Prepare();

                        foreach (Terminal terminal in terminalList)
                        {
                            
                            paramTerminalId.Value = terminal.Id; 
                            paramDescription.Value = terminal.Description; 
                            paramInventoryMainMenuId.Value = terminal.InventoryMainMenuId; 
                            // ShowNumpad goes through SqlMobileHelper.ToBool and Convert.ToInt16,
                            // so a true value is stored as 1 and false as 0.
                            paramShowNumpad.Value = Convert.ToInt16(SqlMobileHelper.ToBool(terminal.ShowNumpad));
							// Save deletes all rows first, so a key set earlier through
							// InsertLicenseKey is replaced by whatever value the imported Terminal
							// carries.
							paramLicenseKey.Value = terminal.LicenseKey;

                            cmd.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Runs an UPDATE, not an insert, so it only changes a terminal row that already exists.
        /// For an unknown Id, no rows are affected and no error is raised.
        /// </summary>
        public void InsertLicenseKey(string Id, string license)
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // Rows are matched on TERMINALID alone, and only the LICENSEKEY column is
                        // changed.
                        cmd.CommandText = @"update TERMINALTABLE set LICENSEKEY = @LICENSEKEY where TERMINALID = @TERMINALID";
                        cmd.Parameters.Add(new SqliteParameter("@LICENSEKEY", (object)license));
                        cmd.Parameters.Add(new SqliteParameter("@TERMINALID", (object)Id));
                        cmd.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }

                conn.Close();
            }
        }
    }
}
