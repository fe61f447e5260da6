/*
 * Copies item variant registrations from the remote inventory service into the local SQLite import
 * table in batches. Replicate takes the Variant sync record to choose between a Full and an Update
 * load and the key to continue from. It then loops over fetch, save and sync-record steps until
 * the service reports no records remaining or 500 batches have run. ReplicateItemVariants returns
 * the new cursor and remaining count through ref parameters and adds the service's records as they
 * come, without conversion. Failed requests and SQLite saves are retried, while XML errors are
 * rethrown straight away.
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
    internal class ItemVariantReplication : BaseReplication, IItemVariantReplication
    {
        /// <summary>
        /// One repository per instance, shared by SaveToSql and DeleteAll.
        /// </summary>
        private ItemVariantRegistrationsImportRepository importRepository;

        public ItemVariantReplication()
        {
            importRepository = new ItemVariantRegistrationsImportRepository();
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
                DataSync dataSync = LastDataSync(DataSyncCode.Variant);
                // A sync record marked InitialReplicationDone switches to Update requests;
                // otherwise the load stays Full and, if a record exists, continues from its
                // LastRecordKey.
                if (dataSync != null && dataSync.InitialReplicationDone == true)
                    dataUpdateType = DataUpdateType.Update;

                if (dataSync != null)
                    lastRecordKey = dataSync.LastRecordKey;

                do
                {
                    // The table is emptied only on the first batch when no sync record exists. An
                    // interrupted Full load keeps its rows and resumes.
                    if (dataUpdateType == DataUpdateType.Full)
                        if (replicationCount == 0 && dataSync == null)
                            DeleteAll();

                    // Overwrites lastRecordKey and recordsRemaining with the values from this
                    // batch's reply.
                    List<ItemVariantRegistration> data = ReplicateItemVariants(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref recordsRemaining);              //Replicate Data

                    SaveToSql(data);                                              //SAVE TO SQL

                    count = count + data.Count();

                    // Set only once, from the first batch: 300 rows with 0 remaining gives a
                    // TotalCount of 300, and the loop then ends after this pass.
                    if (TotalCount == 0)
                        TotalCount = data.Count() + recordsRemaining;

                    // count accumulates over batches; the last argument is true only on the batch
                    // that leaves nothing remaining.
                    SaveToDataSync(DataSyncCode.Variant, count, TotalCount, lastRecordKey, dataUpdateType, recordsRemaining == 0);  //SAVE TO DataSync
                    replicationCount++;
                }
                while (recordsRemaining > 0 && replicationCount < 500);

                // Hitting the 500-batch cap with records left throws a batch-size error, and the
                // batches already saved stay saved.
                if (recordsRemaining > 0 && replicationCount >= 500)
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);
            }
            catch (Exception ex)
            {
                string input = string.Format("storeId: {0} terminalId: {1} dataUpdateType: {2}", storeId, terminalId, dataUpdateType);
                SaveToLog("ItemVariantReplication.Replicate", input, ex);

                // InventoryException is rethrown as it is; anything else is wrapped with the
                // item-variant error code after logging.
                if (ex is InventoryException)
                    throw ex;
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateItemVariantError, ex);
            }
        }

        private List<ItemVariantRegistration> ReplicateItemVariants(DataUpdateType dataUpdateType, String storeId, String terminalId, ref String lastRecordKey, ref Int32 recordsRemaining)
        {
            // fullReplication is true only for a Full load and is sent with every retry of the
            // request.
            bool fullReplication = dataUpdateType == DataUpdateType.Full;
            String batchId = "";
            Int32 batchSize = 0;

            GarriZo.Inventory connection = new GarriZo.Inventory();
            List<ItemVariantRegistration> itemVariants = new List<ItemVariantRegistration>();

            for (var i = 1; i <= retryCounter; i++)
            {
                try
                {
                    ReplItemVariantRegistrationResponse replicationxml = connection.ReplicateItemVariantRegistration(storeId, terminalId, batchSize, fullReplication, lastRecordKey, batchId);
                    recordsRemaining = replicationxml.RecordsRemaining;   //existing variables passed by reference so known outside scope
                    if (recordsRemaining == 0)                            //existing variables passed by reference so known outside scope
                        lastRecordKey = replicationxml.MaxKey;            //existing variables passed by reference so known outside scope
                    else                                                  //existing variables passed by reference so known outside scope
                        lastRecordKey = replicationxml.LastKey;           //existing variables passed by reference so known outside scope
                    // The service's registration objects are added as returned, with no field
                    // mapping.
                    itemVariants.AddRange(replicationxml.ItemVariantRegistrations);
                }
                catch (XmlException ex)
                {
                    // Malformed XML is not retried.
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Other exceptions retry until the last attempt, whose failure is rethrown.
                    if (i == retryCounter)
                        throw ex;
                    else
                        continue;
                }
                break;
            }

            // An empty reply sets recordsRemaining to 0, which ends Replicate's loop whatever the
            // service reported.
            if (itemVariants.Count == 0)
                recordsRemaining = 0;

            return itemVariants;
        }

        /// <summary>
        /// Retries the save up to sqlRetryCounter times and rethrows the failure of the final
        /// attempt.
        /// </summary>
        private void SaveToSql(List<ItemVariantRegistration> data)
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
        /// Clears the variant import table; called only at the start of a Full load with no sync
        /// record.
        /// </summary>
        internal void DeleteAll()
        {

            importRepository.DeleteAll();
        }
    }
}
