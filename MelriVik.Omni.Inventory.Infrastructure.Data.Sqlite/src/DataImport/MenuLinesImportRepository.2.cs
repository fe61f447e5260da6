/*
 * Replaces the menu lines held in the local SQLite database, over the main connection string. Save
 * first deletes every row of MENULINETABLE. It then inserts each line through one prepared
 * statement with sixteen parameters, with both steps inside a single transaction. Each line
 * carries its own menu id, so the lines of all menus are replaced together rather than one menu at
 * a time. DeleteAll clears the table without inserting anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

using MelriVik.Omni.Inventory.Core.Domain.Menu;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class MenuLinesImportRepository
    {
        /// <summary>
        /// Sixteen columns are matched one to one by name with the parameters created in Save. The
        /// ITEMID column is fed from the line's ItemNo property.
        /// </summary>
        private string sqlInsert = @"
INSERT OR REPLACE INTO MENULINETABLE(MENUID,LINEID,TEXT,CODETYPE,CODE,BITMAP,STATUS,ORIGINALCODETYPE,MASKTYPE,MASKGROUPID,MASKID,VENDORID,CUSTOMERID,LOCATIONCODE,CARDVIEW,ITEMID) 
VALUES(@MENUID,@LINEID,@TEXT,@CODETYPE,@CODE,@BITMAP,@STATUS,@ORIGINALCODETYPE,@MASKTYPE,@MASKGROUPID,@MASKID,@VENDORID,@CUSTOMERID,@LOCATIONCODE,@CARDVIEW,@ITEMID)
";
       
        /// <summary>
        /// Clears all menu lines in one statement on a connection of its own, with nothing inserted
        /// afterwards.
        /// </summary>
        public void DeleteAll()
        {
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (var cmd = new SqliteCommand("delete from MENULINETABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<MenuLine> menuLineList)
        {
            // Null or empty input returns before the delete, so the existing lines stay; only
            // DeleteAll empties the table without replacement.
            if (menuLineList == null || menuLineList.Count == 0) return;

            // Existing lines are deleted inside the insert transaction below, so a failed insert
            // rolls the delete back as well.

            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    using (var del = conn.CreateCommand())
                    {
                        del.CommandText = "delete from MENULINETABLE";
                        del.Transaction = trans;
                        del.ExecuteNonQuery();
                    }

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = trans;

                        // Parameters are created and added once and then prepared, so each line
                        // only swaps values instead of rebuilding the command.
                        var menuId = new SqliteParameter("@MENUID", System.Data.DbType.String);
                        var lineId = new SqliteParameter("@LINEID", System.Data.DbType.String);
                        var text = new SqliteParameter("@TEXT", System.Data.DbType.String);
                        var codeType = new SqliteParameter("@CODETYPE", System.Data.DbType.String);
                        var code = new SqliteParameter("@CODE", System.Data.DbType.String);
                        var bitmap = new SqliteParameter("@BITMAP", System.Data.DbType.String);
                        var status = new SqliteParameter("@STATUS", System.Data.DbType.String);
                        var origcodeType = new SqliteParameter("@ORIGINALCODETYPE", System.Data.DbType.String);
                        var masktype = new SqliteParameter("@MASKTYPE", System.Data.DbType.String);
                        var maskGroupId = new SqliteParameter("@MASKGROUPID", System.Data.DbType.String);
                        var maskId = new SqliteParameter("@MASKID", System.Data.DbType.String);
                        var vendorId = new SqliteParameter("@VENDORID", System.Data.DbType.String);
                        var custId = new SqliteParameter("@CUSTOMERID", System.Data.DbType.String);
                        var loc = new SqliteParameter("@LOCATIONCODE", System.Data.DbType.String);
                        var cardView = new SqliteParameter("@CARDVIEW", System.Data.DbType.String); 
                        var itemNo = new SqliteParameter("@ITEMID", System.Data.DbType.String); 

                        cmd.Parameters.Add(menuId);
                        cmd.Parameters.Add(lineId);
                        cmd.Parameters.Add(text);
                        cmd.Parameters.Add(codeType);
                        cmd.Parameters.Add(code);
                        cmd.Parameters.Add(bitmap);
                        cmd.Parameters.Add(status);
                        cmd.Parameters.Add(origcodeType);
                        cmd.Parameters.Add(masktype);
                        cmd.Parameters.Add(maskGroupId);
                        cmd.Parameters.Add(maskId);
                        cmd.Parameters.Add(vendorId);
                        cmd.Parameters.Add(custId);
                        cmd.Parameters.Add(loc);
                        cmd.Parameters.Add(cardView);
                        cmd.Parameters.Add(itemNo);

                        cmd.Prepare();

                        // With the table already emptied, a line whose key repeats an earlier one
                        // replaces it if the table has a unique key on those columns, so the last
                        // duplicate in the list wins.
                        foreach (var iPos in menuLineList)
                        {
                            // All string columns are stored as received; the parameters need no
                            // quote escaping.
                            menuId.Value = iPos.MenuID;
                            lineId.Value = iPos.LineId;
                            text.Value = iPos.Text;
                            codeType.Value = iPos.CodeType;
                            code.Value = iPos.Code;
                            bitmap.Value = iPos.Bitmap;
                            status.Value = iPos.Status;
                            origcodeType.Value = iPos.OriginalCodeType;
                            masktype.Value = iPos.MaskType;
                            maskGroupId.Value = iPos.MaskGroupId;
                            maskId.Value = iPos.MaskId;
                            vendorId.Value = iPos.VendorId;
                            custId.Value = iPos.CustomerId;
                            loc.Value = iPos.LocationCode;
                            // CardView alone is normalised here: a null CardView is stored as an
                            // empty string, while every other property is passed through as it is.
                            cardView.Value = iPos.CardView == null ? string.Empty : iPos.CardView;
                            itemNo.Value = iPos.ItemNo;

                            // Every one of the sixteen values is reassigned before each execute,
                            // so nothing carries over from the previous line.
                            cmd.ExecuteNonQuery();
                        }
                        // Commit makes the delete and all inserts durable together, and only after
                        // the last line has been written.
                        trans.Commit();
                    }
                }

                conn.Close();
            }
        }        
        
    }
}
