/*
 * Replaces the contents of INVENTORYLOCATIONSTABLE in the main database. Save clears the table and
 * inserts the given locations within one transaction through a prepared four-parameter command, so
 * the table afterwards matches the list or, on failure, keeps its previous rows. DeleteAll clears
 * the table alone on its own connection.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class InventoryLocationsImportRepository 
    {
        /// <summary>
        /// Unconditional clear of every location, without a transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from INVENTORYLOCATIONSTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<Location> inventoryLocationsList)
        {
            // Because this return comes before the delete, an empty or null list cannot wipe the
            // stored locations.
            if (inventoryLocationsList == null || inventoryLocationsList.Count == 0)
            {
                return;
            }

            // The clear runs in the same transaction as the inserts, so a failed insert
            // keeps the current locations.
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    // The delete is bound to the transaction so it is rolled back along with the
                    // inserts if any insert throws.
                    using (SqliteCommand delCmd = new SqliteCommand("delete from INVENTORYLOCATIONSTABLE", conn, trans))
                    {
                        delCmd.ExecuteNonQuery();
                    }
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // STORENO takes location.StoreNumber and LOCATIONCODE takes location.Code;
                        // TYPE and LOCATIONNAME follow Type and Name.
                        SqliteParameter parm1 = new SqliteParameter("@STORENO", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@LOCATIONCODE", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@TYPE", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@LOCATIONNAME", System.Data.DbType.String);
                        
                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        
                        dbcmd.Prepare();
                        // Locations in the list that collide on the table's key overwrite one
                        // another, so the last one in the list is stored.
                        foreach (Location location in inventoryLocationsList)
                        {
                            parm1.Value = location.StoreNumber;
                            parm2.Value = location.Code;
                            parm3.Value = location.Type;
                            parm4.Value = location.Name;
                            
                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // The clear and all inserts become visible together at commit.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// The column order here matches the parameters that Save binds.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO INVENTORYLOCATIONSTABLE(STORENO,LOCATIONCODE,TYPE,LOCATIONNAME) 
VALUES(@STORENO,@LOCATIONCODE,@TYPE,@LOCATIONNAME)
";
    }
}
