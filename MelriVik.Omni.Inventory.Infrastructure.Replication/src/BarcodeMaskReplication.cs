/*
 * Pulls barcode masks from the inventory service in batches and stores them in the local barcode
 * mask table, saving progress to the BarcodeMask data sync record after every batch. Replicate
 * runs the loop: ReplicateBarCodeMasks fetches one batch with retries and hands back the resume
 * key and remaining count through ref parameters, SaveToSql stores the batch, and SaveToDataSync
 * saves the count, total and key. A sync record whose initial pass finished switches the run to
 * Update mode. With no record at all, the local table is emptied before the first batch.
 */
using LSOmni.Contracts.Data.Inventory.Replication;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    /// <summary>
    /// Copies barcode masks from the back-office service into the local SQLite table in batches,
    /// resuming from the key kept in the BarcodeMask data sync record.
    /// </summary>
    class BarcodeMaskReplication : BaseReplication, IBarcodeMaskReplication
    {
        #region Variables

        /// <summary>
        /// Created in the constructor and shared by SaveToSql and DeleteAll, so saves and the wipe
        /// hit the same table.
        /// </summary>
        BarcodeMaskImportRepository importRepository;

        /// <summary>
        /// One service client per replicator instance, reused for every batch and retry of a run.
        /// </summary>
        GarriZo.Inventory inv = new GarriZo.Inventory();

        #endregion

        #region Constructor

        public BarcodeMaskReplication()
        {
            importRepository = new BarcodeMaskImportRepository();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loops until the service reports nothing left, a batch comes back empty, or 500 passes
        /// have run. Example: a first batch of 200 with 800 remaining sets TotalCount to 1000, and
        /// four more batches of 200 bring count to 1000, with the last save marking
        /// InitialReplicationDone.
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
                var lastDataSyncKey = LastDataSync(DataSyncCode.BarcodeMask);
                // A record left behind by an interrupted full run has InitialReplicationDone
                // false, so the run stays Full and resumes from that record's saved key.
                if (lastDataSyncKey != null && lastDataSyncKey.InitialReplicationDone) { dataUpdateType = DataUpdateType.Update; }

                if (lastDataSyncKey != null)
                {
                    lastRecordKey = lastDataSyncKey.LastRecordKey;
                }

                do
                {
                    // Rows are wiped only on the first pass of a brand-new full run; a resumed
                    // full run keeps the batches stored earlier.
                    if (dataUpdateType == DataUpdateType.Full && numberOfTries == 0 && lastDataSyncKey == null)
                    {
                        DeleteAll();
                    }

                    // The ref arguments are overwritten here and feed both the next pass and the
                    // sync record saved below.
                    var BarcodeMasks = ReplicateBarCodeMasks(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(BarcodeMasks);

                    // count accumulates across passes, so the sync record shows overall progress
                    // rather than the size of this batch.
                    count += BarcodeMasks.Count();
                    if(TotalCount == 0) { TotalCount = BarcodeMasks.Count() + recordsRemaining; } // Fetch total count only once
                    Console.WriteLine("Barcode Mask " + count + "/" + TotalCount);

                    // Sets InitialReplicationDone when recordsRemaining is 0
                    SaveToDataSync(DataSyncCode.BarcodeMask, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);

                    numberOfTries++;
                }
                while (recordsRemaining > 0 && numberOfTries < 500);

                // Batches already stored keep their sync records; this only reports that 500
                // passes did not drain the remaining rows.
                if (recordsRemaining > 0 && numberOfTries >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                // dataUpdateType holds the mode in effect at the failure, which is still Full if
                // the sync lookup itself threw.
                var exMessage = string.Format("dataUpdateType: {0} storeId: {1} terminalId: {2} - Exception message: {3}",
                                                dataUpdateType.ToString(), storeId, terminalId, ex.Message);
                SaveToLog("BarcodeMaskReplication.Replicate", exMessage, ex);


                // Inventory exceptions keep their own error code, such as Replication_BatchSizeToSmallError; any other
                // failure is wrapped under the BarcodeMask code.
                if (ex is InventoryException) { throw ex; }
                throw new InventoryException(InventoryErrorCode.Replication_ReplicateBarcodeMaskError, ex);
            }
        }

        /// <summary>
        /// Makes up to retryCounter attempts (3 from the base constructor). An XmlException is
        /// rethrown at once without another attempt. Other exceptions are retried, and the last
        /// attempt rethrows. The first successful call breaks out of the loop.
        /// </summary>
        private List<BarcodeMask> ReplicateBarCodeMasks(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            Boolean fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;
            string lastMaskKey = "";    // We always download all the barcode masks
            int batchSize = 0;

            var response = new List<BarcodeMask>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    var service = inv;
                    var barcodeResponse = service.ReplicateBarcodeMasks(storeId, terminalId, batchSize, fullReplication, lastRecordKey, lastMaskKey);

                    recordsRemaining = barcodeResponse.RecordsRemaining;
                    // Once nothing remains, MaxKey is saved as the resume key for the next Update
                    // run. Otherwise LastKey is where the next batch of this run starts.
                    if (recordsRemaining == 0)
                    {
                        lastRecordKey = barcodeResponse.MaxKey;
                    }
                    else
                    {
                        lastRecordKey = barcodeResponse.LastKey;
                    }

                    response.AddRange(barcodeResponse.BarcodeMasks);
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

            // An empty list also ends the caller's loop, because recordsRemaining has just been
            // forced to 0.
            return response;
        }

        /// <summary>
        /// Makes up to sqlRetryCounter attempts (2). A second failure is rethrown and reaches
        /// Replicate's catch, which logs it and wraps it.
        /// </summary>
        private void SaveToSql(List<BarcodeMask> data)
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
