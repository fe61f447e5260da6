/*
 * Replaces the locally stored POS terminals with the POS_Terminal entries from the back-office
 * setup-data reply, and registers a device against a terminal. Replicate fetches and parses
 * through ReplicateTerminals, which reuses XmlDoc when it is set. It then clears the import table
 * with DeleteAll, saves the new list and records a Full DataSync entry. Registration asks the
 * web-service terminal repository for a license key and stores either that key or a trial license
 * in local settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using System.Xml;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain.Utils;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    public class TerminalReplication : BaseReplication, ITerminalReplication
    {
        private TerminalImportRepository importRepository;
        /// <summary>
        /// Used only by Registration, to save a trial license when no key comes back.
        /// </summary>
        private SystemSettingsRepository systemSettingsRepository;
        /// <summary>
        /// Reused in place of a web request once set; nothing in this class clears it.
        /// </summary>
        public XmlDocument XmlDoc;

        public TerminalReplication()
            : base()
        {
            this.importRepository = new TerminalImportRepository();
            this.systemSettingsRepository = new SystemSettingsRepository();
        }

        /// <summary>
        /// The reply is fetched and parsed before the old terminals are deleted, so a failed fetch
        /// keeps the current rows. recordsRemaining stays 0, so the loop runs once.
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
                    List<Terminal> data = ReplicateTerminals(storeId, terminalId, mobileDeviceId);

                    // Only for 1st call, get total count
                    if (level == 0) TotalCount = data.Count();

                    //if full replication clear current data
                    if (level == 0) DeleteAll();

                    //Add replicated data to db
                    SaveToSql(data);

                    //Update last replication time
                    SaveToDataSync(DataSyncCode.Terminal, data.Count(), TotalCount, "", DataUpdateType.Full);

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
                SaveToLog("TerminalReplication.Replicate", extraDetails, ex);

                if (ex is InventoryException)
                    throw ex;   //already handled, but we need to throw this for a log info msg
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateTerminalError, ex);
            }
        }

        /// <summary>
        /// Sends the setup-data request for the terminal, store and device, retrying up to
        /// retryCounter times. XmlException is rethrown at once, other errors only on the last
        /// attempt, and null is returned if retryCounter is zero or less.
        /// </summary>
        private List<Terminal> ReplicateTerminals(string storeId, string terminalId, string mobileDeviceId)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);
            MobileDevice mobileDevice = new MobileDevice();
            mobileDevice.EncryptedUniqueIdAndMajorVersion = mobileDeviceId;

            GarriZo.Inventory inventory = new GarriZo.Inventory();

            List<Terminal> data = null;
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

                    // POS_Terminal elements are matched at any depth of the reply.
                    data = ParseTerminals(XmlDoc.GetElementsByTagName("POS_Terminal"));
  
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
            return data;
        }

        /// <summary>
        /// Saves the same list on each attempt, up to sqlRetryCounter attempts, and rethrows only
        /// the last failure.
        /// </summary>
        private void SaveToSql(List<Terminal> data)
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
        /// Creates one Terminal for each POS_Terminal element, starting from new Terminal("");
        /// children with other names are skipped, and a missing child leaves the constructor's
        /// value.
        /// </summary>
        private List<Terminal> ParseTerminals(XmlNodeList terminals)
        {
            List<Terminal> terminalList = new List<Terminal>();
            Terminal t = null;

            foreach (XmlNode item in terminals)
            {
                t = new Terminal("");

                foreach (XmlNode element in item.ChildNodes)
                {
                    switch (element.Name)
                    {
                        case "No.":
                            t.Id = element.InnerText;
                            break;
                        case "Description":
                            t.Description = element.InnerText;
                            break;
                        case "Inventory_Main_Menu":
                            t.InventoryMainMenuId = element.InnerText;
                            break;
                        case "Show_Numberpad":
                            // The flag text is converted to bool by NavConverter.ToBool; the other
                            // fields stay strings.
                            t.ShowNumpad = NavConverter.ToBool(element.InnerText);
                            break;
                        // Each parsed terminal carries the license key from the setup reply, while
                        // Registration stores its key through a separate InsertLicenseKey call.
                        case "Device_License_Key":
                            t.LicenseKey = element.InnerText;
                            break;
                    }
                }
                terminalList.Add(t);
            }
            return terminalList;
        }
        #endregion

        /// <summary>
        /// Registers the device id for the terminal through the web-service terminal repository and
        /// returns the key it gives back. A usable key is written against the terminal id in the
        /// import repository.
        /// </summary>
        public string Registration(string terminalId, string uniqueDeviceId)
        {
            var registrator = new Data.WS.Terminal.TerminalRepository();
            string licenseKey = registrator.Registration(terminalId, uniqueDeviceId);

            // A null, empty or whitespace key counts as no key. The trial license is saved
            // instead, and the blank value is still returned to the caller.
            if (!string.IsNullOrWhiteSpace(licenseKey))
            {
                importRepository.InsertLicenseKey(terminalId, licenseKey);
            }
            else
            {
                systemSettingsRepository.SaveTrialLicenseKey();
            }

            return licenseKey;
        }
    }
}
