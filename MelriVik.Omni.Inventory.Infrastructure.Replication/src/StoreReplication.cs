/*
 * Replaces the locally stored list of stores with the Store entries from the back-office
 * setup-data reply for a store, terminal and mobile device. Replicate fetches and parses before it
 * calls DeleteAll, then saves through the import repository and records a Full DataSync entry with
 * an empty key. ReplicateStores sends one request, retried up to retryCounter times, unless XmlDoc
 * already holds a document. ParseStores keeps only each store's number and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Utils;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    internal class StoreReplication : BaseReplication, IStoreReplication
    {
        private StoreImportRepository importRepository;
        /// <summary>
        /// When it is non-null, ReplicateStores parses it without a web request. It stays set after
        /// the first successful fetch, so later calls on this instance reuse it.
        /// </summary>
        public XmlDocument XmlDoc;

        public StoreReplication() : base() 
        {
            this.importRepository = new StoreImportRepository();
        }

        /// <summary>
        /// The fetch comes before DeleteAll, so a failed request or parse leaves the existing
        /// stores untouched. Errors are logged with all three ids before being rethrown.
        /// </summary>
        public void Replicate(string storeId, string terminalId, string mobileDeviceId)
        {
            // recursive control
            int level = 0;

            // recordsRemaining returned
            int recordsRemaining = 0;

            this.TotalCount = 0;

            try
            {
                do
                {
                    List<Store> data = ReplicateStores(storeId, terminalId, mobileDeviceId);

                    // Only for 1st call, get total count
                    if (level == 0) TotalCount = data.Count();

                    //if full replication clear current data
                    if (level == 0) DeleteAll();

                    //Add replicated data to db
                    SaveToSql(data);

                    //Update last replication time
                    SaveToDataSync(DataSyncCode.Store, data.Count(), TotalCount, "", DataUpdateType.Full);

                    level += 1;
                }
                while (recordsRemaining > 0 && level < 500);

                if (recordsRemaining > 0 && level >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);    // level of replication exceeded
                }
            }
            catch (Exception ex)
            {
                //log error
                string extraDetails = String.Format("storeId: {0} terminalId: {1} mobileDeviceId: {2}", storeId, terminalId, mobileDeviceId);
                SaveToLog("StoreReplication.Replicate", extraDetails, ex);

                if (ex is InventoryException)
                    throw ex;   //already handled, but we need to throw this for a log info msg
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateStaffError, ex);
            }
        }

        private List<Store> ReplicateStores(string storeId, string terminalId, string mobileDeviceId)
        {
            // Built with an empty id, and the requested id is then set through the Id property
            // before the request is created.
            Store store = new Store("");
            store.Id = storeId;

            Terminal terminal = new Terminal(terminalId);
            MobileDevice mobileDevice = new MobileDevice();
            mobileDevice.EncryptedUniqueIdAndMajorVersion = mobileDeviceId;

            GarriZo.Inventory inventory = new GarriZo.Inventory();

            List<Store> data = null;
            // Built once, outside the loop, so every retry sends the same request.
            string requestXml = xmlCreator.CreateSetupDataRequestXML(terminal, store, mobileDevice);
            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    //when full replication, saved xml from 1st call is in xmlDoc(when single replication xmlDoc is null since xml is returned from server)
                    if (XmlDoc == null)
                    {
                        // XmlDoc is kept only once the reply has loaded and carries no NAV error, so a
                        // failed reply is fetched again on the next retry.
                        string xmlString = inventory.WebRequest(requestXml);
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xmlString);
                        HandleXmlFromNav(doc);
                        XmlDoc = doc;
                    }

                    // Stores are read from every Store element at any depth of the reply.
                    data = ParseStores(XmlDoc.GetElementsByTagName("Store"));

                }
                catch (XmlException xmlEx)
                {
                    // Malformed XML is rethrown on the first attempt; only other errors are
                    // retried.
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
            return data;
        }

        /// <summary>
        /// Retries the same save up to sqlRetryCounter times and rethrows the last failure.
        /// </summary>
        private void SaveToSql(List<Store> data)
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

        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        #region ParseXml
        /// <summary>
        /// Creates one Store for each element, in document order. Only the No. and Name children
        /// are read, and all other children are ignored.
        /// </summary>
        private List<Store> ParseStores(XmlNodeList stores)
        {
            List<Store> storeList = new List<Store>();
            Store s = null;

            foreach (XmlNode item in stores)
            {
                s = new Store("");

                foreach (XmlNode element in item.ChildNodes)
                {
                    switch (element.Name)
                    {
                        case "No.":
                            s.Id = element.InnerText;
                            break;
                        case "Name":
                            s.Name = element.InnerText;
                            break;
                    }
                }
                storeList.Add(s);
            }
            return storeList;
        }
        #endregion
    }
}
