/*
 * Applies a customer change list to CUSTOMERTABLE in the main database. Save walks the list once
 * inside a transaction: entries flagged Del are removed by id through Delete, and all others are
 * upserted with their id and name. The table is not cleared first, so customers missing from the
 * list keep their rows. DeleteAll empties the table separately.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using LSOmni.Contracts.Data;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class CustomerImportRepository 
    {
        /// <summary>
        /// Removes every customer row on its own connection, with no transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from CUSTOMERTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<LSOmni.Contracts.Data.Inventory.Customer> customerList)
        {
            // A null or empty list returns before a connection is opened, so nothing changes.
            if (customerList == null || customerList.Count == 0)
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

                        SqliteParameter parm1 = new SqliteParameter("@CUSTOMERID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@NAME", System.Data.DbType.String);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);

                        dbcmd.Prepare();
                        // List order matters for repeated ids: an upsert followed by a delete of
                        // the same id removes the row, while a delete followed by an upsert leaves
                        // it present.
                        foreach (LSOmni.Contracts.Data.Inventory.Customer cust in customerList)
                        {
                            if (cust.Del)
                            {
                                Delete(cust.Id, conn);
                            }
                            else
                            {
                                parm1.Value = cust.Id;
                                parm2.Value = cust.Name;
                                dbcmd.ExecuteNonQuery();
                            }
                        }
                    }
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Builds a fresh command on the caller's already open connection for each call; an id with
        /// no matching row deletes nothing and raises no error.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand dbcmdDelete = conn.CreateCommand())
            {
                dbcmdDelete.CommandText = @"delete from CUSTOMERTABLE where CUSTOMERID = @CUSTOMERID";
                dbcmdDelete.Parameters.AddWithValue("@CUSTOMERID", Id);
                dbcmdDelete.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Upserts on CUSTOMERID: a second entry with an id already stored overwrites that row's
        /// name.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO CUSTOMERTABLE(CUSTOMERID,NAME) VALUES(@CUSTOMERID,@NAME)
";
    }
}
