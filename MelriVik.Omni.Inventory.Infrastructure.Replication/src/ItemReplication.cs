/*
 * Copies items from the GarriZo.Inventory service into the local item import table in batches. A
 * data sync record is kept so later runs can resume a Full load or fetch updates. Replicate
 * chooses Full or Update from the last sync, clears the table before the first batch of a
 * first-ever run, and then calls ReplicateItems repeatedly. Each call returns one batch and, by
 * reference, the records remaining and the key to continue from. Every batch is saved and recorded
 * with a running count, a total fixed at the first batch, and a finished flag. The loop stops when
 * nothing remains or after 500 batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LSOmni.Contracts.Data.Inventory.Replication;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using Item = LSOmni.Contracts.Data.Inventory.Replication.Item;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class ItemReplication : BaseReplication, IItemReplication
    {
        private ItemImportRepository importRepository;

        public ItemReplication()
        {
            importRepository = new ItemImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            string lastRecordKey = "";
            int recordsRemaining = 0;
            var batchCounter = 0;
            TotalCount = 0;
            // Counts saved items across batches; TotalCount instead holds the total estimated
            // after the first batch.
            var totalCounter = 0;

            try
            {
                var lastDataSync = LastDataSync(DataSyncCode.Item);

                // After the initial load has completed, runs are Update runs; otherwise they
                // stay Full and resume from the saved key.
                if (lastDataSync != null && lastDataSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Update;

                if (lastDataSync != null)
                    lastRecordKey = lastDataSync.LastRecordKey;

                do
                {
                    // Runs only for the first batch of a run with no earlier sync, so a resumed
                    // Full run keeps the items already saved.
                    if (dataUpdateType == DataUpdateType.Full && batchCounter == 0 && lastDataSync == null)
                    {
                        DeleteAll();
                    }
                    
                    // recordsRemaining and lastRecordKey come back by reference and drive the loop
                    // condition and the next request.
                    List<Item> items = ReplicateItems(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);

                    SaveToSql(items);
                    totalCounter += items.Count();
                    if (TotalCount == 0)
                    {
                        // Set once from the first batch. For example, 500 items with 1500
                        // remaining gives a total of 2000.
                        TotalCount = items.Count() + recordsRemaining;
                    }

                    // Marked finished only when no records remain, so a run stopped by an error is
                    // saved as unfinished, with its last key.
                    SaveToDataSync(DataSyncCode.Item, totalCounter, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);
                    batchCounter++;

                } while (recordsRemaining > 0 && batchCounter < 500);

                if (recordsRemaining > 0 && batchCounter >= 500)   //Something has gone wrong
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                string extraErrorMessage = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("ItemReplication.Replicate", extraErrorMessage, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateItemError, ex);
                }
            }
        }

        /// <summary>
        /// Requests the batch after lastRecordKey and returns its items. lastRecordKey and
        /// recordsRemaining are updated by reference from the reply.
        /// </summary>
        private List<Item> ReplicateItems(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref int recordsRemaining)
        {
            // Only Full runs are sent as initial requests.
            bool initial = dataUpdateType == DataUpdateType.Full;
            var lastKey = "";
            var numberOfRecsWanted = 0;
            
            GarriZo.Inventory request = new GarriZo.Inventory();
            List<Item> items = new List<Item>();

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplItemResponse response = request.ReplicateItems(storeId,terminalId, numberOfRecsWanted, 
                        initial, lastRecordKey, lastKey);

                    recordsRemaining = response.RecordsRemaining;

                    // The last batch stores MaxKey and earlier batches store LastKey. The stored
                    // key is sent on the next request and written to the data sync record.
                    if (recordsRemaining == 0)
                        lastRecordKey = response.MaxKey;
                    else
                        lastRecordKey = response.LastKey;

                    items.AddRange(response.Items);
                }
                catch (XmlException exc)
                {
                    // Malformed XML ends the attempts at once; any other error is retried until
                    // the last attempt, whose exception is rethrown.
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

            // An empty batch forces recordsRemaining to 0, so Replicate stops and records the run
            // as finished. That includes the case where retryCounter is below one and no request
            // was sent.
            if (items.Count == 0)    //No more records returned
            {
                recordsRemaining = 0;
            }

            return items;
        }

        /// <summary>
        /// Stores each batch with one Save call, trying up to sqlRetryCounter times before
        /// rethrowing the last failure.
        /// </summary>
        private void SaveToSql(List<Item> data)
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
