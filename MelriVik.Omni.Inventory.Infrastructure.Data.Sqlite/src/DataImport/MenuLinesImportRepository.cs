/*
 * Loads imported menu lines into the local SQLite menu-line table. DeleteAll and Save share no
 * state beyond the connection string, and each opens and closes its own connection. Save binds one
 * upsert command to a transaction, prepares it once and runs it for each line. Because Save never
 * removes rows, a full refresh needs DeleteAll to run before Save.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Writes MENULISTITEMTABLE through the main connection string.
    /// </summary>
    public class MenuLinesImportRepository 
    {
        /// <summary>
        /// Runs with no transaction and commits on its own. If a later Save fails, its rollback
        /// does not bring the cleared rows back.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from MENULISTITEMTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Upserts menu lines in one transaction. A null or empty list returns without touching the
        /// table. Lines missing from the list are not removed.
        /// </summary>
        public void Save(List<MenuLine> menuLineList)
        {
            if (menuLineList == null || menuLineList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                // If any insert throws, Commit is skipped. Disposing the uncommitted transaction
                // then rolls it back, so none of the batch stays in the table.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand dbcmd = conn.CreateCommand())
                    {
                        dbcmd.CommandText = sqlInsert;
                        // The command has to join the transaction before it is prepared and
                        // executed, or each insert would commit separately.
                        dbcmd.Transaction = trans;

                        SqliteParameter parm1 = new SqliteParameter("@MENUID", System.Data.DbType.String);
                        // LINEID and QUANTITY are bound as 32-bit integers, so the quantity holds
                        // whole numbers.
                        SqliteParameter parm2 = new SqliteParameter("@LINEID", System.Data.DbType.Int32);
                        SqliteParameter parm3 = new SqliteParameter("@TYPE", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@CODE", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                        SqliteParameter parm6 = new SqliteParameter("@UOM", System.Data.DbType.String);
                        SqliteParameter parm7 = new SqliteParameter("@QUANTITY", System.Data.DbType.Int32);
                        SqliteParameter parm8 = new SqliteParameter("@NAMEOFMODE", System.Data.DbType.String);

                        // The parameters are added once. Each pass of the loop only overwrites
                        // their values, so every field of every line is rebound before each
                        // execution.
                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);
                        dbcmd.Parameters.Add(parm7);
                        dbcmd.Parameters.Add(parm8);

                        // Preparing after all eight parameters are added lets the loop reuse one
                        // compiled statement.
                        dbcmd.Prepare();
                        foreach (MenuLine menuLine in menuLineList)
                        {
                            // Each line belongs to a menu through MenuId, which matches MENUID in
                            // MENUTABLE.
                            parm1.Value = menuLine.MenuId;
                            // If two entries in the list share the table's key, the later one
                            // wins, because each execution replaces the row the earlier one wrote.
                            parm2.Value = menuLine.Id;
                            parm3.Value = menuLine.Type;
                            parm4.Value = menuLine.Code;
                            parm5.Value = menuLine.Description;
                            parm6.Value = menuLine.Uom;
                            parm7.Value = menuLine.Quantity;
                            parm8.Value = menuLine.NameOfMode;

                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // Reached only after every line has executed without error, so a batch is
                    // stored whole or not at all.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// An existing line with the same key is replaced by the imported one.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO MENULISTITEMTABLE(MENUID,LINEID,TYPE,CODE,DESCRIPTION,UOM,QUANTITY,NAMEOFMODE) 
VALUES(@MENUID,@LINEID,@TYPE,@CODE,@DESCRIPTION,@UOM,@QUANTITY,@NAMEOFMODE)
";
    }
}
