/*
 * Replaces the local menu header table with the menu headers found in the work-data reply from the
 * remote service. Replicate fetches and parses the headers, deletes the existing rows and saves
 * the new ones, then records a Full sync entry with an empty key. The reply comes from XmlDoc when
 * a caller has set it; otherwise it is requested once and kept there. Parsing edits the text of
 * the document's menu elements in place. recordsRemaining stays at 0, so the do-while body runs
 * once per call.
 */
using LSOmni.Contracts.Data.Inventory.Replication;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using GarriZo;
using System.Xml;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    internal class MenuHeadersReplication : BaseReplication, IMenuHeadersReplication
    {
        private MenuHeadersImportRepository importRepository;
        /// <summary>
        /// When a caller sets this to a loaded work-data reply, it is parsed directly and no
        /// request is sent.
        /// </summary>
        public XmlDocument XmlDoc;

        public MenuHeadersReplication()
        {
            importRepository = new MenuHeadersImportRepository();
        }

        public void Replicate(String storeId, String terminalId)
        {
            Int32 replicationCount = 0;
            Int32 recordsRemaining = 0;
            TotalCount = 0;

            try
            {
                do
                {
                    // Despite its name, ReplicateInventoryMasks returns the menu headers.
                    List<MenuHeader> data = ReplicateInventoryMasks(storeId, terminalId);       

                    if (replicationCount == 0)
                        TotalCount = data.Count();

                    // The delete comes after the fetch, so a failed request or parse keeps the
                    // current rows.
                    if (replicationCount == 0)
                        DeleteAll();

                    SaveToSql(data);
                    // Records this whole-list load as Full with an empty key, and the list's size
                    // as both the count and the total.
                    SaveToDataSync(DataSyncCode.MenuHeader, data.Count(), TotalCount, "", DataUpdateType.Full);
                    
                    replicationCount++;
                }
                while (recordsRemaining > 0 && replicationCount < 500);

                if (recordsRemaining > 0 && replicationCount >= 500)
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);
            }
            catch (Exception ex)
            {
                string input = string.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                SaveToLog("MenuHeadersReplication.Replicate", input, ex);

                // InventoryException is rethrown as it is; other failures are wrapped with the
                // menu-header error code.
                if (ex is InventoryException)
                    throw ex;
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateMenuHeaderError, ex);
            }
        }

        private List<MenuHeader> ReplicateInventoryMasks(String storeId, String terminalId)
        {
            Store store = new Store(storeId); //may throw exception
            Terminal terminal = new Terminal(terminalId); //may throw exception

            GarriZo.Inventory connection = new GarriZo.Inventory();
            List<MenuHeader> menuHeaders = null;

            // The work-data request is built once and sent unchanged on each attempt that still
            // has no document.
            string xml = xmlCreator.CreateWorkDataRequestXML(terminal, store);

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

                    // Every Inventory_Menus element in the document is parsed again on each
                    // attempt.
                    menuHeaders = ParseMenuHeaders(XmlDoc.GetElementsByTagName("Inventory_Menus"));
                }
                catch (XmlException ex)
                {
                    // XML errors are not retried.
                    throw ex;
                }
                catch (Exception ex)
                {
                    if (i == retryCounter)
                        throw ex;
                    else
                        continue;
                }
                break;
            }

            return menuHeaders;
        }

        private void SaveToSql(List<MenuHeader> data)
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
        /// Maps each element to a MenuHeader from its Code, Text and Bitmap children; other
        /// children are ignored.
        /// </summary>
        private List<MenuHeader> ParseMenuHeaders(XmlNodeList headers)
        {
            List<MenuHeader> menus = new List<MenuHeader>();
            MenuHeader menuHeader = null;

            foreach (XmlNode node in headers)
            {
                menuHeader = new MenuHeader("");

                foreach (XmlNode header in node.ChildNodes)
                {
                    // Assigning back to InnerText changes the shared XmlDoc itself, so a later
                    // reader of the same document sees the stripped text; "Count\r\nItems" becomes
                    // "CountItems".
                    header.InnerText = header.InnerText.Replace("\r", "");
                    header.InnerText = header.InnerText.Replace("\n", "");
                    switch (header.Name)
                    {
                        case "Code":
                            ((Entity)menuHeader).Id = header.InnerText;
                            break;
                        case "Text":
                            menuHeader.Title = header.InnerText;
                            break;
                        case "Bitmap":
                            menuHeader.Bitmap = header.InnerText;
                            break;
                    }
                }
                // A header is added even when none of its children matched.
                menus.Add(menuHeader);
            }

            return menus;
        }
    }
}
