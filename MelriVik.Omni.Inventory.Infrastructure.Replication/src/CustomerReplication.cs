/*
 * Pulls customers from the GarriZo.Inventory service in keyed batches and stores them in the local
 * customer import table, starting from the previous data sync record. Replicate reads that record
 * to choose Full or Update and the starting key, then loops. In each pass, ReplicateCustomers
 * sends one request with the current key and returns the parsed customers, and it also hands back
 * the next key and the Final flag by reference. SaveToSql stores the customers, and a data sync
 * row records progress. The loop stops when the service reports the final batch or after 500
 * batches, and a closing sync row records whether the run finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LSOmni.Contracts.Data.Inventory;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using LSOmni.Contracts.Data.Inventory.Replication;
using Store = MelriVik.Omni.Inventory.Core.Domain.Terminals.Store;
using Terminal = MelriVik.Omni.Inventory.Core.Domain.Terminals.Terminal;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class CustomerReplication : BaseReplication, ICustomerReplication
    {
        private CustomerImportRepository importRepository;

        public CustomerReplication()
        {
            importRepository = new CustomerImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            DataUpdateType dataUpdateType;
            // Stays empty when there is no earlier sync, so the first request starts from no key.
            var lastRecordKey = "";
            bool finished = false;
            var batchCounter = 0;
            TotalCount = 0;

            try
            {
                var lastDataSync = LastDataSync(DataSyncCode.Customer);

                // When no earlier sync has finished its initial pass, this run stays Full.
                if (lastDataSync != null && lastDataSync.InitialReplicationDone)
                    dataUpdateType = DataUpdateType.Update;
                else
                    dataUpdateType = DataUpdateType.Full;

                if (lastDataSync != null)
                {
                    // A Full sync always restarts from an empty key, so a partly done initial
                    // load is fetched again from the start instead of resumed.
                    if (lastDataSync.DataUpdateType == DataUpdateType.Full)
                        lastRecordKey = "";
                    else
                        lastRecordKey = lastDataSync.LastRecordKey;
                }

                do
                {
                    // lastRecordKey and finished are updated by reference, so each pass requests
                    // the batch that follows the one just saved.
                    List<LSOmni.Contracts.Data.Inventory.Customer> data = ReplicateCustomers(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref finished);
                    // Running total across batches. For example, batches of 200, 200 and 50 give
                    // 200, 400 and 450.
                    TotalCount += data.Count();

                    // Local customers are cleared only on the first batch of a first-ever sync, so
                    // a rerun after an interrupted Full sync does not remove rows that were
                    // already saved.
                    if (dataUpdateType == DataUpdateType.Full && batchCounter == 0 && lastDataSync == null)
                    {
                        DeleteAll();
                    }

                    SaveToSql(data);
                    // Written after every batch with the finished flag false, so an interrupted
                    // run leaves behind the key reached by its last saved batch.
                    SaveToDataSync(DataSyncCode.Customer, data.Count(), TotalCount, lastRecordKey, dataUpdateType, false);

                    batchCounter++;

                } while (!finished && batchCounter < 500);

                // Marks the sync complete only when the last batch came; after the 500-batch limit
                // the exception below is raised after this record is written.
                SaveToDataSync(DataSyncCode.Customer, TotalCount, TotalCount, lastRecordKey, dataUpdateType, finished);

                if (!finished && batchCounter >= 500)   //Something has gone wrong
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
            }
            catch (Exception ex)
            {
                string extraErrorMessage = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                // Logged before the rethrow or wrap, so every failure carries the store and
                // terminal ids in the log.
                SaveToLog("CustomerReplication.Replicate", extraErrorMessage, ex);

                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateCustomerError, ex);
                }
            }
        }

        /// <summary>
        /// Sends one customer data request and parses the reply. isFinal is read from the Final
        /// element and lastRecordKey from Last_Record_Key. If retryCounter is below one, nothing is
        /// sent and null is returned.
        /// </summary>
        private List<LSOmni.Contracts.Data.Inventory.Customer> ReplicateCustomers(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, 
            ref bool isFinal)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            XmlDocument xmlDoc = new XmlDocument();
            GarriZo.Inventory request = new GarriZo.Inventory();
            List<LSOmni.Contracts.Data.Inventory.Customer> list = null;

            // Built from the key as it was on entry, so a retry resends the same request even if a
            // failed attempt has already overwritten lastRecordKey.
            var xmlRequest = xmlCreator.CreateCustomerDataRequestXML(dataUpdateType, lastRecordKey, terminal, store);

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    var response = request.WebRequest(xmlRequest);
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(response);
                    HandleXmlFromNav(xmlDoc);
                    // isFinal and lastRecordKey are set before the customers are parsed. If
                    // parsing then fails, the retry sets them again from the fresh reply.
                    var final = ParseElement(xmlDoc.GetElementsByTagName("Final"));
                    isFinal = ToBool(final.ToLower());
                    lastRecordKey = ParseElement(xmlDoc.GetElementsByTagName("Last_Record_Key"));
                    list = ParseCustomers(xmlDoc.GetElementsByTagName("Customer"));
                }
                catch (XmlException exc)
                {
                    // Malformed XML is passed on at once and is not retried.
                    throw exc;
                }
                catch (Exception ex)
                {
                    // Other errors are retried; the exception from the last attempt is rethrown.
                    if (i == retryCounter)
                        throw ex;
                    continue;
                }
                break;
            }

            return list;
        }

        /// <summary>
        /// Makes one repository Save per batch, retried up to sqlRetryCounter times before the last
        /// exception is rethrown.
        /// </summary>
        private void SaveToSql(List<LSOmni.Contracts.Data.Inventory.Customer> data)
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

        /// <summary>
        /// Replicate calls this only on the first batch of a Full sync that has no earlier sync
        /// record.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        /// <summary>
        /// Children are matched by name, so their order in the reply does not matter. Unknown
        /// children are skipped, and a customer element with no known children still adds a default
        /// Customer.
        /// </summary>
        private List<LSOmni.Contracts.Data.Inventory.Customer> ParseCustomers(XmlNodeList customers)
        {
            var customerList = new List<LSOmni.Contracts.Data.Inventory.Customer>();
            LSOmni.Contracts.Data.Inventory.Customer customer = null;

            foreach (XmlNode customerNode in customers)
            {
                customer = new LSOmni.Contracts.Data.Inventory.Customer();
                foreach (XmlNode row in customerNode.ChildNodes)
                {
                    switch (row.Name)
                    {
                        case "No.":
                            customer.Id = row.InnerText;
                            break;
                        case "Name":
                            customer.Name = row.InnerText;
                            break;
                        case "Action":
                            // Del is true only when Action parses to 0. For example, '0' gives
                            // true and '1' gives false. Non-numeric text throws inside
                            // ReplicateCustomers, which makes that request be retried.
                            customer.Del = Int32.Parse(row.InnerText) == 0;
                            break;
                        default:
                            break;
                    }
                }
                customerList.Add(customer);
            }
            return customerList;
        }
    }
}
