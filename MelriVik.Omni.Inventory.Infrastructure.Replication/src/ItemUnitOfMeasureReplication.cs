/*
 * Copies item unit-of-measure records from the remote inventory service into the local SQLite
 * import table, one batch per request. Replicate reads the UOM sync record to pick the update type
 * and the key to start from. It then repeats fetch, save and sync-record steps until the service
 * reports nothing left or 500 batches have run. The fetch step writes the new cursor and remaining
 * count back through ref parameters, and both the loop condition and the sync record depend on
 * them. Failed service requests and SQLite saves are retried, except that XML errors are rethrown
 * at once.
 */
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using LSOmni.Contracts.Data.Inventory.Replication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    internal class ItemUnitOfMeasureReplication : BaseReplication, IItemUnitOfMeasureReplication
    {
        /// <summary>
        /// Created once in the constructor and used by SaveToSql and DeleteAll for the life of this
        /// instance.
        /// </summary>
        private UnitOfMeasuresImportRepository importRepository;

        public ItemUnitOfMeasureReplication()
        {
            importRepository = new UnitOfMeasuresImportRepository();
        }

        public void Replicate(String storeId, String terminalId)
        {
            DataUpdateType dataUpdateType = DataUpdateType.Full;
            String lastRecordKey = "";                                          //lastRecordKey
            Int32 recordsRemaining = 0;                                         //recordsRemaining
            Int32 replicationCount = 0;
            TotalCount = 0;
            Int32 count = 0;

            try
            {
                DataSync dataSync = LastDataSync(DataSyncCode.UOM);
                // A finished initial load switches to incremental (Update) requests. Otherwise the
                // load stays Full, and it resumes from the stored key if one exists.
                if (dataSync != null && dataSync.InitialReplicationDone == true)
                    dataUpdateType = DataUpdateType.Update;

                if (dataSync != null)
                    lastRecordKey = dataSync.LastRecordKey;

                do
                {
                    // Existing rows are wiped only on the first batch of a load that has never
                    // been started. A Full load that was interrupted keeps what it saved and
                    // continues.
                    if (dataUpdateType == DataUpdateType.Full)
                        if (replicationCount == 0 && dataSync == null)
                            DeleteAll();

                    // Despite its name, ReplicateItemVariants returns unit-of-measure rows here,
                    // and it overwrites lastRecordKey and recordsRemaining with this batch's
                    // values.
                    List<UnitOfMeasureDTO> data = ReplicateItemVariants(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);              //Replicate Data

                    SaveToSql(data);                                  //SAVE TO SQL

                    // count is a running total across batches, so each sync record reports
                    // everything saved so far in this run.
                    count = count + data.Count();

                    // TotalCount, reset to 0 above, is fixed by the first batch: 200 rows with 800
                    // still remaining gives 1000, and later batches leave it unchanged.
                    if (TotalCount == 0)
                        TotalCount = data.Count() + recordsRemaining;

                    // The last argument is true only for the batch that leaves no records
                    // remaining; every earlier batch passes false.
                    SaveToDataSync(DataSyncCode.UOM, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);  //SAVE TO DataSync
                    replicationCount++;  
                }
                while (recordsRemaining > 0 && replicationCount < 500);

                // Reaching the cap with records still left throws a batch-size error, and the
                // batches already saved and their sync records are kept.
                if (recordsRemaining > 0 && replicationCount >= 500)
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);
            }
            catch (Exception ex)
            {
                string input = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("ItemUnitOfMeasureReplication.Replicate", input, ex);

                // InventoryException, including the batch-size error, passes through unchanged
                // after logging; any other failure is wrapped with the unit-of-measure error code.
                if (ex is InventoryException)
                    throw ex;
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateItemUnitOfMeasureError, ex);
            }
        }

        /// <summary>
        /// Sends one service request, retried on failure, and maps its records into DTOs; the ref
        /// parameters carry the cursor and remaining count back to Replicate.
        /// </summary>
        private List<UnitOfMeasureDTO> ReplicateItemVariants(DataUpdateType dataUpdateType, String storeId, String terminalId, ref String lastRecordKey, ref Int32 recordsRemaining)
        {
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            String batchId = "";
            // An empty batchId and a batchSize of 0 are sent on every request.
            Int32 batchSize = 0;

            GarriZo.Inventory connection = new GarriZo.Inventory();
            List<UnitOfMeasureDTO> uomDTOs = new List<UnitOfMeasureDTO>();

            for (var i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplItemUOMResponse itemsUOM = connection.ReplicateUnitOfMeasure(storeId, terminalId, batchSize, fullReplication, lastRecordKey, batchId);    //NAV Replication

                    recordsRemaining = itemsUOM.RecordsRemaining;                                  //existing variables passed by reference so known outside scope         
                    // With nothing left, the service's MaxKey becomes the cursor, otherwise
                    // LastKey; the next request sends it as lastRecordKey.
                    if (recordsRemaining == 0)                                                     //existing variables passed by reference so known outside scope    
                        lastRecordKey = itemsUOM.MaxKey;                            
                    else                                                                           //existing variables passed by reference so known outside scope    
                        lastRecordKey = itemsUOM.LastKey;

                    foreach (ItemUOM item in itemsUOM.ItemUOMs)
                    {
                        UnitOfMeasureDTO unit = new UnitOfMeasureDTO();
                        unit.ItemId = item.It;
                        unit.QtyPerUnitOfMeasure = item.Qty.ToString();
                        unit.UnitOfMeasureCode = item.Cd;
                        uomDTOs.Add(unit);
                    }
                }
                catch (XmlException ex)
                {
                    // An XmlException skips the retry loop and reaches Replicate at once.
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Other failures try again: with retryCounter 3, failures on attempts 1 and 2
                    // continue and a failure on attempt 3 is rethrown.
                    if (i == retryCounter)
                        throw ex;
                    else
                        continue;
                }
                break;
            }

            // An empty batch forces recordsRemaining to 0, so Replicate's loop stops even if the
            // service reported more records.
            if (uomDTOs.Count == 0)
                recordsRemaining = 0;

            return uomDTOs;
        }

        /// <summary>
        /// Retries the SQLite save up to sqlRetryCounter times and rethrows the failure of the last
        /// attempt.
        /// </summary>
        private void SaveToSql(List<UnitOfMeasureDTO> data)
        {
            for (var i = 1; i <= sqlRetryCounter; i++)
            {
                try  //retry for SQLite
                {
                    importRepository.Save(data);
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter)
                        throw ex;
                    else
                        continue;
                }
                break;
            }
        }

        /// <summary>
        /// Empties the unit-of-measure import table; Replicate calls it only before the first batch
        /// of a Full load with no sync record.
        /// </summary>
        internal void DeleteAll()
        {

            importRepository.DeleteAll();
        }
    }
}
