/*
 * Loads every barcode mask, together with its segments, from the SQLite database over one
 * connection. The mask query is read row by row. For each mask, a second command with a MaskId
 * parameter is run again to read that mask's segments while the mask reader is still open. Any
 * failure is rethrown as an InventoryException carrying the barcode mask error code.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Items;
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items
{
    using Domain.Barcode;

    public class BarcodeMaskRepository : IBarcodeMaskRepository
    {
        #region Queries 

        /// <summary>
        /// Selects all columns. BarcodeMaskFactory reads fields by name, so column order does not
        /// matter.
        /// </summary>
        static readonly string getBarcodeMasks = "Select * From BarcodeMaskTable";
        static readonly string getBarcodeMaskSegmentsByMaskId = @"Select * From BarcodeMaskSegmentTable where Mask_Id = @MaskId";

        #endregion

        #region IBarcodeMaskRepository implementation

        public List<BarcodeMask> GetAll()
        {

            List<BarcodeMask> masks = new List<BarcodeMask>();
            BarcodeMaskFactory maskFactory = new BarcodeMaskFactory();

            try
            {
                using (var sqliteConnection = new Mono.Data.Sqlite.SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    sqliteConnection.Open();
                    using (var sqliteCommand = new Mono.Data.Sqlite.SqliteCommand(getBarcodeMasks, sqliteConnection))
                    {
                        using (var sqliteCommandSegments = new Mono.Data.Sqlite.SqliteCommand(getBarcodeMaskSegmentsByMaskId, sqliteConnection))
                        {
                            // The parameter is added once with no value, and its Value is reset
                            // for each mask, so one command object serves every mask.
                            sqliteCommandSegments.Parameters.Add("MaskId", System.Data.DbType.Int32);
                            var reader = sqliteCommand.ExecuteReader();

                            while (reader.Read())
                            {
                                var mask = maskFactory.BuildMaskEntity(reader);
                                masks.Add(mask);

                                // mask.Id is 0 when the ID column could not be read as an int. In
                                // that case the segment query looks for Mask_Id 0.
                                sqliteCommandSegments.Parameters[0].Value = mask.Id;
                                var readerSegments = sqliteCommandSegments.ExecuteReader();

                                while (readerSegments.Read())
                                {
                                    mask.Segments.Add(maskFactory.BuildMaskSegmentEntity(readerSegments));
                                }
                                // Segment readers are closed one mask at a time, so at most one is
                                // open beside the mask reader.
                                readerSegments.Close();
                            }
                            reader.Close();
                        }
                    }
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // The caught exception becomes the inner exception. A failure therefore never
                // returns a partly filled list.
                throw new InventoryException(InventoryErrorCode.SqLite_BarcodeMaskGetAllError, ex);
            }

            return masks;
        }

        #endregion
    }
}
