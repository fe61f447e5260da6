/*
 * Replaces the locally stored staff records with those in the setup-data reply that the
 * back-office web service returns for a store, terminal and mobile device. Replicate runs one
 * pass. ReplicateStaff builds the setup-data request, fetches and checks the reply unless XmlDoc
 * already holds one, and maps each Staff element to a Staff object. DeleteAll then clears the
 * import table, SaveToSql inserts the list and SaveToDataSync records a Full sync. Failures are
 * logged with the three ids and rethrown as InventoryException.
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
    internal class StaffReplication : BaseReplication, IStaffReplication
    {
        private StaffImportRepository importRepository;
        /// <summary>
        /// When it is set, by the caller or by an earlier successful fetch, no request is made and
        /// this document is parsed instead. Nothing in this class resets it.
        /// </summary>
        public XmlDocument XmlDoc;

        public StaffReplication() : base() 
        {
            this.importRepository = new StaffImportRepository();
        }

        /// <summary>
        /// The new list is fetched before the old rows are deleted, so an error in the fetch or
        /// parse leaves the existing staff in place.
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
                    // The reply holds every staff record at once, so the TotalCount taken below
                    // equals the size of this list.
                    List<Staff> data = ReplicateStaff(storeId, terminalId, mobileDeviceId);

                    // Only for 1st call, get total count
                    if (level == 0) TotalCount = data.Count();

                    //if full replication clear current data
                    if (level == 0) DeleteAll();

                    //Add replicated data to db
                    SaveToSql(data);

                    //Update last replication time
                    SaveToDataSync(DataSyncCode.Staff, data.Count(), TotalCount, "", DataUpdateType.Full);

                    // recordsRemaining stays 0 in this method, so the loop ends after the first
                    // pass.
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
                // The mobile device id goes into the log text along with the store and terminal
                // ids.
                SaveToLog("StaffReplication.Replicate", extraDetails, ex);

                if (ex is InventoryException)
                    throw ex;   //already handled, but we need to throw this for a log info msg
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateStaffError, ex);
            }
        }

        /// <summary>
        /// Wraps the ids in domain objects for the request builder; the device id is passed
        /// unchanged as EncryptedUniqueIdAndMajorVersion.
        /// </summary>
        private List<Staff> ReplicateStaff(string storeId, string terminalId, string mobileDeviceId)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            MobileDevice mobileDevice = new MobileDevice();
            mobileDevice.EncryptedUniqueIdAndMajorVersion = mobileDeviceId;

            GarriZo.Inventory inventory = new GarriZo.Inventory();

            List<Staff> data = null;
            // Built once, before the retry loop, so every attempt sends the same request.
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

                    // GetElementsByTagName matches Staff elements at any depth of the reply.
                    data = ParseStaff(XmlDoc.GetElementsByTagName("Staff"));

                }
                catch (XmlException xmlEx)
                {
                    // A reply that is not well-formed XML ends the method at once, with no retry.
                    throw xmlEx;
                }
                catch (Exception exc)
                {
                    // Only the last failed attempt is rethrown; earlier failures go on to the next
                    // attempt.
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
        /// Saves the whole list on each attempt, up to sqlRetryCounter attempts, and rethrows only
        /// the last failure.
        /// </summary>
        private void SaveToSql(List<Staff> data)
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
        /// Makes one Staff for each Staff element, starting from new Staff(""), so an element
        /// without an ID child keeps the id that constructor sets. Text is used as it stands, with
        /// no newline removal, and unlisted child names are ignored.
        /// </summary>
        private List<Staff> ParseStaff(XmlNodeList staff)
        {
            List<Staff> staffList = new List<Staff>();
            Staff s = null;

            foreach (XmlNode item in staff)
            {
                s = new Staff("");

                foreach (XmlNode element in item.ChildNodes)
                {
                    switch (element.Name)
                    {
                        case "ID":
                            s.Id = element.InnerText;
                            break;
                        case "Password":
                            s.Password = element.InnerText;
                            break;
                        case "First_Name":
                            s.FirstName = element.InnerText;
                            break;
                        case "Last_Name":
                            s.LastName = element.InnerText;
                            break;
                        case "Store_No.":
                            // Each staff entry gets its own Store object, holding only the store
                            // number.
                            s.Store = new Store(element.InnerText);
                            break;
                        case "Inventory_Active":
                            // Converted to bool by NavConverter.ToBool; every other field is kept
                            // as a string.
                            s.InventoryActive = NavConverter.ToBool(element.InnerText);
                            break;
                        case "Inventory_Main_Menu":
                            s.InventoryMainMenuId = element.InnerText;
                            break;
                    }
                }
                staffList.Add(s);
            }
            return staffList;
        }
        #endregion
    }
}
