/*
 * Builds the request messages sent to the inventory web service as XML strings. Every method
 * produces the same envelope: an XML declaration, then a Request root holding a Request_ID that
 * names the operation and a Request_Body. The body's children carry the terminal and store ids
 * plus fields specific to the operation. Customer and vendor requests also carry a resume key and
 * a full-or-update flag, setup requests add a device id and an application code, and work requests
 * carry only the two ids. Nothing is kept between calls, so one instance can build any number of
 * requests.
 */
using System.Xml;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    public class XMLCreator
    {
        /// <summary>
        /// This is only written by the constructor. It goes into each declaration as text and does
        /// not change how the returned string is encoded, since OuterXml returns a .NET string.
        /// </summary>
        private string wsEncoding;
        /// <summary>
        /// Each constant is the Request_ID of one builder method.
        /// </summary>
        private const string GetCustomerDataRequestId = "IM_GET_CUSTOMERS_DATA";
        private const string GetVendorDataRequestId = "IM_GET_VENDORS_DATA";
        private const string GetSetupDataRequestId = "IM_GET_SETUP_DATA";
        private const string GetWorkDataRequestId = "IM_GET_WORK_DATA";

        public XMLCreator()
        {
            wsEncoding = "utf-8";
        }

        public string CreateCustomerDataRequestXML(DataUpdateType dataUpdateType, string lastRecordKey, Terminal terminal, Store store)
        {
            XmlDocument doc = new XmlDocument();

            // Standalone is declared as no. The declaration is part of OuterXml, so the returned
            // text starts with it.
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", wsEncoding, "no");
            doc.AppendChild(xmldecl);

            XmlElement reqElem = doc.CreateElement("Request");
            doc.AppendChild(reqElem);

            XmlElement reqIdElem = doc.CreateElement("Request_ID");
            reqIdElem.InnerText = GetCustomerDataRequestId;
            reqElem.AppendChild(reqIdElem);

            XmlElement bodyElem = doc.CreateElement("Request_Body");
            reqElem.AppendChild(bodyElem);

            XmlElement hhtIdElem = doc.CreateElement("HHT_ID");
            // Ids are written through ToString, so a null terminal or store throws before any text
            // is returned.
            hhtIdElem.InnerText = terminal.Id.ToString();
            bodyElem.AppendChild(hhtIdElem);

            XmlElement storeNumElem = doc.CreateElement("Store_No");
            storeNumElem.InnerText = store.Id.ToString();
            bodyElem.AppendChild(storeNumElem);

            XmlElement lastRecordKeyElem = doc.CreateElement("Last_Record_Key");
            // The key is copied unchanged; the caller decides whether it holds a resume point or
            // is empty.
            lastRecordKeyElem.InnerText = lastRecordKey;
            bodyElem.AppendChild(lastRecordKeyElem);

            XmlElement dataAction = doc.CreateElement("Data_Action");

            // Full is sent as All; every other value is sent as Update.
            if (dataUpdateType == DataUpdateType.Full)
            {
                dataAction.InnerText = "All";
            }
            else
            {
                dataAction.InnerText = "Update";
            }

            bodyElem.AppendChild(dataAction);

            // Example: for terminal 7 and store 12 the result is the declaration followed by
            // <Request><Request_ID>IM_GET_CUSTOMERS_DATA</Request_ID><Request_Body><HHT_ID>7</HHT_ID><Store_No>12</Store_No>,
            // with Last_Record_Key and Data_Action last.
            return doc.OuterXml;
        }

        /// <summary>
        /// This builds the same body as the customer request with a different Request_ID.
        /// VendorReplication.ReplicateVendors calls it once per page, feeding back the key from the
        /// previous reply.
        /// </summary>
        public string CreateVendorDataRequestXML(DataUpdateType dataUpdateType, string lastRecordKey, Terminal terminal, Store store)
        {
            XmlDocument doc = new XmlDocument();

            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", wsEncoding, "no");
            doc.AppendChild(xmldecl);

            XmlElement reqElem = doc.CreateElement("Request");
            doc.AppendChild(reqElem);

            XmlElement reqIdElem = doc.CreateElement("Request_ID");
            reqIdElem.InnerText = GetVendorDataRequestId;
            reqElem.AppendChild(reqIdElem);

            XmlElement bodyElem = doc.CreateElement("Request_Body");
            reqElem.AppendChild(bodyElem);

            XmlElement hhtIdElem = doc.CreateElement("HHT_ID");
            hhtIdElem.InnerText = terminal.Id.ToString();
            bodyElem.AppendChild(hhtIdElem);

            XmlElement storeNumElem = doc.CreateElement("Store_No");
            storeNumElem.InnerText = store.Id.ToString();
            bodyElem.AppendChild(storeNumElem);

            XmlElement lastRecordKeyElem = doc.CreateElement("Last_Record_Key");
            lastRecordKeyElem.InnerText = lastRecordKey;
            bodyElem.AppendChild(lastRecordKeyElem);

            XmlElement dataAction = doc.CreateElement("Data_Action");

            // The mapping is the same as in the customer request: Full gives All, so a vendor run
            // that has not finished its initial replication always asks for All.
            if (dataUpdateType == DataUpdateType.Full)
            {
                dataAction.InnerText = "All";
            }
            else
            {
                dataAction.InnerText = "Update";
            }

            bodyElem.AppendChild(dataAction);

            return doc.OuterXml;
        }

        public string CreateSetupDataRequestXML(Terminal terminal, Store store, MobileDevice mobileDevice)
        {
            XmlDocument doc = new XmlDocument();

            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", wsEncoding, "no");
            doc.AppendChild(xmldecl);

            XmlElement reqElem = doc.CreateElement("Request");
            doc.AppendChild(reqElem);

            XmlElement reqIdElem = doc.CreateElement("Request_ID");
            reqIdElem.InnerText = GetSetupDataRequestId;
            reqElem.AppendChild(reqIdElem);

            XmlElement bodyElem = doc.CreateElement("Request_Body");
            reqElem.AppendChild(bodyElem);

            XmlElement hhtIdElem = doc.CreateElement("HHT_ID");
            hhtIdElem.InnerText = terminal.Id.ToString();
            bodyElem.AppendChild(hhtIdElem);

            XmlElement storeNumElem = doc.CreateElement("Store_No");
            storeNumElem.InnerText = store.Id.ToString();
            bodyElem.AppendChild(storeNumElem);

            XmlElement deviceUniqueId = doc.CreateElement("Device_Unique_ID");
            // The device value is copied as stored on the MobileDevice; nothing is computed here.
            deviceUniqueId.InnerText = mobileDevice.EncryptedUniqueIdAndMajorVersion;
            bodyElem.AppendChild(deviceUniqueId);

            XmlElement appId = doc.CreateElement("App_ID");
            // The application code is fixed and sent on every setup request.
            appId.InnerText = "INV";
            bodyElem.AppendChild(appId);

            return doc.OuterXml;
        }

        /// <summary>
        /// There is no resume key or update flag, so each call sends the same body for a given
        /// terminal and store.
        /// </summary>
        public string CreateWorkDataRequestXML(Terminal terminal, Store store)
        {
            XmlDocument doc = new XmlDocument();

            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", wsEncoding, "no");
            doc.AppendChild(xmldecl);

            XmlElement reqElem = doc.CreateElement("Request");
            doc.AppendChild(reqElem);

            XmlElement reqIdElem = doc.CreateElement("Request_ID");
            reqIdElem.InnerText = GetWorkDataRequestId;
            reqElem.AppendChild(reqIdElem);

            XmlElement bodyElem = doc.CreateElement("Request_Body");
            reqElem.AppendChild(bodyElem);

            XmlElement hhtIdElem = doc.CreateElement("HHT_ID");
            hhtIdElem.InnerText = terminal.Id.ToString();
            bodyElem.AppendChild(hhtIdElem);

            XmlElement storeNumElem = doc.CreateElement("Store_No");
            storeNumElem.InnerText = store.Id.ToString();
            bodyElem.AppendChild(storeNumElem);

            return doc.OuterXml;
        }
    }
}
