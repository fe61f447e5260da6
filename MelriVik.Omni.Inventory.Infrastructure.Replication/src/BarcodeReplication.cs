/*
 * Brings barcodes from the inventory service into the local barcode table one batch at a time and
 * saves progress to the Barcode data sync record after each batch. Replicate reads the saved
 * record to choose Full or Update mode and the starting key, then loops over ReplicateBarCodes,
 * SaveToSql and SaveToDataSync. Resume key and remaining count travel between these calls through
 * ref parameters. A brand-new full run empties the table first. A resumed one keeps earlier rows.
 */
using LSOmni.Contracts.Data.Inventory.Replication;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    /// <summary>
    /// Copies barcodes into the local SQLite table in batches, resuming from the key kept in the
    /// Barcode data sync record.
    /// </summary>
    class BarcodeReplication : BaseReplication, IBarcodeReplication
    {
        #region Variables

        /// <summary>
        /// Single repository used for both the batch saves and the initial wipe.
        /// </summary>
        BarcodeImportRepository importRepository;

        /// <summary>
        /// Service client created with the instance and reused by every call in the run.
        /// </summary>
        GarriZo.Inventory inv = new GarriZo.Inventory();

        #endregion

        #region Constructor

        public BarcodeReplication()
        {
            importRepository = new BarcodeImportRepository();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes continue while the service reports remaining rows, up to 500. Each pass persists
        /// count, TotalCount and key, so a later call resumes where this one stopped.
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
                var lastDataSyncKey = LastDataSync(DataSyncCode.Barcode);
                // Only a finished initial pass selects Update; an unfinished record keeps Full
                // mode and resumes from its saved key.
                if (lastDataSyncKey != null && lastDataSyncKey.InitialReplicationDone) { dataUpdateType = DataUpdateType.Update; }

                if (lastDataSyncKey != null)
                {
                    lastRecordKey = lastDataSyncKey.LastRecordKey;
                }

                do
                {
                    // Clears local barcodes only on the first pass of a run with no sync record,
                    // so resumed full runs do not lose stored batches.
                    if (dataUpdateType == DataUpdateType.Full && numberOfTries == 0 && lastDataSyncKey == null)
                    {
                        DeleteAll();
                    }

                    // Both ref arguments are rewritten from the service response and reused on the
                    // next pass.
                    var barcodes = ReplicateBarCodes(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(barcodes);

                    count += barcodes.Count();
                    // Example: a first batch of 500 with 1500 remaining fixes TotalCount at 2000;
                    // later passes only grow count.
                    if (TotalCount == 0) { TotalCount = barcodes.Count() + recordsRemaining; } // Fetch total count only once
                    Console.WriteLine("Barcode " + count + "/" + TotalCount);

                    // Sets InitialReplicationDone when recordsRemaining is 0
                    SaveToDataSync(DataSyncCode.Barcode, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);

                    numberOfTries++;
                }
                while (recordsRemaining > 0 && numberOfTries < 500);

                // Stored batches and their sync records remain; the error marks a run that needed
                // more than 500 passes.
                if (recordsRemaining > 0 && numberOfTries >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                // The exception's own message reaches the log through the ex argument of SaveToLog
                // rather than through this text.
                var exMessage = string.Format("dataUpdateType: {0} storeId: {1} terminalId: {2}", dataUpdateType.ToString(), storeId, terminalId);
                SaveToLog("BarcodeReplication.Replicate", exMessage, ex);


                // InventoryException passes through with its code; anything else is wrapped under
                // the Barcode error code.
                if (ex is InventoryException) { throw ex; }
                throw new InventoryException(InventoryErrorCode.Replication_ReplicateBarcodeError, ex);
            }
        }

        /// <summary>
        /// Up to retryCounter attempts at the service call. An XmlException is rethrown without
        /// another attempt, other exceptions are retried until the last attempt rethrows, and a
        /// success breaks the loop.
        /// </summary>
        private List<Barcode> ReplicateBarCodes(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            Boolean fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;

            string lastItemNo = ""; // We always download all items
            int batchSize = 0;

            var response = new List<Barcode>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    var service = inv;
                    var barcodeResponse = service.ReplicateBarcodes(storeId, terminalId, batchSize, fullReplication, lastRecordKey, lastItemNo);

                    recordsRemaining = barcodeResponse.RecordsRemaining;
                    // MaxKey is kept once nothing remains, for the next Update run; LastKey is
                    // kept while rows remain, for the next batch.
                    if (recordsRemaining == 0)
                    {
                        lastRecordKey = barcodeResponse.MaxKey;
                    }
                    else
                    {
                        lastRecordKey = barcodeResponse.LastKey;
                    }

                    response.AddRange(barcodeResponse.Barcodes);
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

            // An empty list forces recordsRemaining to 0, which ends the caller's loop.
            return response;
        }

        /// <summary>
        /// Up to sqlRetryCounter attempts; the final failure propagates to Replicate.
        /// </summary>
        private void SaveToSql(List<Barcode> data)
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
