/*
 * Pulls vendor records page by page from a web service into a local SQLite import store. Replicate
 * picks a full or an update run from the last sync record, then loops. In each pass,
 * ReplicateVendors sends one request, retries failed calls and parses the reply into VendorDTOs,
 * and SaveToSql writes that page with its own retries. Progress is recorded after every page. The
 * last record key and the final flag come back by reference, so each request resumes where the
 * previous reply stopped.
 */
using GarriZo;
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    internal class VendorReplication : BaseReplication, IVendorReplication
    {
        private VendorImportRepository importRepository;

        public VendorReplication()
            : base()
        {
            importRepository = new VendorImportRepository();
        }

        public void Replicate(string storeId, string terminalId)
        {
            DataUpdateType dataUpdateType;
            string lastRecordKey = "";
            bool isFinal = false;
            // This page counter is zero only on the first page, which is what allows the wipe, and
            // it caps the run at 500 pages.
            int i = 0;
            TotalCount = 0;
            try
            {
                DataSync lastDataSync = LastDataSync(DataSyncCode.Vendor);
                // Update is chosen only after an initial replication has finished. With no sync
                // record, or with one whose initial run never completed, the whole set is
                // requested again.
                if (lastDataSync != null && lastDataSync.InitialReplicationDone)
                {
                    dataUpdateType = DataUpdateType.Update;
                }
                else
                {
                    dataUpdateType = DataUpdateType.Full;
                }

                if (lastDataSync != null)
                {
                    // A stored key is reused only when the last run was an update. If an
                    // interrupted full run left a key, the key is dropped and the full pull starts
                    // over from the first record.
                    if (lastDataSync.DataUpdateType == DataUpdateType.Full)
                    {
                        lastRecordKey = "";
                    }
                    else
                    {
                        lastRecordKey = lastDataSync.LastRecordKey;
                    }
                }
                do
                {
                    List<VendorDTO> vendors = ReplicateVendors(dataUpdateType, storeId, terminalId, ref lastRecordKey, ref isFinal);

                    TotalCount += vendors.Count();

                    // The wipe happens only on the first page of a full run with no sync record at
                    // all, and before that page is saved, so the saved page survives it. A
                    // restarted full run that already has a sync record keeps existing rows.
                    if (dataUpdateType == DataUpdateType.Full && i == 0 && lastDataSync == null)
                    {
                        //First import all my vendors and detect the ones that have been deleted by Navision
                        DeleteAll(); //Delete existing vendors as Navision haven't sent Action tag with value Delete
                    }

                    SaveToSql(vendors);
                    // Progress is stored after every page with the final flag false, so a failure
                    // mid-run leaves the latest key and running total behind.
                    SaveToDataSync(DataSyncCode.Vendor, vendors.Count(), TotalCount, lastRecordKey, dataUpdateType, false);
                    i++;
                }
                while (!isFinal && i < 500);

                // Marks this run as finished only when the final page came; the page cap is
                // reported by the exception that follows.
                SaveToDataSync(DataSyncCode.Vendor, TotalCount, TotalCount, lastRecordKey, dataUpdateType, isFinal);

                // Example: if the service never reports Final, the loop stops after the 500th
                // page, the non-final state is saved above, and this error is raised.
                if (!isFinal && i >= 500)
                {
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);
                }
            }
            catch (Exception ex)
            {
                string param = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                SaveToLog("VendorReplication.Replicate", param, ex);
                // Errors already of the inventory type, including the page-cap error, pass through
                // unchanged after logging; anything else is wrapped.
                if (ex is InventoryException)
                {
                    throw ex;
                }
                throw new InventoryException(InventoryErrorCode.Replication_ReplicateVendorError, ex);
            }
        }

        private List<VendorDTO> ReplicateVendors(DataUpdateType dataUpdateType, string storeId, string terminalId, ref string lastRecordKey, ref bool isFinal)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            XmlDocument doc = new XmlDocument();
            GarriZo.Inventory service = new GarriZo.Inventory();

            List<VendorDTO> vendors = null;

            string message = xmlCreator.CreateVendorDataRequestXML(dataUpdateType, lastRecordKey, terminal, store);

            for (int i = 1; i <= retryCounter; i++)
            {
                try
                {
                    string docBack = service.WebRequest(message);
                    doc = new XmlDocument();
                    doc.LoadXml(docBack);

                    HandleXmlFromNav(doc);

                    string final = ParseElement(doc.GetElementsByTagName("Final"));
                    isFinal = ToBool(final.ToLower());
                    // The key from this reply replaces the caller's key, so the next page request
                    // continues from it.
                    lastRecordKey = ParseElement(doc.GetElementsByTagName("Last_Record_Key"));

                    vendors = ParseVendors(doc.GetElementsByTagName("Vendor"));
                }
                catch (XmlException xex)
                {
                    throw xex;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter)
                    {
                        throw ex;
                    }
                    continue; //HTTP error, try again
                }
                break; //when no HTTP error
            }

            return vendors;
        }

        private void SaveToSql(List<VendorDTO> data)
        {
            // Each retry saves the whole page again.
            for (int i = 1; i <= sqlRetryCounter; i++)
            {
                try
                {
                    importRepository.Save(data);
                }
                catch (Exception ex)
                {
                    if (i == sqlRetryCounter)
                    {
                        throw ex;
                    }
                    continue; //SQLite error, try again
                }
                break; //when no SQLite error
            }
        }

        //HINT We will only do this at initial replication
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        private List<VendorDTO> ParseVendors(XmlNodeList vendors)
        {
            List<VendorDTO> parsedVendors = new List<VendorDTO>();

            VendorDTO vendor = null;

            foreach (XmlNode vendorNode in vendors)
            {
                vendor = new VendorDTO();

                // Child elements are matched by exact name. Others are ignored, and a missing
                // child leaves that property unset.
                foreach (XmlNode childNode in vendorNode.ChildNodes)
                {
                    switch (childNode.Name)
                    {
                        case "No.":
                            vendor.Id = childNode.InnerText;
                            break;
                        case "Name":
                            vendor.Name = childNode.InnerText;
                            break;
                        case "Action":
                            // Action is parsed ignoring case, and text that matches no
                            // VendorAction member throws.
                            vendor.Action = (VendorAction)Enum.Parse(typeof(VendorAction), childNode.InnerText, true);
                            break;
                    }
                }
                parsedVendors.Add(vendor);
            }

            // A reply with no Vendor elements yields an empty list, which is still saved and
            // counted as zero.
            return parsedVendors;
        }
    }
}
