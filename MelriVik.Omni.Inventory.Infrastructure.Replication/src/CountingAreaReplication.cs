/*
 * Downloads counting areas for one store and terminal as an XML work-data reply from
 * GarriZo.Inventory and replaces the local counting-area import table with them. Replicate fetches
 * and parses the areas, clears the table on the first batch, saves the rows with retries and
 * records a Full data sync with an empty key. The loaded reply is kept in the public XmlDoc field.
 * Once that field is set, later fetches on the same instance parse that document again instead of
 * calling the service. Any failure is logged with the store and terminal ids and then surfaces as
 * an InventoryException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class CountingAreaReplication : BaseReplication, ICountingAreaReplication
    {
        /// <summary>
        /// Created in the constructor and used for both the clear and the save, so each instance
        /// writes through its own repository.
        /// </summary>
        private CountingAreaImportRepository importRepository;
        /// <summary>
        /// Stays null until a reply loads without error. Once it is set, by an earlier call or from
        /// outside, ReplicateInventoryMasks parses it and sends no request.
        /// </summary>
        public XmlDocument XmlDoc;

        public CountingAreaReplication()
        {
            importRepository = new CountingAreaImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            var batchCounter = 0;
            int totalRecordsRemaining = 0;
            // Reset at the start so a reused instance does not report the count from an earlier
            // run.
            TotalCount = 0;

            try
            {
                
                do
                {
                    List<CountingArea> data = ReplicateInventoryMasks(storeId, terminalId);

                    if (batchCounter == 0)
                    {
                        // The size of the first batch becomes the total reported in every data
                        // sync record of this run.
                        TotalCount = data.Count();
                    }

                    if (batchCounter == 0)
                    {
                        // Reached only after the fetch has returned, so a failed download leaves
                        // the existing areas in the table.
                        DeleteAll();
                    }

                    SaveToSql(data);
                    SaveToDataSync(DataSyncCode.CountingArea, data.Count(), TotalCount, "", DataUpdateType.Full);
                    batchCounter++;

                } while (totalRecordsRemaining > 0 && batchCounter < 500);

                if (totalRecordsRemaining > 0 && batchCounter >= 500)   //Something has gone wrong
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError);
                }
                
            }
            catch (Exception ex)
            {
                string extraErrorMessage = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                // The log entry is written before either throw below, so every failure, wrapped or
                // not, is recorded with the store and terminal ids.
                SaveToLog("CountingAreaReplication.Replicate", extraErrorMessage, ex);

                // InventoryExceptions are rethrown as they are so that their specific code
                // survives; any other failure is wrapped in Replication_ReplicateCountingAreaError.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateCountingAreaError, ex);
                }
            }
        }
        
        /// <summary>
        /// Sends one work-data request and parses its areas, trying up to retryCounter times. If
        /// retryCounter is below one, no request is made and null is returned.
        /// </summary>
        private List<CountingArea> ReplicateInventoryMasks(string storeId, string terminalId)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            GarriZo.Inventory request = new GarriZo.Inventory();
            List<CountingArea> list = null;

            // The request is built once, outside the loop, so every retry sends the same request.
            var  xmlRequest = xmlCreator.CreateWorkDataRequestXML(terminal, store);

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    if (XmlDoc == null)
                    {
                        // XmlDoc is kept only once the reply has loaded and carries no NAV error, so a
                        // failed reply is fetched again on the next retry.
                        var response = request.WebRequest(xmlRequest);
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(response);
                        HandleXmlFromNav(doc);
                        XmlDoc = doc;
                    }

                    // Runs on every attempt, including when XmlDoc was already cached, so a retry
                    // after a parse failure parses the same document again.
                    list = ParseCountingArea(XmlDoc.GetElementsByTagName("Counting_-_Area"));    
                }
                catch (XmlException exc)
                {
                    // An XmlException, which LoadXml raises for malformed text, ends the attempts
                    // at once without a retry.
                    throw exc;
                }
                catch (Exception ex)
                {
                    // Any other error is retried; on the last attempt its exception is rethrown to
                    // Replicate.
                    if (i == retryCounter)
                        throw ex;
                    continue;
                }
                break;
            }

            return list;
        }

        /// <summary>
        /// Saves the whole list in one repository call and retries up to sqlRetryCounter times. The
        /// last failure is rethrown.
        /// </summary>
        private void SaveToSql(List<CountingArea> data)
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

        /// <summary>
        /// Builds one CountingArea per area element by matching child element names, so the order
        /// of the children does not matter. Unknown children are skipped, and a missing child
        /// leaves that property untouched by this loop.
        /// </summary>
        private List<CountingArea> ParseCountingArea(XmlNodeList areas)
        {
            var areaList = new List<CountingArea>();
            CountingArea area = null;

            foreach (XmlNode areaNode in areas)
            {
                area = new CountingArea("");
                foreach (XmlNode row in areaNode.ChildNodes)
                {
                    // Assigning InnerText changes the XML node itself, so the cached XmlDoc is
                    // altered too. For example, 'A1\r\n' becomes 'A1'.
                    row.InnerText = row.InnerText.Replace("\r", "");
                    row.InnerText = row.InnerText.Replace("\n", "");
                    switch (row.Name)
                    {
                        case "Inventory_Mask":
                            area.MaskId = row.InnerText;
                            break;
                        case "Area":
                            area.Id = row.InnerText;
                            break;
                        case "Area_Name":
                            area.AreaName = row.InnerText;
                            break;
                        case "Counted_by":
                            area.CountedBy = row.InnerText;
                            break;
                        default:
                            break;
                    }
                }
                areaList.Add(area);
            }
            return areaList;
        }
    }
}
