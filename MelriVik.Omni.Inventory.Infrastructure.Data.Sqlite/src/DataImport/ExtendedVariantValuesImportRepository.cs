/*
 * Clears or upserts rows in EXTENDEDVARIANTVALUESTABLE, using the replication connection string.
 * Save prepares one INSERT OR REPLACE with six parameters and reruns it for each entry inside a
 * single transaction. DeleteAll empties the table. Save does not clear first, so values not
 * present in the list remain.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class ExtendedVariantValuesImportRepository 
    {
        /// <summary>
        /// Deletes every extended variant value on its own connection, with no transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from EXTENDEDVARIANTVALUESTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<ExtendedVariant> extendedVariantValueList)
        {
            // A null or empty list returns without opening a connection, leaving the table
            // unchanged.
            if (extendedVariantValueList == null || extendedVariantValueList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        SqliteParameter parm1 = new SqliteParameter("@FRAMEWORKCODE", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@DIMENSION", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@CODE", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@VALUE", System.Data.DbType.String);
                        // LOGICALORDER is the only integer column; the other five values are bound
                        // as text.
                        SqliteParameter parm6 = new SqliteParameter("@LOGICALORDER", System.Data.DbType.Int32);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);

                        dbcmd.Prepare();

                        // Rows that collide on the table's unique key overwrite each other, so
                        // with duplicate keys in the list the last entry wins.
                        foreach (ExtendedVariant evv in extendedVariantValueList)
                        {
                            parm1.Value = evv.FrameworkCode;
                            parm2.Value = evv.ItemId;
                            parm3.Value = evv.Dimension;
                            parm4.Value = evv.Code;
                            parm5.Value = evv.Value;
                            parm6.Value = evv.LogicalOrder;

                            dbcmd.ExecuteNonQuery();
                        }
                        // Commit is reached only when the loop finishes; an exception in any row
                        // skips it, and disposing the enclosing transaction undoes this batch.
                        trans.Commit();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// The parameter names match the column list one to one, and Save binds them in this order.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO EXTENDEDVARIANTVALUESTABLE(FRAMEWORKCODE,ITEMID,DIMENSION,CODE,VALUE,LOGICALORDER) 
VALUES(@FRAMEWORKCODE,@ITEMID,@DIMENSION,@CODE,@VALUE,@LOGICALORDER)
";
    }
}
