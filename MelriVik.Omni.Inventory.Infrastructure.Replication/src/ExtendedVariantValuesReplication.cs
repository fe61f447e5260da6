/*
 * Copies extended variant values from the GarriZo.Inventory service into the local import table in
 * batches. A data sync record is kept so a later run can continue or switch to updates. Replicate
 * picks Full or Update from the last sync and clears the table before the first batch of a
 * first-ever run. It then repeatedly calls ReplicateExtVariantValues, which returns one batch and,
 * by reference, the number of records remaining and the key to continue from. Each batch is saved
 * and recorded with a running count, a total fixed at the first batch, and a finished flag. The
 * loop ends when nothing remains or after 500 batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using LSOmni.Contracts.Data.Inventory.Replication;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class ExtendedVariantValuesReplication : BaseReplication, IExtendedVariantValuesReplication
    {
        private ExtendedVariantValuesImportRepository importRepository;

        public ExtendedVariantValuesReplication()
        {
            importRepository = new ExtendedVariantValuesImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            var batchCounter = 0;
            TotalCount = 0;
            // Running count of saved rows. It is kept apart from TotalCount, which is fixed after
            // the first batch.
            var totalCounter = 0;

            try
            {
                var lastDataSync = LastDataSync(DataSyncCode.ExtendedVariant);

                // Once an initial replication has finished, later runs are Update runs; the
                // saved key is always reused, even for a Full sync that was interrupted.
                if (lastDataSync != null && lastDataSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Update;

                if (lastDataSync != null)
                    lastRecordKey = lastDataSync.LastRecordKey;

                do
                {
                    // Runs only before the first batch of a run with no earlier sync, so a resumed
                    // Full run keeps the rows that earlier batches saved.
                    if (dataUpdateType == DataUpdateType.Full && batchCounter == 0 && lastDataSync == null)
                    {
                        DeleteAll();
                    }
                    
                    List<ExtendedVariant> extVariantValues = ReplicateExtVariantValues(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(extVariantValues);
                    totalCounter += extVariantValues.Count();
                    // The total is fixed from the first batch. For example, 1000 rows returned
                    // with 4000 remaining gives 5000 for the whole run. An empty first batch
                    // leaves it at 0, but the loop then ends.
                    if (TotalCount == 0)
                    {
                        TotalCount = extVariantValues.Count() + recordsRemaining;
                    }

                    // The finished flag is true only on the batch after which nothing remains. An
                    // interrupted run is therefore recorded as unfinished, with the key reached so
                    // far.
                    SaveToDataSync(DataSyncCode.ExtendedVariant, totalCounter, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);
                    batchCounter++;

                } while (recordsRemaining > 0 && batchCounter < 500);

                if (recordsRemaining > 0 && batchCounter >= 500)   //Something has gone wrong
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                // dataUpdateType is logged as well, so the log shows whether a Full or an Update
                // run failed.
                string extraErrorMessage = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("ExtendedVariantValuesReplication.Replicate", extraErrorMessage, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateExtendedVariantValuesError, ex);
                }
            }
        }

        /// <summary>
        /// Requests the batch after lastRecordKey and maps each returned value to an
        /// ExtendedVariant. lastRecordKey and recordsRemaining are updated by reference from the
        /// reply.
        /// </summary>
        private List<ExtendedVariant> ReplicateExtVariantValues(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            // Full runs are sent as initial requests; Update runs are not.
            bool initial = dataUpdateType == DataUpdateType.Full;
            var lastKey = "";
            var numberOfRecsWanted = 0;
            
            GarriZo.Inventory request = new GarriZo.Inventory();
            List<ExtendedVariant> list = new List<ExtendedVariant>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplExtendedVariantValuesResponse response = request.ReplicateExtendedVariantValues(storeId,terminalId, numberOfRecsWanted, initial, 
                                                                                                         lastRecordKey, lastKey);

                    recordsRemaining = response.RecordsRemaining;

                    // The final batch stores MaxKey and earlier batches store LastKey. Whichever
                    // is stored is sent with the next request and saved in the data sync record.
                    if (recordsRemaining == 0)
                        lastRecordKey = response.MaxKey;
                    else
                        lastRecordKey = response.LastKey;

                    foreach (ExtendedVariantValue row in response.ExtendedVariantValue)
                    {
                        // Each field of the reply row is copied one to one into the local model.
                        var r = new ExtendedVariant();
                        r.Code = row.Co;
                        r.Dimension = row.Dim;
                        r.FrameworkCode = row.Fr;
                        r.ItemId = row.It;
                        r.LogicalOrder = row.LO;
                        r.Value = row.Val;

                        list.Add(r);
                    }
                }
                catch (XmlException exc)
                {
                    // Malformed XML is rethrown at once; other errors are retried until the last
                    // attempt.
                    throw exc;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter)
                        throw ex;
                    continue;
                }
                break;
            }

            // An empty batch forces recordsRemaining to 0, so Replicate stops and marks the run
            // finished even if the service reported more. This also happens when retryCounter is
            // below one and no request was made.
            if (list.Count == 0)    //No more records returned
            {
                recordsRemaining = 0;
            }

            return list;
        }

        /// <summary>
        /// Saves each batch in one repository call, with up to sqlRetryCounter attempts; the last
        /// failure is rethrown.
        /// </summary>
        private void SaveToSql(List<ExtendedVariant> data)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter)
                        throw ex;
                    continue;
                }
                break;
            }
        }

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
