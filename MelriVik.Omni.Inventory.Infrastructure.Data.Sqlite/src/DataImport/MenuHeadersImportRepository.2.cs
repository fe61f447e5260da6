/*
 * Replaces the menu headers held in the local SQLite database, over the main connection string.
 * Save deletes every existing header and then inserts each header's menu id, title and bitmap, all
 * in one transaction. After commit, the table holds only the headers of the list passed in.
 * DeleteAll just clears the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

using MelriVik.Omni.Inventory.Core.Domain.Menu;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class MenuHeadersImportRepository
    {
        private string sqlInsert = @"
INSERT OR REPLACE INTO MENUHEADERTABLE(MENUID,TITLE,BITMAP) 
VALUES(@MENUID,@TITLE,@BITMAP)
";
       
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var cmd = new SqliteCommand("delete from MENUHEADERTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<MenuHeader> menuHeaderList)
        {
            // Null or empty input returns before the delete, so it keeps the current headers
            // instead of clearing them; call DeleteAll to empty the table.
            if (menuHeaderList == null || menuHeaderList.Count == 0) return;

            // This clear runs inside the insert transaction, so a failure during the inserts keeps
            // the current headers.
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    // The transaction is passed through the constructor, so the delete commits or
                    // rolls back together with the inserts.
                    using (var del = new SqliteCommand("delete from MENUHEADERTABLE", conn, trans))
                    {
                        del.ExecuteNonQuery();
                    }

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;                        
                        cmd.Transaction = trans;
                        
                        // Three parameters are added and prepared once and then reused for every
                        // header.
                        var id = new SqliteParameter("@MENUID", System.Data.DbType.String);
                        var title = new SqliteParameter("@TITLE", System.Data.DbType.String);
                        var bitmap = new SqliteParameter("@BITMAP", System.Data.DbType.String);                                               
                       
                        cmd.Parameters.Add(id);
                        cmd.Parameters.Add(title);
                        cmd.Parameters.Add(bitmap);                 
                        
                        cmd.Prepare();

                        // With the table already cleared, OR REPLACE matters only for duplicates
                        // within the list. If the table has a unique key on the id, the later
                        // header with that key overwrites the earlier one.
                        foreach (var iPos in menuHeaderList)
                        {         
                            id.Value = iPos.Id;
                            title.Value = iPos.Title;
                            bitmap.Value = iPos.Bitmap;
                                              
                            cmd.ExecuteNonQuery();
                        }        
                        trans.Commit();
                    }
                }

                conn.Close();
            }
        }        
        
    }
}
