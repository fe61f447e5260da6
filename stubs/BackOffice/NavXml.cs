// Stand-in for the back-office service (see BackOfficeServer.cs): the XML requests the app posts
// through the WebRequest operation (IM_GET_SETUP_DATA, IM_GET_WORK_DATA, IM_GET_CUSTOMERS_DATA,
// IM_GET_VENDORS_DATA), answered in the back office's XML reply format: Response_Code 0000 and the
// records, or another code with a Response_Text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace BackOffice
{
    /// <summary>
    /// Answers the XML requests that arrive through the WebRequest operation, always as a Response
    /// document with Response_Code and Response_Text. Reply parses the request, picks a handler
    /// from Request_ID (an unknown id gives code 0001 before any other check), then rejects a store
    /// that is not in the data (0002) or a terminal that is missing or belongs to another store
    /// (0003) before running the handler. Setup and Work send their records in one reply, and every
    /// terminal goes out with an empty Device_License_Key. Customers and vendors come five per
    /// reply, after Last_Record_Key in change-number order.
    /// </summary>
    internal class NavXml
    {
        public const string Ok = "0000";
        public const string UnknownRequest = "0001";
        public const string UnknownStore = "0002";
        public const string UnknownTerminal = "0003";

        /// <summary>
        /// Customers and vendors per reply.
        /// </summary>
        private const int PageSize = 5;

        private readonly BackOfficeData data;

        public NavXml(BackOfficeData data)
        {
            this.data = data;
        }

        private static XElement Record(string name, params object[] fields)
        {
            return new XElement(name, fields);
        }

        private static XElement Field(string name, object value)
        {
            return new XElement(name, Convert.ToString(value ?? string.Empty, CultureInfo.InvariantCulture));
        }

        private static string Bool(bool value)
        {
            return value ? "true" : "false";
        }

        private static string Response(string code, string text, params object[] content)
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement("Response", Field("Response_Code", code), Field("Response_Text", text), content)).ToString(SaveOptions.DisableFormatting);
        }

        public string Reply(string xmlRequest)
        {
            XElement request;
            try
            {
                request = XDocument.Parse(xmlRequest ?? string.Empty).Root;
            }
            catch (System.Xml.XmlException ex)
            {
                return Response(UnknownRequest, "The request is not XML: " + ex.Message);
            }
            string requestId = (string)request.Element("Request_ID") ?? string.Empty;
            XElement body = request.Element("Request_Body") ?? new XElement("Request_Body");
            string terminalId = (string)body.Element("HHT_ID") ?? string.Empty;
            string storeId = (string)body.Element("Store_No") ?? string.Empty;

            Func<string> handler;
            switch (requestId)
            {
                case "IM_GET_SETUP_DATA":
                    handler = () => Setup(storeId);
                    break;
                case "IM_GET_WORK_DATA":
                    handler = () => Work(storeId);
                    break;
                case "IM_GET_CUSTOMERS_DATA":
                    handler = () => Partners("Customer", data.Customers, "1", body);
                    break;
                case "IM_GET_VENDORS_DATA":
                    handler = () => Partners("Vendor", data.Vendors, "InsertUpdate", body);
                    break;
                default:
                    return Response(UnknownRequest, "Unknown request " + requestId);
            }

            if (data.Store(storeId) == null)
            {
                return Response(UnknownStore, "Store " + storeId + " does not exist");
            }
            TerminalRow terminal = data.Terminal(terminalId);
            if (terminal == null || terminal.Store != storeId)
            {
                return Response(UnknownTerminal, "Terminal " + terminalId + " is not a terminal of store " + storeId);
            }
            return handler();
        }

        /// <summary>
        /// Every store; the terminals, staff and locations of the asking store. No terminal carries
        /// a licence key.
        /// </summary>
        private string Setup(string storeId)
        {
            var records = new List<XElement>();
            records.AddRange(data.Stores.Select(s => Record("Store", Field("No.", s.Id), Field("Name", s.Name))));
            records.AddRange(data.Terminals.Where(t => t.Store == storeId).Select(t => Record("POS_Terminal",
                Field("No.", t.Id), Field("Description", t.Description), Field("Store_No.", t.Store),
                Field("Inventory_Main_Menu", t.Menu), Field("Show_Numberpad", Bool(t.ShowNumpad)),
                Field("Device_License_Key", string.Empty))));
            records.AddRange(data.Staff.Where(s => string.IsNullOrEmpty(s.Store) || s.Store == storeId).Select(s => Record("Staff",
                Field("ID", s.Id), Field("Password", s.Password), Field("First_Name", s.FirstName), Field("Last_Name", s.LastName),
                Field("Store_No.", s.Store), Field("Inventory_Active", Bool(s.Active)), Field("Inventory_Main_Menu", s.Menu))));
            records.AddRange(data.Locations.Where(l => l.Store == storeId).Select(l => Record("Inventory_Location_List",
                Field("Store_No.", l.Store), Field("Type", l.Type), Field("Location_Code", l.Code), Field("Location_Name", l.Name))));
            return Response(Ok, string.Empty, new XElement("Response_Body", records));
        }

        /// <summary>
        /// The worksheets of the asking store with their counting areas, and every menu.
        /// </summary>
        private string Work(string storeId)
        {
            var records = new List<XElement>();
            List<MaskRow> masks = data.Masks.Where(m => m.Store == storeId).ToList();
            records.AddRange(masks.Select(m => Record("Inventory_Masks",
                Field("Seq._No.", m.Id), Field("Description", m.Description), Field("Store_No.", m.Store), Field("Location", m.Location),
                Field("Entry_Type", (int)m.Type), Field("Unit", (int)m.Unit), Field("Vendor_No.", m.Vendor), Field("Document_Group", m.Group),
                Field("Use_Area", Bool(m.UseArea)), Field("Type_of_Entering", (int)m.Entry), Field("Quantity_Method", (int)m.QuantityMethod),
                Field("Quick-default_Quantity", m.QuickQty), Field("Reason_Code", m.ReasonCode),
                Field("Search_for_Item_by", (int)m.SearchBy), Field("Product_Group_Filter", m.ProductGroup))));
            records.AddRange(masks.SelectMany(m => m.Areas.Select(a => Record("Counting_-_Area",
                Field("Inventory_Mask", m.Id), Field("Area", a.Id), Field("Area_Name", a.Name), Field("Counted_by", a.CountedBy)))));
            records.AddRange(data.Menus.Select(m => Record("Inventory_Menus", Field("Code", m.Id), Field("Text", m.Title), Field("Bitmap", m.Bitmap))));
            foreach (MenuRow menu in data.Menus)
            {
                int n = 0;
                foreach (MenuLineRow line in menu.Lines)
                {
                    n++;
                    bool submenu = !string.IsNullOrEmpty(line.Menu);
                    string type = submenu ? "0" : "1";
                    records.Add(Record("Inventory_Menu_Lines",
                        Field("Menu_Code", menu.Id), Field("Line_No.", n * 10000),
                        Field("Text", line.Text ?? (submenu ? data.Menus.FirstOrDefault(m => m.Id == line.Menu)?.Title : line.Code)),
                        Field("Line_Type", type), Field("Code", submenu ? line.Menu : line.Code), Field("Bitmap", line.Bitmap),
                        Field("Status", "0"), Field("Code_Type", type),
                        Field("Mask_Type", line.MaskType.HasValue ? ((int)line.MaskType.Value).ToString(CultureInfo.InvariantCulture) : string.Empty),
                        Field("Mask_Group", line.MaskGroup), Field("Mask_No.", line.MaskId), Field("Location_Code", line.Location),
                        Field("Vendor_No.", line.Vendor), Field("Customer_No.", line.Customer), Field("Card_View_Code", line.CardView),
                        Field("Item_No.", line.Item)));
                }
            }
            return Response(Ok, string.Empty, new XElement("Response_Body", records));
        }

        /// <summary>
        /// One page of customers or vendors in change-number order after Last_Record_Key. Final
        /// tells whether more follow; on the last page Last_Record_Key is the highest change
        /// number, where the next update run starts.
        /// </summary>
        private string Partners(string element, List<PartnerRow> rows, string action, XElement body)
        {
            long after;
            long.TryParse((string)body.Element("Last_Record_Key"), out after);
            List<PartnerRow> pending = rows.Where(r => r.Key > after).OrderBy(r => r.Key).ToList();
            List<PartnerRow> page = pending.Take(PageSize).ToList();
            bool final = pending.Count <= PageSize;
            long lastKey = final ? Math.Max(after, rows.Count > 0 ? rows.Max(r => r.Key) : 0) : page[page.Count - 1].Key;
            return Response(Ok, string.Empty,
                Field("Final", Bool(final)),
                Field("Last_Record_Key", lastKey > 0 ? lastKey.ToString(CultureInfo.InvariantCulture) : string.Empty),
                new XElement("Response_Body", page.Select(r => Record(element, Field("No.", r.Id), Field("Name", r.Name), Field("Action", action)))));
        }
    }
}
