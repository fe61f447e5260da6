/*
 * Copies the store's prices from the POS service into the local import table in batches of 5000,
 * resuming from the record key kept in the last price DataSync entry. Replicate reads that entry
 * to choose a full or update run and the starting key, then loops. In each pass, ReplicatePrices
 * fetches a batch and advances the key and the remaining count through ref parameters, SaveToSql
 * stores the batch and SaveToDataSync records progress. A run stops when no records remain; if
 * records still remain after 500 batches, it raises Replication_BatchSizeToSmallError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LSOmni.Contracts.Data.POS;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Utils;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class PriceReplication : BaseReplication, IPriceReplication
    {
        private PriceImportRepository importRepository;
        /// <summary>
        /// One instance, reused for every batch this object fetches.
        /// </summary>
        private POS pos = new POS();

        public PriceReplication()
            :base()
        {
            this.importRepository = new PriceImportRepository();
        }

        /// <summary>
        /// Runs Full until an initial replication has been recorded as done, and Update after that.
        /// In either mode it continues from the stored key.
        /// </summary>
        public void Replicate(string storeId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;

            string lastRecordKey = "";

            // recordsRemaining returned
            int recordsRemaining = 0;

            // recursive control
            int level = 0;


            this.TotalCount = 0;
            int count = 0;

            try
            {
                // We need to check if we have already done an initial replication
                DataSync lastDataSync = LastDataSync(DataSyncCode.Price);
                // Update mode is chosen only after the initial replication is marked done. With no
                // entry, or with an unfinished one, the run stays Full.
                if (lastDataSync != null && lastDataSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Update;

                // The key is taken even for an unfinished Full run, so an interrupted initial load
                // continues where it stopped instead of starting again.
                if (lastDataSync != null)       // We need to replicate from ChangeId of last time
                    lastRecordKey = lastDataSync.LastRecordKey;

                do
                {
                    //if full replication clear table
                    if ((dataUpdateType == DataUpdateType.Full) && (level == 0) && (lastDataSync == null)) 
                        DeleteAll();

                    // lastRecordKey and recordsRemaining are updated in place, ready for the next
                    // pass.
                    List<Price> data = ReplicatePrices(dataUpdateType, storeId, ref lastRecordKey, ref recordsRemaining);
      
                    //Add replicated data to db
                    SaveToSql(data);

                    count += data.Count();
                    // Set from the first batch as fetched plus remaining: 5000 received with 12000
                    // left gives 17000. Later batches do not change it.
                    if (TotalCount == 0)
                        TotalCount = data.Count() + recordsRemaining;

                    // Prints, for example, Price 10000/17000. The DataSync write that follows
                    // stores the key reached and whether recordsRemaining is 0, so a later run can
                    // resume from there.
                    Console.WriteLine("Price " + count + "/" + TotalCount);

                    //Update last replication time
                    SaveToDataSync(DataSyncCode.Price, count, TotalCount,
                                                            lastRecordKey, dataUpdateType, recordsRemaining == 0);

                    level += 1;
                }
                while (recordsRemaining > 0 && level < 500); // We can have millions of prices and that require too much memory, so we are replicating 5000 at the time

                // At 5000 per batch, the 500-pass cap allows up to 2,500,000 records in one call.
                // Past that the call throws, though every batch so far has already been saved and
                // recorded.
                if (recordsRemaining > 0 && level >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);    // level of replication exceeded
                }
            }
            catch (Exception ex)
            {
                //log error
                string extraDetails = String.Format("dataUpdateType: {0} storeId: {1} - Exception message: {2}", dataUpdateType.ToString(), storeId, ex.Message);
                SaveToLog("PriceReplication.Replicate", extraDetails, ex);

                if (ex is InventoryException)
                    throw ex;   //already handled, but we need to throw this for a log info msg
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicatePricesError, ex);
            }
        }

        /// <summary>
        /// Requests one batch of at most 5000 prices after lastRecordKey, with an empty currency
        /// code, retrying failures up to retryCounter times. An XmlException is rethrown without a
        /// retry.
        /// </summary>
        private List<LSOmni.Contracts.Data.POS.Price> ReplicatePrices(DataUpdateType dataUpdateType, string storeId, ref string lastRecordKey, ref int recordsRemaining)
        {
            bool fullReplication = (dataUpdateType == DataUpdateType.Full);

            string currencyCode = "";
            int batchSize = 5000;

            List<LSOmni.Contracts.Data.POS.Price> data = new List<LSOmni.Contracts.Data.POS.Price>();
            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplPriceResponse response = pos.ReplicatePrice(storeId, batchSize, fullReplication, lastRecordKey, currencyCode);

                    recordsRemaining = response.RecordsRemaining;

                    // When the server reports nothing left, MaxKey is kept; otherwise LastKey
                    // becomes the starting key for the next batch.
                    if (recordsRemaining == 0)
                        lastRecordKey = response.MaxKey;
                    else
                        lastRecordKey = response.LastKey;

                    // Rows are added only after the response fields are read, so an attempt that
                    // fails on the service call adds nothing to data.
                    data.AddRange(response.Prices);
                }
                catch (XmlException xmlEx)
                {
                    throw xmlEx;
                }
                catch (Exception exc)
                {
                    if (i == retryCounter)
                    {
                        throw exc;
                    }
                    else
                    {
                        continue;
                    }
                }
                break;
            }

            // An empty batch stops the caller's loop even if the server still reports records
            // remaining, so an empty reply cannot repeat up to 500 times.
            if (data.Count == 0)
                recordsRemaining = 0;

            return data;
        }

        /// <summary>
        /// Same retry rule as the fetch: the same list is saved again on each attempt, and only the
        /// last failure is rethrown.
        /// </summary>
        private void SaveToSql(List<Price> data)
        {
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                }
                catch (Exception exc)
                {
                    if (i == sqlRetryCounter)
                    {
                        throw exc;
                    }
                    else
                    {
                        continue;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Called from Replicate only before the first batch of a first-ever full run.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }
    }
}
