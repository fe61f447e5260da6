/*
 * Applies a staff change list to STAFFTABLE in the main database. Save walks the list inside one
 * transaction: entries flagged Del are deleted by id through Delete, and the others are upserted
 * with the password passed through SqlMobileHelper.Encrypt, LASTLOGIN set to DateTime.MinValue and
 * ACTIVE set to 1. The table is not cleared first, so staff missing from the list keep their rows.
 * DeleteAll empties the table separately.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class StaffImportRepository 
    {
        /// <summary>
        /// Removes every staff row on its own connection, with no transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from STAFFTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<Staff> staffList)
        {
            // A null or empty list returns before a connection opens, leaving staff untouched.
            if (staffList == null || staffList.Count == 0)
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

                        SqliteParameter parm1 = new SqliteParameter("@ID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@STOREID", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@NAME", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@PASSWORD", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@LASTLOGIN", System.Data.DbType.DateTime);
                        SqliteParameter parm6 = new SqliteParameter("@ACTIVE", System.Data.DbType.Int32);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);

                        dbcmd.Prepare();
                        // For repeated ids the later entry wins: an upsert followed by a Del entry
                        // removes the row, and a Del entry followed by an upsert leaves it.
                        foreach (Staff staff in staffList)
                        {
                            if (staff.Del)
                            {
                                Delete(staff.Id, conn);
                            }
                            else
                            {
                                parm1.Value = staff.Id;
                                parm2.Value = staff.StoreId;
                                parm3.Value = staff.Name;
                                // The PASSWORD column stores only the value returned by
                                // SqlMobileHelper.Encrypt, never the incoming staff.Password text.
                                parm4.Value = SqlMobileHelper.Encrypt(staff.Password);
                                // INSERT OR REPLACE rewrites the whole row, so re-importing an
                                // existing staff member resets the stored LASTLOGIN to
                                // DateTime.MinValue.
                                parm5.Value = DateTime.MinValue;
                                // ToBool(true) converted with Convert.ToInt32 gives 1, so every
                                // imported staff row is marked active regardless of the incoming
                                // data.
                                parm6.Value = Convert.ToInt32(SqlMobileHelper.ToBool(true));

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
        /// Creates a new command for each call on the caller's open connection; an id with no row
        /// deletes nothing and raises no error.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand dbcmdDelete = conn.CreateCommand())
            {
                dbcmdDelete.CommandText = "delete from STAFFTABLE where ID = @ID";
                dbcmdDelete.Parameters.AddWithValue("@ID", Id);
                dbcmdDelete.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Upserts by the table's unique key, replacing all six columns of a matching row.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO STAFFTABLE(ID,STOREID,NAME,PASSWORD,LASTLOGIN,ACTIVE) 
VALUES(@ID,@STOREID,@NAME,@PASSWORD,@LASTLOGIN,@ACTIVE)
";
    }
}
