/*
 * Loads menu headers into MENUTABLE on the database reached by the main connection string, not the
 * replication one used for items. DeleteAll empties the table on its own connection. Save upserts
 * every header through one prepared INSERT OR REPLACE inside a single transaction. Save deletes
 * nothing, so headers missing from the list stay until DeleteAll runs.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Writes MENUTABLE through the main connection string.
    /// </summary>
    public class MenuHeadersImportRepository 
    {
        /// <summary>
        /// Deletes every row in its own autocommit statement, so this is not undone if a later Save
        /// fails.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from MENUTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Upserts menu headers in one transaction. A null or empty list returns without touching
        /// the table.
        /// </summary>
        public void Save(List<MenuHeader> menuHeaderList)
        {
            if (menuHeaderList == null || menuHeaderList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                // If any insert throws, Commit is never reached and none of the headers from this
                // call are stored.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        dbcmd.Transaction = trans;

                        // The five parameter names must match the placeholders in sqlInsert, since
                        // values are bound by name.
                        SqliteParameter parm1 = new SqliteParameter("@MENUID", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@MASKID", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@USERID", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@ISDEFAULT", System.Data.DbType.Boolean);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);

                        dbcmd.Prepare();
                        // Two headers in the list with the same menu ID leave only the later one,
                        // because its insert replaces the row just written by the earlier one.
                        foreach (MenuHeader menuHeader in menuHeaderList)
                        {
                            parm1.Value = menuHeader.Id;
                            parm2.Value = menuHeader.MaskId;
                            parm3.Value = menuHeader.Description;
                            parm4.Value = menuHeader.UserId;
                            // IsDefault is bound as a boolean parameter.
                            parm5.Value = menuHeader.IsDefault;

                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// A header with an existing menu ID is overwritten.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO MENUTABLE(MENUID,MASKID,DESCRIPTION,USERID,ISDEFAULT) 
VALUES(@MENUID,@MASKID,@DESCRIPTION,@USERID,@ISDEFAULT)
";
    }
}
