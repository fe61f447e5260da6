/*
 * Pulls the inventory menu lines for a store and terminal from the back-office web service, parses
 * them from the reply XML and replaces the local copy with them. Replicate drives one pass.
 * ReplicateInventoryMasks fetches the reply, or reuses XmlDoc, and turns each Inventory_Menu_Lines
 * element into a MenuLine. DeleteAll then empties the import table, SaveToSql writes the new rows
 * and SaveToDataSync records the sync. The web step and the database step each have their own
 * retry loop, sized by retryCounter and sqlRetryCounter from the base class. Once XmlDoc holds a
 * document, this instance makes no further web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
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
    class MenuLinesReplication : BaseReplication, IMenuLinesReplication
    {
        /// <summary>
        /// Created in the constructor and used for both the wipe and the insert, so both act on the
        /// same import store.
        /// </summary>
        private MenuLinesImportRepository importRepository;
        /// <summary>
        /// Public, so a caller can set it to XML it already has; when it is non-null,
        /// ReplicateInventoryMasks parses it instead of calling the server. Nothing in this class
        /// clears it, so later calls on the same instance parse the same document.
        /// </summary>
        public XmlDocument XmlDoc;

        public MenuLinesReplication() : base() 
        {
            this.importRepository = new MenuLinesImportRepository();
        }

        /// <summary>
        /// Replaces all local menu lines with the server's current set and writes one DataSync
        /// entry of type Full with an empty record key. The fetch and parse run before DeleteAll,
        /// so an error in either leaves the existing rows in place.
        /// </summary>
        public void Replicate(string storeId, string terminalId)
        {
            // recursive control
            int level = 0;

            // recordsRemaining returned
            int recordsRemaining = 0;

            // Reset so that a count from an earlier run on this instance is not reported with this
            // one.
            this.TotalCount = 0;

            try
            {
                do
                {
                    // Throws once every retry has failed; the catch below logs the error and wraps
                    // it unless it is already an InventoryException.
                    List<MenuLine> data = ReplicateInventoryMasks(storeId, terminalId);

                    // Only for 1st call, get total count
                    if (level == 0) TotalCount = data.Count();

                    //if full replication clear current menu
                    if (level == 0) DeleteAll();

                    //Add replicated data to db
                    SaveToSql(data);

                    //Update last replication time
                    SaveToDataSync(DataSyncCode.MenuLine, data.Count(), TotalCount, "", DataUpdateType.Full);

                    // recordsRemaining stays 0 in this method, so the loop condition below ends
                    // the loop after the first pass.
                    level += 1;
                }
                while (recordsRemaining > 0 && level < 500);

                if (recordsRemaining > 0 && level >= 500)
                {
                    // This is raised as an InventoryException, so the catch below rethrows it as is
                    // and does not wrap it in Replication_ReplicateMenuLinesError.
                    throw new InventoryException(InventoryErrorCode.Replication_BatchSizeToSmallError, null);    // level of replication exceeded
                }
            }
            catch (Exception ex)
            {
                //log error
                string extraDetails = String.Format("storeId: {0} terminalId: {1}", storeId, terminalId);
                // Every failure is logged with the store and terminal before it is rethrown. This
                // includes the exception raised above.
                SaveToLog("MenuLinesReplication.Replicate", extraDetails, ex);

                if (ex is InventoryException)
                    throw ex;   //already handled, but we need to throw this for a log info msg
                else
                    throw new InventoryException(InventoryErrorCode.Replication_ReplicateMenuLinesError, ex);
            }
        }

        /// <summary>
        /// Builds the work-data request for the terminal and store, then tries up to retryCounter
        /// times to obtain and parse the reply. An XmlException is rethrown at once without a
        /// retry. Other exceptions move on to the next attempt, and the last one is rethrown. If
        /// retryCounter is zero or less, the loop body never runs and null is returned.
        /// </summary>
        private List<MenuLine> ReplicateInventoryMasks(string storeId, string terminalId)
        {
            Store store = new Store(storeId);
            Terminal terminal = new Terminal(terminalId);


            GarriZo.Inventory inventory = new GarriZo.Inventory();

            List<MenuLine> data = null;
            // Built once, outside the loop, so every retry sends the same request.
            string requestXml = xmlCreator.CreateWorkDataRequestXML(terminal, store);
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

                    // Runs on every attempt, including when XmlDoc was set by the caller or by an
                    // earlier call.
                    data = ParseMenuLines(XmlDoc.GetElementsByTagName("Inventory_Menu_Lines"));

                }
                catch (XmlException xmlEx)
                {
                    // This handler comes before the general one, so an XmlException, for example
                    // from LoadXml on a reply that is not XML, ends the method on the first
                    // attempt.
                    throw xmlEx;
                }
                catch (Exception exc)
                {
                    // Example with retryCounter 3: failures on attempts 1 and 2 continue, and a
                    // failure on attempt 3 is rethrown.
                    if (i == retryCounter)
                    {
                        throw exc;
                    }
                    else
                    {
                        continue;
                    }
                }
                // Reached only after a successful parse, and it stops any further attempts.
                break;
            }
            return data;
        }

        /// <summary>
        /// Saves the whole batch through the repository, retrying up to sqlRetryCounter times. Each
        /// retry saves the same list again, and only the last failure is rethrown.
        /// </summary>
        private void SaveToSql(List<MenuLine> data)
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

        /// <summary>
        /// Clears the import table; Replicate calls it only on the first pass, after the fetch and
        /// before the save.
        /// </summary>
        internal void DeleteAll()
        {
            importRepository.DeleteAll();
        }

        #region ParseXml
        /// <summary>
        /// Makes one MenuLine for each Inventory_Menu_Lines element, in document order, even if the
        /// element has no known children. Children with unlisted names leave the property as the
        /// MenuLine constructor set it, and a repeated child name overwrites the earlier value.
        /// </summary>
        private List<MenuLine> ParseMenuLines(XmlNodeList lines)
        {
            List<MenuLine> menuLines = new List<MenuLine>();
            MenuLine menuLine = null;

            foreach (XmlNode item in lines)
            {
                menuLine = new MenuLine();

                foreach (XmlNode element in item.ChildNodes)
                {
                    // Carriage returns and line feeds are removed by writing the text back into
                    // the node, so the cached XmlDoc itself is changed; a value of "A\r\nB"
                    // becomes "AB".
                    element.InnerText = element.InnerText.Replace("\r", "");
                    element.InnerText = element.InnerText.Replace("\n", "");

                    switch (element.Name)
                    {
                        case "Menu_Code":
                            menuLine.MenuID = element.InnerText;
                            break;
                        // Names are matched exactly and case-sensitively, including the trailing
                        // dot in names such as Line_No.
                        case "Line_No.":
                            menuLine.LineId = element.InnerText;
                            break;
                        case "Text":
                            menuLine.Text = element.InnerText;
                            break;
                        // Line_Type fills CodeType, while Code_Type further down fills
                        // OriginalCodeType.
                        case "Line_Type":
                            menuLine.CodeType = element.InnerText;
                            break;
                        case "Code":
                            menuLine.Code = element.InnerText;
                            break;
                        case "Bitmap":
                            menuLine.Bitmap = element.InnerText;
                            break;
                        case "Status":
                            menuLine.Status = element.InnerText;
                            break;
                        case "Code_Type":
                            menuLine.OriginalCodeType = element.InnerText;
                            break;
                        case "Mask_Type":
                            menuLine.MaskType = element.InnerText;
                            break;
                        case "Mask_Group":
                            menuLine.MaskGroupId = element.InnerText;
                            break;
                        case "Mask_No.":
                            menuLine.MaskId = element.InnerText;
                            break;
                        case "Location_Code":
                            menuLine.LocationCode = element.InnerText;
                            break;
                        case "Vendor_No.":
                            menuLine.VendorId = element.InnerText;
                            break;
                        case "Customer_No.":
                            menuLine.CustomerId = element.InnerText;
                            break;
                        case "Card_View_Code":
                            menuLine.CardView = element.InnerText;
                            break;
                        case "Item_No.":
                            menuLine.ItemNo = element.InnerText;
                            break;
                    }
                }
         
                menuLines.Add(menuLine);
            }
            return menuLines;
        }
        #endregion
    }
}
