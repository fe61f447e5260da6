/*
 * Loads replicated items into ITEMTABLE on the database reached by the replication connection
 * string. DeleteAll empties the table in one autocommit statement. Save upserts a batch through
 * one prepared INSERT OR REPLACE command inside a transaction. Each call opens and closes its own
 * connection, so the class keeps no state beyond the SQL text. Save never deletes, so a full
 * refresh means calling DeleteAll first, and those two steps commit separately rather than as one
 * unit.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using System.Linq;
using DordaVia.Contracts.Data.Inventory.Replication;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Writes ITEMTABLE through the replication connection string.
    /// </summary>
    public class ItemImportRepository 
    {
        /// <summary>
        /// Removes every item row in a statement that commits on its own, so if a later Save fails
        /// the table stays empty rather than getting its old rows back.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from ITEMTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Upserts all items in one transaction. A null or empty list returns without touching the
        /// table. Items missing from the list stay until DeleteAll runs.
        /// </summary>
        public void Save(List<Item> itemList)
        {
            if (itemList == null || itemList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                // All rows share this transaction, so SQLite writes them in one commit instead of
                // one per row. If any ExecuteNonQuery throws, the Commit below is never reached
                // and none of the batch is committed.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // Parameters are matched to the placeholders in sqlInsert by name, so
                        // adding or renaming a column means changing both the SQL text and the
                        // parameter here.
                        SqliteParameter parm1 = new SqliteParameter("@ID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@PRODUCTGROUPID", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@VARIANTGROUP", System.Data.DbType.Boolean);
                        SqliteParameter parm5 = new SqliteParameter("@EXTENDEDVARIANTVALUEID", System.Data.DbType.String);
                        SqliteParameter parm6 = new SqliteParameter("@PRICE", System.Data.DbType.Decimal);
                        SqliteParameter parm7 = new SqliteParameter("@SHOWCOMMENTAFTERSCAN", System.Data.DbType.Int32);
                        SqliteParameter parm8 = new SqliteParameter("@BLOCKEDONPOS", System.Data.DbType.Int32);
                        SqliteParameter parm9 = new SqliteParameter("@ISVARIANT", System.Data.DbType.Int32);
                        SqliteParameter parm10 = new SqliteParameter("@ZEROPRICEVALID", System.Data.DbType.Int32);
                        SqliteParameter parm11 = new SqliteParameter("@NOTE", System.Data.DbType.String);
                        SqliteParameter parm12 = new SqliteParameter("@BLOCKED", System.Data.DbType.Int32);


                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);
                        dbcmd.Parameters.Add(parm7);
                        dbcmd.Parameters.Add(parm8);
                        dbcmd.Parameters.Add(parm9);
                        dbcmd.Parameters.Add(parm10);
                        dbcmd.Parameters.Add(parm11);
                        dbcmd.Parameters.Add(parm12);

                        // Preparing after all twelve parameters are added compiles the statement
                        // once. The loop then only reassigns values and reruns it.
                        dbcmd.Prepare();
                        foreach (Item item in itemList)
                        {
                            // Every parameter is overwritten on each pass, so no value from the
                            // previous item carries into the next row.
                            parm1.Value = item.ItemId;
                            parm2.Value = item.ProductGroupId;
                            parm3.Value = item.Name;
                            // Each flag is stored as an integer through ToInt.
                            parm4.Value = SqlMobileHelper.ToInt(item.VariantGroup);
                            parm5.Value = item.ExtendedVariantValueId;
                            // Price is bound as a decimal.
                            parm6.Value = item.Price;
                            parm7.Value = SqlMobileHelper.ToInt(item.showCommentAfterScan);
                            parm8.Value = SqlMobileHelper.ToInt(item.blockedOnPos);
                            parm9.Value = SqlMobileHelper.ToInt(item.isVariant);
                            parm10.Value = SqlMobileHelper.ToInt(item.zeroPriceValid);
                            parm11.Value = item.Note;
                            parm12.Value = SqlMobileHelper.ToInt(item.Blocked);

                            // Entries are written in list order. When two entries clash on a
                            // unique key of ITEMTABLE, the later one replaces the row written by
                            // the earlier one.
                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // Commit sits outside the command's using block, so the command is disposed
                    // before the transaction is committed.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE rewrites every column of an item that is already stored.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO ITEMTABLE(ID,PRODUCTGROUPID,DESCRIPTION,VARIANTGROUP,EXTENDEDVARIANTVALUEID,PRICE,SHOWCOMMENTAFTERSCAN,BLOCKEDONPOS,ISVARIANT,ZEROPRICEVALID,NOTE, BLOCKED) 
VALUES(@ID,@PRODUCTGROUPID,@DESCRIPTION,@VARIANTGROUP,@EXTENDEDVARIANTVALUEID,@PRICE,@SHOWCOMMENTAFTERSCAN,@BLOCKEDONPOS,@ISVARIANT,@ZEROPRICEVALID,@NOTE, @BLOCKED)
";
    }
}
