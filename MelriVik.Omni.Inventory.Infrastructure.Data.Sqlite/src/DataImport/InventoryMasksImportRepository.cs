/*
 * Holds the inventory mask record as received, with every field typed as a string, and the
 * repository that replaces MASKTABLE with a list of these records. Save clears the table and
 * reinserts all masks in one transaction, converting three of the text fields to numbers before
 * binding. A conversion error aborts the batch, so the previous masks are kept. DeleteAll clears
 * the table on its own connection.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    /// <summary>
    /// Every property is text; Save converts UseArea, QuickDefaultQuantity and SearchForItemBy to
    /// numbers, and it does not write Location or ReasonCode to MASKTABLE.
    /// </summary>
    public class InventoryMaskDTO
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string StoreId { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
        public string Unit { get; set; }
        public string VendorId { get; set; }
        public string MaskGroupID { get; set; }
        public string UseArea { get; set; }
        public string TypeOfEntering { get; set; }
        public string QuantityMethod { get; set; }
        public string QuickDefaultQuantity { get; set; }
        public string ReasonCode { get; set; }
        public string SearchForItemBy { get; set; }
        public string ProductGroupFilter { get; set; }

        /// <summary>
        /// A mask built without setting ProductGroupFilter therefore binds an empty string to
        /// PRODUCTGROUPFILTER.
        /// </summary>
        public InventoryMaskDTO()
        {
            ProductGroupFilter = string.Empty;
        }
    }

    public class InventoryMasksImportRepository 
    {
        /// <summary>
        /// Removes every mask row, outside any transaction.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from MASKTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<InventoryMaskDTO> maskList)
        {
            // A null or empty list returns before the clear, so it cannot leave MASKTABLE empty.
            if (maskList == null || maskList.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();

                // The clear runs in the same transaction as the inserts. If any mask fails to
                // insert, the existing masks are kept.
                 using (SqliteTransaction trans = conn.BeginTransaction())
                 {
                     // The command is created with only the connection, so the next line enlists
                     // it in the transaction; that ties the clear to the inserts.
                     using (SqliteCommand delCmd = new SqliteCommand("delete from MASKTABLE", conn))
                     {
                         delCmd.Transaction = trans;
                         delCmd.ExecuteNonQuery();
                     }

                     using (SqliteCommand dbcmd = conn.CreateCommand())
                     {
                         dbcmd.CommandText = sqlInsert;
                         dbcmd.Transaction = trans;

                         // There is no parm4; the thirteen parameters match the thirteen columns
                         // in sqlInsert, and Location has no column.
                         SqliteParameter parm1 = new SqliteParameter("@MASKID", System.Data.DbType.String);
                         SqliteParameter parm2 = new SqliteParameter("@DESCRIPTION", System.Data.DbType.String);
                         SqliteParameter parm3 = new SqliteParameter("@STOREID", System.Data.DbType.String);
                         SqliteParameter parm5 = new SqliteParameter("@TYPE", System.Data.DbType.String);
                         SqliteParameter parm6 = new SqliteParameter("@UNIT", System.Data.DbType.String);
                         SqliteParameter parm7 = new SqliteParameter("@VENDORID", System.Data.DbType.String);
                         SqliteParameter parm8 = new SqliteParameter("@GROUPID", System.Data.DbType.String);
                         // USEAREA is stored as an integer flag, 1 or 0, produced by the ToBool
                         // conversion in the loop.
                         SqliteParameter parm9 = new SqliteParameter("@USEAREA", System.Data.DbType.Int32);
                         SqliteParameter parm10 = new SqliteParameter("@ENTRYTYPE", System.Data.DbType.String);
                         SqliteParameter parm11 = new SqliteParameter("@QUANTITYMETHOD", System.Data.DbType.String);
                         SqliteParameter parm12 = new SqliteParameter("@QUICKSCANQUANTITY", System.Data.DbType.Decimal);
                         SqliteParameter parm13 = new SqliteParameter("@SEARCHFORITEMBY", System.Data.DbType.Int32);
                         SqliteParameter parm14 = new SqliteParameter("@PRODUCTGROUPFILTER", System.Data.DbType.String);
                         
                         dbcmd.Parameters.Add(parm1);
                         dbcmd.Parameters.Add(parm2);
                         dbcmd.Parameters.Add(parm3);
                         dbcmd.Parameters.Add(parm5);
                         dbcmd.Parameters.Add(parm6);
                         dbcmd.Parameters.Add(parm7);
                         dbcmd.Parameters.Add(parm8);
                         dbcmd.Parameters.Add(parm9);
                         dbcmd.Parameters.Add(parm10);
                         dbcmd.Parameters.Add(parm11);
                         dbcmd.Parameters.Add(parm12);
                         dbcmd.Parameters.Add(parm13);
                         dbcmd.Parameters.Add(parm14);
                         
                         dbcmd.Prepare();
                         foreach (InventoryMaskDTO mask in maskList)
                         {
                             parm1.Value = mask.Id;
                             parm2.Value = mask.Description;
                             parm3.Value = mask.StoreId;
                             parm5.Value = mask.Type;
                             parm6.Value = mask.Unit;
                             parm7.Value = mask.VendorId;
                             parm8.Value = mask.MaskGroupID;
                             // UseArea text goes through SqlMobileHelper.ToBool and then
                             // Convert.ToInt32, which turns true into 1 and false into 0.
                             parm9.Value = Convert.ToInt32(SqlMobileHelper.ToBool(mask.UseArea));
                             parm10.Value = mask.TypeOfEntering;
                             parm11.Value = mask.QuantityMethod;
                             // Convert.ToDecimal on a string uses the current culture: null
                             // becomes 0, "2.5" becomes 2.5 where '.' is the decimal separator,
                             // and non-numeric text throws FormatException, which abandons the
                             // batch before commit.
                             parm12.Value = Convert.ToDecimal(mask.QuickDefaultQuantity);
                             // Same rules as above: a null SearchForItemBy binds 0, "3" binds 3,
                             // and text that is not an integer throws and rolls back the whole
                             // import.
                             parm13.Value = Convert.ToInt32(mask.SearchForItemBy);
                             parm14.Value = mask.ProductGroupFilter;

                             dbcmd.ExecuteNonQuery();
                         }
                     }
                     // Commit replaces the old masks with the new set in one step.
                     trans.Commit();
                 }
                conn.Close();
            }
        }

        /// <summary>
        /// The VALUES list uses the same parameter names that Save adds to the command.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO MASKTABLE(MASKID,DESCRIPTION,STOREID,TYPE,UNIT,VENDORID,GROUPID,USEAREA,ENTRYTYPE,QUANTITYMETHOD,QUICKSCANQUANTITY,SEARCHFORITEMBY,PRODUCTGROUPFILTER) 
VALUES(@MASKID,@DESCRIPTION,@STOREID,@TYPE,@UNIT,@VENDORID,@GROUPID,@USEAREA,@ENTRYTYPE,@QUANTITYMETHOD,@QUICKSCANQUANTITY,@SEARCHFORITEMBY, @PRODUCTGROUPFILTER)
";
    }
}
