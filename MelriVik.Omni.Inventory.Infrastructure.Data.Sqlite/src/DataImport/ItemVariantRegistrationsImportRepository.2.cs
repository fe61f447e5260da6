/*
 * Mirrors replicated item variant registrations into the local SQLite ITEMVARIANTREGISTRATIONTABLE
 * through the replication connection string. DeleteAll clears the table on its own connection.
 * Save upserts every entry of the list inside a single transaction, using one prepared INSERT OR
 * REPLACE and rebinding nine parameters per entry. Unlike the item import, there is no per-entry
 * delete flag, so this code can only add or overwrite registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using LSOmni.Contracts.Data.Inventory.Replication;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class ItemVariantRegistrationsImportRepository
    {
        /// <summary>
        /// Columns and parameters match one to one by name. A row that clashes on a unique or
        /// primary key is replaced, so a repeated registration overwrites the stored one.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO ITEMVARIANTREGISTRATIONTABLE(ITEMID,CODE,VARIANT,VARIANTDIMENSION1,VARIANTDIMENSION2,VARIANTDIMENSION3,VARIANTDIMENSION4,VARIANTDIMENSION5,VARIANTDIMENSION6) 
VALUES(@ITEMID,@CODE,@VARIANT,@VARIANTDIMENSION1,@VARIANTDIMENSION2,@VARIANTDIMENSION3,@VARIANTDIMENSION4,@VARIANTDIMENSION5,@VARIANTDIMENSION6)
";
       
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (var cmd = new SqliteCommand("delete from ITEMVARIANTREGISTRATIONTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }      

        public void Save(List<ItemVariantRegistration> itemVariantRegistrationList)
        {
            // Null or empty input returns at once, leaving the table untouched and opening no
            // connection.
            if (itemVariantRegistrationList == null || itemVariantRegistrationList.Count == 0) return;

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = trans;

                        // The parameters are created, added and prepared once, so each entry only
                        // swaps values instead of rebuilding the statement.
                        var iid = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        var co = new SqliteParameter("@CODE", System.Data.DbType.String);
                        var vr = new SqliteParameter("@VARIANT", System.Data.DbType.String);
                        var vd1 = new SqliteParameter("@VARIANTDIMENSION1", System.Data.DbType.String); 
                        var vd2 = new SqliteParameter("@VARIANTDIMENSION2", System.Data.DbType.String);
                        var vd3 = new SqliteParameter("@VARIANTDIMENSION3", System.Data.DbType.String);
                        var vd4 = new SqliteParameter("@VARIANTDIMENSION4", System.Data.DbType.String);
                        var vd5 = new SqliteParameter("@VARIANTDIMENSION5", System.Data.DbType.String);
                        var vd6 = new SqliteParameter("@VARIANTDIMENSION6", System.Data.DbType.String);

                        cmd.Parameters.Add(iid);
                        cmd.Parameters.Add(co);
                        cmd.Parameters.Add(vr);
                        cmd.Parameters.Add(vd1);
                        cmd.Parameters.Add(vd2);
                        cmd.Parameters.Add(vd3);
                        cmd.Parameters.Add(vd4);
                        cmd.Parameters.Add(vd5);
                        cmd.Parameters.Add(vd6);

                        cmd.Prepare();

                        foreach (var iPos in itemVariantRegistrationList)
                        {
                            // All nine values are reassigned for every entry, so nothing leaks
                            // from the previous one. The VARIANT column is fed from the entry's
                            // VId property.
                            iid.Value = iPos.ItId;
                            co.Value = iPos.Co;
                            vr.Value = iPos.VId;
                            vd1.Value = iPos.VD1;
                            vd2.Value = iPos.VD2;
                            vd3.Value = iPos.VD3;
                            vd4.Value = iPos.VD4;
                            vd5.Value = iPos.VD5;
                            vd6.Value = iPos.VD6;

                            // Entries are written in list order, so when two entries share a key,
                            // the later one wins.
                            cmd.ExecuteNonQuery();
                        }
                        // This is reached only if every insert succeeded; an exception skips it,
                        // and disposing the transaction rolls the batch back.
                        trans.Commit();
                    }
                }

                conn.Close();
            }
        }
    }
}
