/*
 * Copies barcode mask segments from the inventory service into the local segment table in batches,
 * and records progress in the BarcodeMaskSegment data sync record after each one. Replicate
 * chooses Full or Update mode from the saved record, then repeats: ReplicateBarcodeMaskSegments
 * fetches a batch and moves the resume key and remaining count through ref parameters, SaveToSql
 * writes it, and SaveToDataSync stores count, total and key. The local table is cleared only when
 * no sync record exists. Errors are logged through the base class and rethrown as
 * InventoryException.
 */
using LSOmni.Contracts.Data.Inventory.Replication;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class BarcodeMaskSegmentReplication : BaseReplication, IBarcodeMaskSegmentReplication
    {
        #region Variables

        /// <summary>
        /// Shared by SaveToSql and DeleteAll; built once in the constructor.
        /// </summary>
        BarcodeMaskSegmentImportRepository importRepository;

        /// <summary>
        /// Service client owned by this instance and reused across all batches and retries.
        /// </summary>
        GarriZo.Inventory inv = new GarriZo.Inventory();

        #endregion

        #region Constructor

        public BarcodeMaskSegmentReplication()
        {
            importRepository = new BarcodeMaskSegmentImportRepository();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ends when recordsRemaining reaches 0, either as reported by the service or forced by an
        /// empty batch, or after 500 passes. Each pass saves its sync record before the next fetch,
        /// so an interruption loses at most the batch in flight.
        /// </summary>
        public void Replicate(string storeId, string terminalId)
        {
            var dataUpdateType = DataUpdateType.Full;
            var lastRecordKey = "";
            var recordsRemaining = 0;
            var numberOfTries = 0;
            TotalCount = 0;
            int count = 0;

            try
            {
                var lastDataSyncKey = LastDataSync(DataSyncCode.BarcodeMaskSegment);
                // Update mode needs a finished initial pass; a record from an unfinished full run
                // keeps Full mode but still supplies its LastRecordKey below.
                if (lastDataSyncKey != null && lastDataSyncKey.InitialReplicationDone) { dataUpdateType = DataUpdateType.Update; }

                if (lastDataSyncKey != null)
                {
                    lastRecordKey = lastDataSyncKey.LastRecordKey;
                }

                do
                {
                    // The wipe happens once, before the first fetch of a run that has never saved
                    // a sync record.
                    if (dataUpdateType == DataUpdateType.Full && numberOfTries == 0 && lastDataSyncKey == null)
                    {
                        DeleteAll();
                    }

                    // lastRecordKey advances here and is passed back into the service on the next
                    // pass.
                    var BarcodeMaskSegments = ReplicateBarcodeMaskSegments(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(BarcodeMaskSegments);

                    // Example: batches of 300, 300 and 150 with 450, 150 and 0 remaining give
                    // TotalCount 750 from the first pass, and count 300, 600 and 750.
                    count += BarcodeMaskSegments.Count();
                    if (TotalCount == 0) { TotalCount = BarcodeMaskSegments.Count() + recordsRemaining; } // Fetch total count only once
                    Console.WriteLine("Barcode Mask Segment " + count + "/" + TotalCount);

                    // Sets InitialReplicationDone when recordsRemaining is 0
                    SaveToDataSync(DataSyncCode.BarcodeMaskSegment, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);

                    numberOfTries++;
                }
                while (recordsRemaining > 0 && numberOfTries < 500);

                // Already stored batches stay; the error only reports that 500 passes were not
                // enough to drain the source.
                if (recordsRemaining > 0 && numberOfTries >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                var exMessage = string.Format("dataUpdateType: {0} storeId: {1} terminalId: {2} - Exception message: {3}",
                                                dataUpdateType.ToString(), storeId, terminalId, ex.Message);
                SaveToLog("BarcodeMaskSegmentReplication.Replicate", exMessage, ex);


                // An InventoryException, such as the 500-pass error above, keeps its own code; any
                // other failure is wrapped under the BarcodeMaskSegment error code.
                if (ex is InventoryException) { throw ex; }
                throw new InventoryException(InventoryErrorCode.Replication_ReplicateBarcodeMaskSegmentError, ex);
            }
        }

        /// <summary>
        /// Tries the service call up to retryCounter times. An XmlException is rethrown
        /// immediately. Other exceptions are retried, and the final attempt rethrows. The loop
        /// breaks after the first success.
        /// </summary>
        private List<BarcodeMaskSegment> ReplicateBarcodeMaskSegments(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            Boolean fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;
            string lastArrangementKey = "";    // We always download all the barcode mask segments
            int batchSize = 0;

            var response = new List<BarcodeMaskSegment>();
            
            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    var service = inv;
                    var barcodeMaskSegmentResponse = service.ReplicateBarcodeMaskSegments(storeId, terminalId, batchSize, fullReplication, lastRecordKey, lastArrangementKey);

                    recordsRemaining = barcodeMaskSegmentResponse.RecordsRemaining;
                    // When nothing remains, MaxKey becomes the key that the next Update run
                    // resumes from; otherwise LastKey marks where this run's next batch begins.
                    if (recordsRemaining == 0)
                    {
                        lastRecordKey = barcodeMaskSegmentResponse.MaxKey;
                    }
                    else
                    {
                        lastRecordKey = barcodeMaskSegmentResponse.LastKey;
                    }

                    response.AddRange(barcodeMaskSegmentResponse.BarcodeMaskSegments);
                }
                catch (XmlException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter) { throw ex; } else { continue; }
                }
                break;
            }

            // Can get recordsRemaining > 0 with zero result when deleting leading store in NAV
            if (response.Count == 0) { recordsRemaining = 0; }

            // An empty result also stops Replicate's loop, since recordsRemaining is reset to 0
            // just above.
            return response;
        }

        /// <summary>
        /// Two attempts by default (sqlRetryCounter); if both fail, the second exception propagates
        /// to Replicate.
        /// </summary>
        private void SaveToSql(List<BarcodeMaskSegment> data)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter) { throw ex; } else { continue; }
                }
                break;
            }
        }

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
        #endregion
    }
}
