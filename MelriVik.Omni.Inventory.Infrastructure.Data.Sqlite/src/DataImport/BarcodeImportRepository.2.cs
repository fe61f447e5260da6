/*
 * Clears or bulk-upserts barcode rows in BARCODETABLE, using the replication connection string.
 * DeleteAll empties the table in one statement. Save writes a whole list inside a single
 * transaction through one prepared insert whose six parameters are reused for every barcode, so
 * the rows of one call are committed together. Save only adds or overwrites rows and never clears
 * the table first, so rows absent from the list stay until DeleteAll runs.
 */
using System.Collections.Generic;
using DordaVia.Contracts.Data.Inventory.Replication;
using Mono.Data.Sqlite;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class BarcodeImportRepository 
    {
        /// <summary>
        /// Opens its own connection and removes every barcode row with no filter or transaction;
        /// DataImportRepository.DeleteMasterData calls it together with the other master-data
        /// clears.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand("delete from BARCODETABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        public void Save(List<Barcode> barcodes)
        {
            // A null or empty list returns before any connection is opened, so it leaves the table
            // untouched.
            if (barcodes == null || barcodes.Count == 0)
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

                        // The parameters are created once and only their Value changes per row,
                        // which keeps the prepared statement valid across the loop.
                        SqliteParameter parm1 = new SqliteParameter("@BARCODE", System.Data.DbType.String);
                        SqliteParameter parm2 = new SqliteParameter("@TYPE", System.Data.DbType.String);
                        SqliteParameter parm3 = new SqliteParameter("@ITEMID", System.Data.DbType.String);
                        SqliteParameter parm4 = new SqliteParameter("@VARIANTID", System.Data.DbType.String);
                        SqliteParameter parm5 = new SqliteParameter("@UNITCODE", System.Data.DbType.String);
                        SqliteParameter parm6 = new SqliteParameter("@QUANTITY", System.Data.DbType.Double);

                        dbcmd.Parameters.Add(parm1);
                        dbcmd.Parameters.Add(parm2);
                        dbcmd.Parameters.Add(parm3);
                        dbcmd.Parameters.Add(parm4);
                        dbcmd.Parameters.Add(parm5);
                        dbcmd.Parameters.Add(parm6);

                        // Prepare compiles the statement once; each loop pass just rebinds the six
                        // values and executes.
                        dbcmd.Prepare();
                        foreach (Barcode barcode in barcodes)
                        {
                            // The BARCODE column takes the barcode's Description property; the
                            // other five columns map one to one onto the properties below.
                            parm1.Value = barcode.Description;
                            parm2.Value = barcode.BarcodeType;
                            parm3.Value = barcode.ItemId;
                            parm4.Value = barcode.VariantId;
                            parm5.Value = barcode.UnitOfMeasure;
                            parm6.Value = barcode.Quantity;

                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    // Commit runs only after every insert succeeded; an exception from any row
                    // leaves the using block uncommitted, so none of this call's barcodes are
                    // kept.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE makes a row that clashes with an existing unique key overwrite it
        /// instead of failing the batch.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO BARCODETABLE(BARCODE,TYPE,ITEMID,VARIANTID,UNITCODE,QUANTITY) 
VALUES(@BARCODE,@TYPE,@ITEMID,@VARIANTID,@UNITCODE,@QUANTITY)
";
    }
}
