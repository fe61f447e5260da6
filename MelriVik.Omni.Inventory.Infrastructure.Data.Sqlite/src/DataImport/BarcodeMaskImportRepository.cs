/*
 * Copies replicated barcode masks into BARCODEMASKTABLE in the replication database. DeleteAll
 * empties the table with one statement. Save applies a batch: it opens a connection and a
 * transaction, then prepares a single upsert command whose seven parameters are rebound for each
 * mask. Masks flagged for deletion go instead to the private Delete helper, which runs on that
 * same open connection. Each public method opens and closes its own connection and keeps no state
 * between calls.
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
    /// <summary>
    /// Imports replicated barcode masks into BARCODEMASKTABLE, keyed by integer ID.
    /// </summary>
    public class BarcodeMaskImportRepository
    {
        /// <summary>
        /// A mask that arrives again with the same ID replaces its earlier row rather than adding
        /// another.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO BARCODEMASKTABLE(ID, MASK, DESCRIPTION, TYPE, PREFIX, SYMBOLOGY, NUMBER_SERIES) 
VALUES(@ID, @MASK, @DESCRIPTION, @TYPE, @PREFIX, @SYMBOLOGY, @NUMBER_SERIES)
";
        /// <summary>
        /// Removes every mask row with no filter and outside any transaction. The statement names
        /// only BARCODEMASKTABLE, so segment rows in BARCODEMASKSEGMENTTABLE are not deleted by it.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (SqliteCommand cmd = new SqliteCommand("delete from BARCODEMASKTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Applies the batch in list order, so order decides the outcome when one ID appears twice.
        /// For example, mask 5 upserted and later flagged Del in the same list ends up deleted,
        /// while the reverse order leaves it present.
        /// </summary>
        public void Save(List<BarcodeMask> barcodeMasks)
        {
            // A null or empty batch is a no-op.
            if (barcodeMasks == null || barcodeMasks.Count == 0)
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

                        // The parameters are built once and held in locals so the loop can
                        // overwrite their Value for each mask instead of adding new parameters per
                        // row.
                        SqliteParameter ID = new SqliteParameter("@ID", DbType.Int32);
                        SqliteParameter MASK = new SqliteParameter("@MASK", DbType.String);
                        SqliteParameter DESCRIPTION = new SqliteParameter("@DESCRIPTION", DbType.String);
                        SqliteParameter TYPE = new SqliteParameter("@TYPE", DbType.Int32);
                        SqliteParameter PREFIX = new SqliteParameter("@PREFIX", DbType.String);
                        SqliteParameter SYMBOLOGY = new SqliteParameter("@SYMBOLOGY", DbType.Int32);
                        SqliteParameter NUMBER_SERIES = new SqliteParameter("@NUMBER_SERIES", DbType.String);

                        cmd.Parameters.Add(ID);
                        cmd.Parameters.Add(MASK);
                        cmd.Parameters.Add(DESCRIPTION);
                        cmd.Parameters.Add(TYPE);
                        cmd.Parameters.Add(PREFIX);
                        cmd.Parameters.Add(SYMBOLOGY);
                        cmd.Parameters.Add(NUMBER_SERIES);

                        // Prepare is called once, after all seven parameters are attached, and the
                        // loop then executes that same statement for every mask.
                        cmd.Prepare();

                        foreach (BarcodeMask BarcodeMask in barcodeMasks)
                        {
                            // Masks flagged Del are deleted by ID on the open connection, inside
                            // the batch, and skipped for insert.
                            if (BarcodeMask.Del)
                            {
                                Delete(BarcodeMask.Id, conn);
                                continue;
                            }

                            // Every field is reassigned on each pass, so no value from the
                            // previous mask carries into this row.
                            ID.Value = BarcodeMask.Id;
                            MASK.Value = BarcodeMask.Mask;
                            DESCRIPTION.Value = BarcodeMask.Description;
                            TYPE.Value = BarcodeMask.MaskType;
                            PREFIX.Value = BarcodeMask.Prefix;
                            SYMBOLOGY.Value = BarcodeMask.Symbology;
                            NUMBER_SERIES.Value = BarcodeMask.NumberSeries;
                            // Because of INSERT OR REPLACE, a second mask with ID 5 in the same
                            // batch overwrites the row written for the first one.
                            cmd.ExecuteNonQuery();
                        }
                        // Inserts and deletes become visible together here; a failing row leaves
                        // the whole batch unapplied.
                        tr.Commit();
                        cmd.Dispose();
                    }
                    tr.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Issues its own parameterized delete through the connection passed in rather than opening
        /// a new one. An ID with no matching row deletes nothing and raises no error.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from BARCODEMASKTABLE where ID = @ID";
                cmd.Parameters.Add("@ID", DbType.Int32).Value = Id;
                cmd.ExecuteNonQuery();
            }
        }
    }
}
