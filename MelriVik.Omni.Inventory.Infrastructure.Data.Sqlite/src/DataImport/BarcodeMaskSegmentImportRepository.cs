/*
 * Copies replicated barcode mask segments into BARCODEMASKSEGMENTTABLE in the replication
 * database, in the same way the mask import handles masks. DeleteAll clears every segment. Save
 * opens a connection and a transaction, prepares one seven-parameter upsert, and walks the list,
 * rebinding the parameters for each segment or sending segments flagged Del to the private Delete
 * helper on the same connection. MASK_ID is written exactly as given, and no code here checks that
 * the referenced mask exists.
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
    /// Imports replicated mask segments into BARCODEMASKSEGMENTTABLE; each row references its mask
    /// through MASK_ID.
    /// </summary>
    public class BarcodeMaskSegmentImportRepository
    {
        /// <summary>
        /// Reimporting a segment with an existing ID replaces that row.
        /// </summary>
        string sqlInsert = @"
INSERT OR REPLACE INTO BARCODEMASKSEGMENTTABLE(ID, MASK_ID, NUMBER, LENGTH, TYPE, DECIMALS, CHAR) 
VALUES(@ID, @MASK_ID, @NUMBER, @LENGTH, @TYPE, @DECIMALS, @CHAR)
";
        /// <summary>
        /// Deletes every segment row with no filter and no transaction; the mask table is left as
        /// it is.
        /// </summary>
        public void DeleteAll()
        {
            using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionStringForReplication))
            {
                conn.Open();

                using (SqliteCommand cmd = new SqliteCommand("delete from BARCODEMASKSEGMENTTABLE", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// List order decides the result when one ID appears more than once. For example, segment
        /// 12 upserted and then flagged Del in the same list ends up absent.
        /// </summary>
        public void Save(List<BarcodeMaskSegment> barcodeMaskSegments)
        {
            // A null or empty batch returns without touching the database.
            if (barcodeMaskSegments == null || barcodeMaskSegments.Count == 0)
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

                        // All seven parameters are created once and only their values change per
                        // segment, so the prepared statement can be reused unchanged.
                        SqliteParameter ID = new SqliteParameter("@ID", DbType.Int32);
                        SqliteParameter MASK_ID = new SqliteParameter("@MASK_ID", DbType.Int32);
                        SqliteParameter NUMBER = new SqliteParameter("@NUMBER", DbType.Int32);
                        SqliteParameter LENGTH = new SqliteParameter("@LENGTH", DbType.Int32);
                        SqliteParameter TYPE = new SqliteParameter("@TYPE", DbType.Int32);
                        SqliteParameter DECIMALS = new SqliteParameter("@DECIMALS", DbType.Int32);
                        SqliteParameter CHAR = new SqliteParameter("@CHAR", DbType.String);

                        cmd.Parameters.Add(ID);
                        cmd.Parameters.Add(MASK_ID);
                        cmd.Parameters.Add(NUMBER);
                        cmd.Parameters.Add(LENGTH);
                        cmd.Parameters.Add(TYPE);
                        cmd.Parameters.Add(DECIMALS);
                        cmd.Parameters.Add(CHAR);

                        // Prepare is called once, after the parameter set is complete, and the
                        // loop executes that same statement for every segment.
                        cmd.Prepare();

                        foreach (BarcodeMaskSegment barcodeMaskSegment in barcodeMaskSegments)
                        {
                            // Flagged segments are deleted by their own ID, not by mask, and are
                            // not reinserted.
                            if (barcodeMaskSegment.Del)
                            {
                                Delete(barcodeMaskSegment.Id, conn);
                                continue;
                            }

                            // Each field is reassigned for every segment so nothing from the
                            // previous row carries over. NUMBER, LENGTH and DECIMALS are bound as
                            // integers and CHAR as text.
                            ID.Value = barcodeMaskSegment.Id;
                            MASK_ID.Value = barcodeMaskSegment.MaskId;
                            NUMBER.Value = barcodeMaskSegment.Number;
                            LENGTH.Value = barcodeMaskSegment.Length;
                            TYPE.Value = barcodeMaskSegment.SegmentType;
                            DECIMALS.Value = barcodeMaskSegment.Decimals;
                            CHAR.Value = barcodeMaskSegment.Char;
                            // An existing row with this ID is replaced, so segment 12 arriving
                            // again with LENGTH 8 instead of 6 leaves a single row holding 8.
                            cmd.ExecuteNonQuery();
                        }
                        // Commit applies the batch's deletes and inserts as one unit.
                        tr.Commit();
                        cmd.Dispose();
                    }
                    tr.Dispose();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Runs the delete on the caller's open connection; an ID that matches no row is simply a
        /// zero-row delete.
        /// </summary>
        private void Delete(int Id, SqliteConnection conn)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "delete from BARCODEMASKSEGMENTTABLE where ID = @ID";
                cmd.Parameters.Add("@ID", DbType.Int32).Value = Id;
                cmd.ExecuteNonQuery();
            }
        }
}
}
