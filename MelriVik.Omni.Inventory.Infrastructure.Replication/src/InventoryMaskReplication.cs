/*
 * Downloads the inventory masks for one store and terminal as a single XML work-data reply from
 * GarriZo.Inventory and replaces the local mask import table with them. Replicate fetches and
 * parses the masks, clears the table on the first batch, saves the rows with retries and records a
 * data sync. The loaded reply is cached in the public XmlDoc field. Once that field is set,
 * further fetches on the instance reuse that document instead of calling the service. Errors are
 * logged with the store and terminal ids and surface as an InventoryException, with any
 * non-inventory exception wrapped in a mask-specific code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    class InventoryMaskReplication : BaseReplication, IInventoryMaskReplication
    {
        /// <summary>
        /// Created once per instance in the constructor; it handles both the clear and the save.
        /// </summary>
        private InventoryMasksImportRepository importRepository;
        /// <summary>
        /// Null until a reply has loaded and passed HandleXmlFromNav. When it is set from outside
        /// or by an earlier call, no request is sent and that document is parsed.
        /// </summary>
        public XmlDocument XmlDoc;

        public InventoryMaskReplication()
        {
            importRepository = new InventoryMasksImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            var batchCounter = 0;
            int totalRecordsRemaining = 0;
            // Reset so a reused instance starts its count from zero.
            TotalCount = 0;

            try
            {
                
                do
                {
                    List<InventoryMaskDTO> data = ReplicateInventoryMasks(storeId, terminalId);

                    if (batchCounter == 0)
                    {
                        // The first batch size is the total written to the data sync record.
                        TotalCount = data.Count();
                    }

                    if (batchCounter == 0)
                    {
                        // Runs only after the fetch and parse have returned, so a failed download
                        // leaves the existing masks untouched.
                        DeleteAll();
                    }

                    SaveToSql(data);
                    // The sync is always recorded as Full with an empty key, because masks are
                    // reloaded in full on every run.
                    SaveToDataSync(DataSyncCode.Mask, data.Count(), TotalCount, "", DataUpdateType.Full);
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
                SaveToLog("InventoryMaskReplication.Replicate", extraErrorMessage, ex);

                // InventoryExceptions pass through unchanged; any other exception is wrapped as
                // Replication_ReplicateInventoryMaskError after it has been logged.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                else
                {
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateInventoryMaskError, ex);
                }
            }
        }
        
        /// <summary>
        /// Builds one work-data request and tries up to retryCounter times to load and parse it. If
        /// retryCounter is below one, no request is made and null is returned.
        /// </summary>
        private List<InventoryMaskDTO> ReplicateInventoryMasks(string storeId, string terminalId)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            GarriZo.Inventory request = new GarriZo.Inventory();
            List<InventoryMaskDTO> list = null;

            // Built before the loop, so each retry sends the same request.
            var xmlRequest = xmlCreator.CreateWorkDataRequestXML(terminal, store);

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

                    // Parsing runs on every attempt against XmlDoc, whether it was just loaded or
                    // cached before.
                    list = ParseInventoryMasks(XmlDoc.GetElementsByTagName("Inventory_Masks"));
                    
                }
                catch (XmlException exc)
                {
                    // LoadXml raises XmlException for malformed text; it is rethrown without
                    // further attempts.
                    throw exc;
                }
                catch (Exception ex)
                {
                    // Other failures are retried, and only the last attempt's exception is
                    // rethrown.
                    if (i == retryCounter)
                        throw ex;
                    continue;
                }
                break;
            }
            
            return list;
        }

        /// <summary>
        /// Writes the whole list in one Save call, retried up to sqlRetryCounter times; the last
        /// exception is rethrown.
        /// </summary>
        private void SaveToSql(List<InventoryMaskDTO> data)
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
        /// Called by Replicate on the first batch, before the new masks are saved.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        /// <summary>
        /// Builds one InventoryMaskDTO per Inventory_Masks element by matching each child's name,
        /// so child order does not matter. Children that are not listed are skipped, and a missing
        /// child leaves that property unset by this loop.
        /// </summary>
        private List<InventoryMaskDTO> ParseInventoryMasks(XmlNodeList masks)
        {
            var maskLines = new List<InventoryMaskDTO>();
            InventoryMaskDTO maskLine = null;

            foreach (XmlNode maskNode in masks)
            {
                maskLine = new InventoryMaskDTO();
                foreach (XmlNode row in maskNode.ChildNodes)
                {
                    // Setting InnerText rewrites the node in the cached XmlDoc, so later parses of
                    // the same document see the stripped text. For example, 'MAIN\r\n' becomes
                    // 'MAIN'.
                    row.InnerText = row.InnerText.Replace("\r", "");
                    row.InnerText = row.InnerText.Replace("\n", "");
                    switch (row.Name)
                    {
                        // The Seq._No. element, not a field named Id, supplies the mask's Id.
                        case "Seq._No.":
                            maskLine.Id = row.InnerText;
                            break;
                        case "Description":
                            maskLine.Description = row.InnerText;
                            break;
                        case "Store_No.":
                            maskLine.StoreId = row.InnerText;
                            break;
                        case "Location":
                            maskLine.Location = row.InnerText;
                            break;
                        case "Entry_Type":
                            maskLine.Type = row.InnerText;
                            break;
                        case "Unit":
                            maskLine.Unit = row.InnerText;
                            break;
                        case "Vendor_No.":
                            maskLine.VendorId = row.InnerText;
                            break;
                        case "Document_Group":
                            // Document_Group is stored as MaskGroupID.
                            maskLine.MaskGroupID = row.InnerText;
                            break;
                        case "Use_Area":
                            maskLine.UseArea = row.InnerText;
                            break;
                        case "Type_of_Entering":
                            maskLine.TypeOfEntering = row.InnerText;
                            break;
                        case "Quantity_Method":
                            maskLine.QuantityMethod = row.InnerText;
                            break;
                        // Quick-default_Quantity is kept as text and is not converted to a number
                        // here.
                        case "Quick-default_Quantity":
                            maskLine.QuickDefaultQuantity = row.InnerText;
                            break;
                        case "Reason_Code":
                            maskLine.ReasonCode = row.InnerText;
                            break;
                        case "Search_for_Item_by":
                            maskLine.SearchForItemBy = row.InnerText;
                            break;
                        case "Product_Group_Filter":
                            maskLine.ProductGroupFilter = row.InnerText;
                            break;
                        default:
                            break;
                    }
                }
                maskLines.Add(maskLine);
            }
            return maskLines;
        }
    }
}
