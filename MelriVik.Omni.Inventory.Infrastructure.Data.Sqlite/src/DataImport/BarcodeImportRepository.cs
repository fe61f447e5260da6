/*
 * Writes replicated barcode rows into the local BARCODETABLE through the replication connection
 * string. DeleteAll empties the table with one statement. Save walks a batch inside a single
 * transaction: entries flagged Del are removed by barcode through the private Delete helper on the
 * same open connection, and the rest go through one prepared INSERT OR REPLACE whose parameters
 * are rebound for each entry. Each public call opens and closes its own connection, so no state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain;
using System.Data.SqlClient;
using System.Data;
using LSOmni.Contracts.Data.Inventory.Replication;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class BarcodeImportRepository
    {
        /// <summary>
        /// SQLite's INSERT OR REPLACE removes any stored row that clashes with an incoming one on a
        /// unique or primary key before inserting, so re-importing a barcode overwrites it instead
        /// of failing.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO BARCODETABLE(ITEMBARCODE,ITEMID,VARIANTCODE,UNITOFMEASURECODE,DESCRIPTION) 
VALUES(@ITEMBARCODE,@ITEMID,@VARIANTCODE,@UNITOFMEASURECODE,@DESCRIPTION)
";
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
            // A null or empty batch returns before any connection is opened, so nothing is written
            // and no transaction starts.
            if (barcodes == null || barcodes.Count == 0)
            {
                return;
            }

            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (SqliteTransaction tr = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sqlInsert;
                        cmd.Transaction = tr;

                        SqliteParameter ITEMBARCODE = new SqliteParameter("@ITEMBARCODE", DbType.String);
                        SqliteParameter ITEMID = new SqliteParameter("@ITEMID", DbType.String);
                        SqliteParameter VARIANTCODE = new SqliteParameter("@VARIANTCODE", DbType.String);
                        SqliteParameter UNITOFMEASURECODE = new SqliteParameter("@UNITOFMEASURECODE", DbType.String);
                        SqliteParameter DESCRIPTION = new SqliteParameter("@DESCRIPTION", DbType.String);

                        cmd.Parameters.Add(ITEMBARCODE);
                        cmd.Parameters.Add(ITEMID);
                        cmd.Parameters.Add(VARIANTCODE);
                        cmd.Parameters.Add(UNITOFMEASURECODE);
                        cmd.Parameters.Add(DESCRIPTION);

                        // The command is prepared once with all five parameters attached; the loop
                        // below only changes their values, so the statement text is reused for
                        // every barcode.
                        cmd.Prepare();

                        foreach (Barcode Barcode in barcodes)
                        {
                            // A deletion entry is never inserted; for example, a batch of three
                            // with the middle one flagged Del gives two upserts and one delete.
                            if (Barcode.Del)
                            {
                                Delete(Barcode.Id, conn);
                                continue;
                            }

                            ITEMBARCODE.Value = Barcode.Id;
                            ITEMID.Value = Barcode.It;
                            VARIANTCODE.Value = Barcode.Var;
                            UNITOFMEASURECODE.Value = Barcode.Uom;
                            DESCRIPTION.Value = Barcode.Des;
                            cmd.ExecuteNonQuery();
                        }
                        // Commit is reached only if every entry succeeded; an exception earlier
                        // leaves the using block, and disposing an uncommitted transaction rolls
                        // back the upserts.
                        tr.Commit();
                        cmd.Dispose();
                    }
                    tr.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes by ITEMBARCODE on the caller's already open connection, which it neither opens
        /// nor closes.
        /// </summary>
        private void Delete(string Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from BARCODETABLE where ITEMBARCODE = @ITEMBARCODE";
                cmd.Parameters.Add("@ITEMBARCODE", DbType.String).Value = Id;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
