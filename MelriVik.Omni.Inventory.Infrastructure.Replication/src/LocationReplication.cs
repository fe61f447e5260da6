/*
 * Replaces the local inventory location table with the locations in a setup-data reply from the
 * remote service. Replicate fetches and parses the reply, then deletes the existing rows, saves
 * the new list and records one Full sync entry. The reply is held in the public XmlDoc. When a
 * caller has set it to a document already fetched, no request is made and only parsing runs;
 * otherwise the request is sent and the loaded document is kept there. recordsRemaining is never
 * changed from 0, so the do-while body runs once per call.
 */
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    internal class LocationReplication : BaseReplication, ILocationReplication
    {        
        private InventoryLocationsImportRepository importRepository;
        /// <summary>
        /// A non-null document set before Replicate is reused as it is; ReplicateStores fills it
        /// only when it is null.
        /// </summary>
        public XmlDocument XmlDoc;

        public LocationReplication()
        {
            importRepository = new InventoryLocationsImportRepository();
        }

        public void Replicate(String storeId, String terminalId, String mobileDeviceId)
        {
            Int32 replicationCount = 0;
            Int32 recordsRemaining = 0;
            TotalCount = 0;

            try
            {
                do
                {
                    List<Location> data = ReplicateStores(storeId, terminalId, mobileDeviceId);       

                    // TotalCount is the size of the one list fetched in this call.
                    if (replicationCount == 0)
                        TotalCount = data.Count();

                    // Because the delete follows the fetch, a failed request or parse leaves the
                    // existing rows in place; a save that fails after the delete does not restore
                    // them.
                    if (replicationCount == 0)
                        DeleteAll(); 

                    SaveToSql(data);                                
                    // An empty key and Full are stored because locations are always replaced as a
                    // whole.
                    SaveToDataSync(DataSyncCode.Location, data.Count(), TotalCount, "", DataUpdateType.Full);    

                    replicationCount++;
                }
                while (recordsRemaining > 0 && replicationCount < 500);

                if (recordsRemaining > 0 && replicationCount >= 500)
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);
            }
            catch (Exception ex)
            {
                // The log input records the store and terminal only, not the device id.
                string input = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                SaveToLog("LocationReplication.Replicate", input, ex);

                // InventoryException passes through after logging; any other exception is wrapped
                // with the location error code.
                if (ex is InventoryException)
                    throw ex;
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateLocationError, ex);
            }
        }

        /// <summary>
        /// Builds the request for the given store, terminal and device, then reads the location
        /// list from XmlDoc, fetching the reply first if XmlDoc is null.
        /// </summary>
        private List<Location> ReplicateStores(String storeId, String terminalId, String mobileDeviceId)
        {
            // Building these objects can throw before any request is made. That exception is
            // wrapped as Replication_ReplicateLocationError.
            Store store = new Store(storeId); //may throw exception
            Terminal terminal = new Terminal(terminalId); //may throw exception
            MobileDevice device = new MobileDevice();
            device.EncryptedUniqueIdAndMajorVersion = mobileDeviceId; //may throw exception

            GarriZo.Inventory connection = new GarriZo.Inventory();
            List<Location> inventoryLocations = null;

            // The request XML is built once, before the retry loop, so every retry sends the same
            // request.
            string xml = xmlCreator.CreateSetupDataRequestXML(terminal, store, device);

            for (var i = 1; i <= retryCounter; i++)
            {
                try
                {
                    if (XmlDoc == null)
                    {
                        // XmlDoc is kept only once the reply has loaded and carries no NAV error, so a
                        // failed reply is fetched again on the next retry.
                        string s = connection.WebRequest(xml);
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(s);                     
                        HandleXmlFromNav(doc);    //Check for server version and Nav Errors
                        XmlDoc = doc;
                    }

                    // Parsing runs on each attempt and reads every Inventory_Location_List element
                    // anywhere in the document.
                    inventoryLocations = ParseInventoryLocations(XmlDoc.GetElementsByTagName("Inventory_Location_List"));
                }
                catch (XmlException ex)
                {
                    // An XmlException, such as from a reply that fails to load, is rethrown
                    // without retrying.
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Other failures are retried, and the failure of the last attempt is rethrown.
                    if (i == retryCounter)
                        throw ex;
                    else
                        continue;
                }
                break;
            }

            return inventoryLocations;
        }

        private void SaveToSql(List<Location> data)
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

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        /// <summary>
        /// Builds one Location per element from its child elements; children with other names are
        /// ignored, and a missing child leaves that property as the Location constructor set it.
        /// </summary>
        private List<Location> ParseInventoryLocations(XmlNodeList inventory_locations)
        {
            List<Location> locationList = new List<Location>();
            Location location = null;

            foreach (XmlNode node in inventory_locations)
            {
                location = new Location("");

                foreach (XmlNode inventoryLocation in node.ChildNodes)
                {
                    switch (inventoryLocation.Name)
                    {
                        // Element names are matched exactly, including the trailing dot in
                        // "Store_No.".
                        case "Store_No.":
                            location.StoreNumber = inventoryLocation.InnerText;
                            break;
                        case "Type":
                            location.Type = inventoryLocation.InnerText;
                            break;
                        case "Location_Code":
                            location.Code = inventoryLocation.InnerText;
                            break;
                        case "Location_Name":
                            location.Name = inventoryLocation.InnerText;
                            break;
                    }
                }

                // Every element yields a Location, even one with no recognised children.
                locationList.Add(location);
            }

            return locationList;
        }

    }
}
