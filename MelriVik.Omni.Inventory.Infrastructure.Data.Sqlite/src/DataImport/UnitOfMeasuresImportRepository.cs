/*
 * Holds the unit-of-measure record and the repository that writes it to UOMTABLE, using
 * SqlMobileHelper.ConnectionString. Save upserts the list in one transaction through a prepared
 * three-parameter command. DeleteAll empties the table. Save never clears first, so units absent
 * from the list remain.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Decimals is a long so it binds directly to the Int64 DECIMALS parameter.
    /// </summary>
    public class UnitOfMeasureDTO
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public long Decimals { get; set; }
    }

    public class UnitOfMeasuresImportRepository 
    {
        /// <summary>
        /// Deletes every unit of measure, outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from UOMTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<UnitOfMeasureDTO> uomList)
        {
            // A null or empty list returns without opening a connection.
            if (uomList == null || uomList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        SqliteParameter parm1 = new SqliteParameter("@CODE", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@DECIMALS", System.Data.DbType.Int64);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);

                        dbcmd.Prepare();
                        // Entries sharing a key overwrite one another, so the last one in the list
                        // is stored.
                        foreach (UnitOfMeasureDTO uom in uomList)
                        {
                            parm1.Value = uom.Code;
                            parm2.Value = uom.Description;
                            parm3.Value = uom.Decimals;

                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // All units of the call are committed together; an exception in any insert
                    // skips the commit and the batch is not kept.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// The parameter names line up with the three columns in this order.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO UOMTABLE(CODE,DESCRIPTION,DECIMALS) 
VALUES(@CODE,@DESCRIPTION,@DECIMALS)
";
    }
}
