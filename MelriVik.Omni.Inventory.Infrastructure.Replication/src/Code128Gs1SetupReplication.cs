/*
 * Copies Code128 setup rows from the inventory service for one terminal into the local setup table
 * in batches, saving progress to the Code128Setup data sync record after each batch. Replicate
 * picks Full or Update mode from the saved record and loops over ReplicateCode128Gs1Setups,
 * SaveToSql and SaveToDataSync. The resume key and remaining count pass between them by ref. A run
 * with no saved record clears the table first. Failures are logged and rethrown as
 * InventoryException.
 */
using LSOmni.Contracts.Data.Inventory.Replication;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class Code128Gs1SetupReplication : BaseReplication
    {
        #region Variables

        /// <summary>
        /// Repository for the local setup rows, used for saves and for the wipe.
        /// </summary>
        Code128SetupImportRepository importRepository;

        /// <summary>
        /// Per-instance service client reused for each batch and retry.
        /// </summary>
        GarriZo.Inventory inv = new GarriZo.Inventory();

        #endregion

        #region Constructor

        public Code128Gs1SetupReplication()
        {
            importRepository = new Code128SetupImportRepository();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs for a terminal only, with no store id. Loops until nothing remains or 500 passes
        /// are used, saving a sync record after every batch.
        /// </summary>
        public void Replicate(string terminalId)
        {
            var dataUpdateType = DataUpdateType.Full;
            var lastRecordKey = "";
            var recordsRemaining = 0;
            var numberOfTries = 0;
            TotalCount = 0;
            int count = 0;

            try
            {
                var lastDataSyncKey = LastDataSync(DataSyncCode.Code128Setup);
                // A finished initial pass means Update mode; an unfinished record keeps Full mode
                // and resumes from its key.
                if (lastDataSyncKey != null && lastDataSyncKey.InitialReplicationDone) { dataUpdateType = DataUpdateType.Update; }

                if (lastDataSyncKey != null)
                {
                    lastRecordKey = lastDataSyncKey.LastRecordKey;
                }

                do
                {
                    // Clears stored setups only on the first pass of a run that has never saved a
                    // sync record.
                    if (dataUpdateType == DataUpdateType.Full && numberOfTries == 0 && lastDataSyncKey == null)
                    {
                        DeleteAll();
                    }

                    // lastRecordKey and recordsRemaining come back rewritten and drive the next
                    // pass.
                    var code128Setups = ReplicateCode128Gs1Setups(dataUpdateType, terminalId, ref lastRecordKey, ref recordsRemaining);
                    SaveToSql(code128Setups);

                    count += code128Setups.Count();
                    // Example: 40 rows with 0 remaining gives TotalCount 40, count 40, and the
                    // sync record marks the initial pass done.
                    if (TotalCount == 0) { TotalCount = code128Setups.Count() + recordsRemaining; } // Fetch total count only once

                    // Sets InitialReplicationDone when recordsRemaining is 0
                    SaveToDataSync(DataSyncCode.Code128Setup, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);

                    numberOfTries++;
                }
                while (recordsRemaining > 0 && numberOfTries < 500);

                // Rows saved so far remain; this reports a run that needed more than 500 passes.
                if (recordsRemaining > 0 && numberOfTries >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                // The log source below is "Code128SetupReplication.Replicate", so log searches
                // must use that name.
                var exMessage = string.Format("dataUpdateType: {0} terminalId: {1} - Exception message: {2}",
                                                dataUpdateType.ToString(), terminalId, ex.Message);
                SaveToLog("Code128SetupReplication.Replicate", exMessage, ex);


                // An InventoryException keeps its code; other failures are wrapped under
                // Replication_ReplicateBarcodeMaskError.
                if (ex is InventoryException) { throw ex; }
                throw new InventoryException(InventoryErrorCode.Replication_ReplicateBarcodeMaskError, ex);
            }
        }

        /// <summary>
        /// Up to retryCounter attempts. An XmlException is rethrown immediately, other exceptions
        /// are retried until the last attempt, and a success breaks the loop.
        /// </summary>
        private List<Code128Setup> ReplicateCode128Gs1Setups(DataUpdateType dataUpdateType, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            Boolean fullReplication = (dataUpdateType == DataUpdateType.Full) ? true : false;
            string lastCode128SetupKey = "";    // We always download all setups
            int batchSize = 0;

            var response = new List<Code128Setup>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    var service = inv;
                    var barcodeResponse = service.ReplicateCode128Setup(terminalId, batchSize, fullReplication, lastRecordKey, lastCode128SetupKey);

                    recordsRemaining = barcodeResponse.RecordsRemaining;
                    // MaxKey is saved once nothing remains, for the next Update run; otherwise
                    // LastKey starts the next batch.
                    if (recordsRemaining == 0)
                    {
                        lastRecordKey = barcodeResponse.MaxKey;
                    }
                    else
                    {
                        lastRecordKey = barcodeResponse.LastKey;
                    }

                    response.AddRange(barcodeResponse.CodeSetups);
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

            // An empty list has already reset recordsRemaining to 0, which ends Replicate's loop.
            return response;
        }

        /// <summary>
        /// Two attempts by default; the last failure propagates to Replicate and is logged there.
        /// </summary>
        private void SaveToSql(List<Code128Setup> data)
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
