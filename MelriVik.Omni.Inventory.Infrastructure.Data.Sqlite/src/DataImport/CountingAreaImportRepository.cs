/*
 * Replaces the contents of COUNTINGAREATABLE in the main database. Save deletes every row and
 * inserts the given areas within one transaction, so afterwards the table holds exactly the list,
 * or on failure its previous rows. DeleteAll clears the table on its own connection without a
 * transaction. Each area is written through one prepared command with four reused parameters.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class CountingAreaImportRepository 
    {
        /// <summary>
        /// Unconditional clear of every counting area, independent of the clear that Save performs.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from COUNTINGAREATABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<CountingArea> countingAreaList)
        {
            // Returning before the delete means an empty import keeps the current areas instead of
            // emptying the table; DeleteAll is the way to empty it.
            if (countingAreaList == null || countingAreaList.Count == 0)
            {
                return;
            }

            // The delete runs in the insert transaction. If an insert fails, the current areas
            // remain.
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    // The transaction is passed to the constructor so the delete is undone
                    // together with the inserts if the batch fails.
                    using (SqliteCommand delCmd = new SqliteCommand("delete from COUNTINGAREATABLE", conn, trans))
                    {
                        delCmd.ExecuteNonQuery();
                    }
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // MASKID comes from area.MaskId and AREAID from area.Id, in the same order
                        // as the columns in sqlInsert.
                        SqliteParameter parm1 = new SqliteParameter("@MASKID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@AREAID", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@AREANAME", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@COUNTEDBY", System.Data.DbType.String);
                        
                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        
                        dbcmd.Prepare();
                        // If two entries collide on the table's unique key, INSERT OR REPLACE
                        // keeps the later one, so the table can end up with fewer rows than the
                        // list.
                        foreach (CountingArea area in countingAreaList)
                        {
                            parm1.Value = area.MaskId;
                            parm2.Value = area.Id;
                            parm3.Value = area.AreaName;
                            parm4.Value = area.CountedBy;

                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // Commit publishes the clear and all inserts at once; readers never see the
                    // table half-filled through this transaction.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        string sqlInsert = @"
INSERT OR REPLACE INTO COUNTINGAREATABLE(MASKID,AREAID,AREANAME,COUNTEDBY) 
VALUES(@MASKID,@AREAID,@AREANAME,@COUNTEDBY)
";
    }
}
