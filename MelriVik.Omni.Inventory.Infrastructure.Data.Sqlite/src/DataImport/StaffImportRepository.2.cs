/*
 * Writes imported staff records into the STAFFTABLE table of the SQLite database named by
 * SqlMobileHelper.ConnectionString. DeleteAll empties the table on its own, with no transaction.
 * Save replaces the whole table in one transaction: it deletes every row, then runs one prepared
 * INSERT OR REPLACE for each Staff object. Each method opens and closes its own connection, so the
 * only state shared between calls is the database file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class StaffImportRepository
    {
        /// <summary>
        /// If these columns hit a unique key in STAFFTABLE, INSERT OR REPLACE replaces the older
        /// row instead of raising a constraint error. When one list holds the same staff twice, the
        /// last entry is the one stored.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO STAFFTABLE(STAFFID,STOREID,PASSWORD,FIRSTNAME,LASTNAME,INVENTORYACTIVE,INVENTORYMAINMENUID) 
VALUES(@STAFFID,@STOREID,@PASSWORD,@FIRSTNAME,@LASTNAME,@INVENTORYACTIVE,@INVENTORYMAINMENUID)
";
        /// <summary>
        /// Clears every staff row and commits at once. Unlike Save, it takes no list and leaves
        /// nothing to roll back to.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var command = new SqliteCommand(@"delete from STAFFTABLE", conn)) 
                { 
                    command.ExecuteNonQuery(); 
                }
                conn.Close();
            }
        }

        /// <summary>
        /// A null or empty list returns before the delete, so an empty import leaves the existing
        /// staff rows in place rather than clearing them.
        /// </summary>
        public void Save(List<Staff> staffList)
        {
            if (staffList == null || staffList.Count == 0)
                return;

            // The delete runs inside the insert transaction, so a failed import keeps the old rows.
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (var deleteCommand = new SqliteCommand(@"delete from STAFFTABLE", conn, transaction))
                    {
                        deleteCommand.ExecuteNonQuery();
                    }

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = transaction;

                        // The parameters are built once and kept as locals. The loop only swaps
                        // their Value for each staff row, so no new command or parameter is
                        // created per row.
                        SqliteParameter paramStaffId = new SqliteParameter("@STAFFID", DbType.String);
                        SqliteParameter paramStoreId = new SqliteParameter("@STOREID", DbType.String);
                        SqliteParameter paramPassword = new SqliteParameter("@PASSWORD", DbType.String);
                        SqliteParameter paramFirstName = new SqliteParameter("@FIRSTNAME", DbType.String);
                        SqliteParameter paramLastName = new SqliteParameter("@LASTNAME", DbType.String);
                        SqliteParameter paramInventoryActive = new SqliteParameter("@INVENTORYACTIVE", DbType.Boolean);
                        SqliteParameter paramInventoryMainMenuId = new SqliteParameter("@INVENTORYMAINMENUID", DbType.String);
                        
                        cmd.Parameters.Add(paramStaffId);
                        cmd.Parameters.Add(paramStoreId);
                        cmd.Parameters.Add(paramPassword);
                        cmd.Parameters.Add(paramFirstName);
                        cmd.Parameters.Add(paramLastName);
                        cmd.Parameters.Add(paramInventoryActive);
                        cmd.Parameters.Add(paramInventoryMainMenuId);
                        
                        // Prepare compiles the statement once. Each ExecuteNonQuery in the loop
                        // reuses it with the values current at that moment.
                        cmd.Prepare();

                        foreach (Staff staff in staffList)
                        {
                            paramStaffId.Value = staff.Id;

                            // A staff member with no store gets an empty STOREID rather than null,
                            // so the column always receives a string.
                            if (staff.Store == null)
                                paramStoreId.Value = String.Empty;
                            else
                                paramStoreId.Value = staff.Store.Id; 

                            paramPassword.Value = staff.Password; 
                            paramFirstName.Value = staff.FirstName; 
                            paramLastName.Value = staff.LastName;
                            // The flag goes through SqlMobileHelper.ToBool and then
                            // Convert.ToInt16, so the parameter gets a 16-bit integer: a true
                            // value becomes 1 and false becomes 0.
                            paramInventoryActive.Value = Convert.ToInt16(SqlMobileHelper.ToBool(staff.InventoryActive));
                            paramInventoryMainMenuId.Value = staff.InventoryMainMenuId;

                            cmd.ExecuteNonQuery();
                        }
                    }
                    // Commit is reached only after the loop has run for every entry. One failing
                    // row therefore aborts the whole batch rather than leaving a partly filled
                    // table.
                    transaction.Commit();
                }
                conn.Close();
            }
        }
    }
}
