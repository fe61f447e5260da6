/*
 * Mirrors replicated item records into the local SQLite ITEMTABLE through the replication
 * connection string. DeleteAll empties the table in one statement on its own connection. Save
 * walks the list in order on a single connection. Entries flagged Del are removed by item id
 * through the private Delete helper. All other entries are upserted with one prepared INSERT OR
 * REPLACE whose parameters are rebound for each item, and the inserts become durable at the final
 * Commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using LSOmni.Contracts.Data.Inventory.Replication;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class ItemImportRepository
    {
        /// <summary>
        /// Nine columns line up one to one with the parameter names created in Save. OR REPLACE
        /// turns a clash on a unique or primary key into an overwrite, so re-importing an item
        /// updates its row.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO ITEMTABLE(ITEMID,DESCRIPTION,PRODUCTGROUPCODE,BASEUNITOFMEASURE,PURCHASEUNITOFMEASURE,SALESUNITOFMEASURE,VENDORID,VENDORITEMID,SCALEITEM) 
VALUES(@ITEMID,@DESCRIPTION,@PRODUCTGROUPCODE,@BASEUNITOFMEASURE,@PURCHASEUNITOFMEASURE,@SALESUNITOFMEASURE,@VENDORID,@VENDORITEMID,@SCALEITEM)
";

        /// <summary>
        /// Clears every item row with no filter, on a connection of its own.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (var cmd = new SqliteCommand("delete from ITEMTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<Item> itemList)
        {
            // Null or empty input returns before any connection is opened, so nothing changes.
            if (itemList == null || itemList.Count == 0) return;

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = trans;

                        // Parameters are built once and only their Value changes per item, so the
                        // statement is prepared a single time for the whole batch.
                        var id = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        var des = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        var pgc = new SqliteParameter("@PRODUCTGROUPCODE", System.Data.DbType.String);
                        var buom = new SqliteParameter("@BASEUNITOFMEASURE", System.Data.DbType.String);
                        var puom = new SqliteParameter("@PURCHASEUNITOFMEASURE", System.Data.DbType.String);
                        var suom = new SqliteParameter("@SALESUNITOFMEASURE", System.Data.DbType.String);
                        var vid = new SqliteParameter("@VENDORID", System.Data.DbType.String);
                        var vitid = new SqliteParameter("@VENDORITEMID", System.Data.DbType.String);
                        var sci = new SqliteParameter("@SCALEITEM", System.Data.DbType.Int16); ;

                        cmd.Parameters.Add(id);
                        cmd.Parameters.Add(des);
                        cmd.Parameters.Add(pgc);
                        cmd.Parameters.Add(buom);
                        cmd.Parameters.Add(puom);
                        cmd.Parameters.Add(suom);
                        cmd.Parameters.Add(vid);
                        cmd.Parameters.Add(vitid);
                        cmd.Parameters.Add(sci);
                        
                        cmd.Prepare();

                        // Entries are handled in list order, so a delete and an upsert of the same
                        // id in one list leave whichever comes last.
                        foreach (var iPos in itemList)
                        {        
                            if (iPos.Del)
                            {
                                this.Delete(iPos.Id,conn);                               
                            }
                            else
                            {
                               
                                // Every parameter is reassigned for each upserted item, so no
                                // value carries over from the previous row; delete entries leave
                                // the parameters as they were.
                                id.Value = iPos.Id;
                                des.Value = iPos.Des;
                                pgc.Value = iPos.PGC;
                                buom.Value = iPos.BUOM;
                                puom.Value = iPos.PUOM;
                                suom.Value = iPos.SUOM;
                                vid.Value = iPos.VId;
                                vitid.Value = iPos.VIt;                                                                
                                // If ToBool returns a bool, Convert.ToInt16 maps true to 1 and
                                // false to 0, so a scale item is stored as SCALEITEM = 1.
                                sci.Value = Convert.ToInt16(SqlMobileHelper.ToBool(iPos.SI));                              
                              
                                cmd.ExecuteNonQuery();

                            }
                        }        
                        // If any item throws before this line, disposing the uncommitted
                        // transaction rolls back the inserts made so far.
                        trans.Commit();
                    }
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Removes rows by item id alone, using a fresh command on the caller's open connection. A
        /// null id is sent as an empty string, so it matches only rows whose ITEMID is an empty
        /// string, not NULL.
        /// </summary>
        private void Delete(string Id,SqliteConnection conn)
        {            
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from ITEMTABLE where ITEMID = @ITEMID";
                cmd.Parameters.Add(new SqliteParameter("@ITEMID", Id ?? string.Empty));
                cmd.ExecuteNonQuery();
            }
           
        }

    }
}
