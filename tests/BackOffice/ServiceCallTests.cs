/*
 * Calls the web-service repositories directly, with no screens, against a BackOfficeServer on a
 * port the system picks. xUnit builds a new instance per test, so every test starts its own server
 * in the constructor, points the process-wide web-service settings at it and stops it in Dispose.
 * The tests cover document lists and their filters, a document's lines, lookups, tasks and
 * terminal settings. They also check that faults and unreachable services surface as
 * InventoryException with a specific error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BackOffice;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Documents;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Inventory;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Lookup;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils;
using Tests.Sqlite;
using Xunit;

namespace Tests.BackOffice
{
    /// <summary>
    /// The web-service repositories against the back-office stand-in on a free loopback
    /// port. The service settings are process-wide, so these share the database tests' collection.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class ServiceCallTests : IDisposable
    {
        /// <summary>
        /// The repositories hold no URL; they find the server only through the settings that
        /// Utils.InitWebService sets.
        /// </summary>
        private readonly BackOfficeServer server;
        private readonly DocumentRepository documents = new DocumentRepository();
        private readonly LookupRepository lookups = new LookupRepository();

        public ServiceCallTests()
        {
            // Port 0 asks the system for a free port, and the server's Url is what the web service
            // is pointed at, with a timeout of 10.
            server = new BackOfficeServer().Start(0);
            server.Log = TextWriter.Null;
            // Every test re-points the shared settings here, which also undoes the closed-port
            // settings that a fault test leaves behind.
            Utils.InitWebService("device-1", server.Url, 10);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static string Ids(IEnumerable<Document> list)
        {
            // Sorting before joining makes the check ignore list order: ids PR0003 and PR0001 give
            // "PR0001,PR0003", and an empty list gives an empty string.
            return string.Join(",", list.Select(d => d.Id).OrderBy(id => id));
        }

        [Theory]
        [InlineData(DocumentValueType.Vendor, "", DocumentProcessType.Receive, "", DocumentType.Document, "PR0001,PR0002,PR0003")]
        [InlineData(DocumentValueType.Vendor, "V100", DocumentProcessType.Receive, "", DocumentType.Document, "PR0001")]
        [InlineData(DocumentValueType.Vendor, "", DocumentProcessType.Receive, "S0001-BR", DocumentType.Document, "PR0002")]
        [InlineData(DocumentValueType.Customer, "", DocumentProcessType.Pick, "", DocumentType.Create, "PR0033")]
        [InlineData(DocumentValueType.Location, "", DocumentProcessType.Pick, "", DocumentType.Empty, "PR0051,PR0052")]
        public void DocumentListIsFilteredByTypeValueAndLocation(DocumentValueType valueType, string value, DocumentProcessType process, string location, DocumentType type, string expected)
        {
            // Each data row narrows the same store and terminal call. An empty value or location
            // leaves that filter off, so the first row gets three documents and the next two rows
            // keep one each.
            Assert.Equal(expected, Ids(documents.DocumentGetList("S0001", "HH01", valueType, value, process, location, type)));
        }

        [Fact]
        public void DocumentComesWithItsLinesAndPlaces()
        {
            Document document = documents.DocumentGet("PR0001", "HH01");

            // The header is compared as one tuple; the first line's QuantityBase of 24 for 4 BOX
            // means one box counts as 6 base units.
            Assert.Equal(("PO-1001", "Nordic Coffee Traders", "HH01", "S0001"),
                (document.DocumentNumber, document.DocumentMemberName, document.Terminal.Id, document.InventoryLocation.Location.Id));
            Assert.Equal(3, document.DocumentLines.Count);
            DocumentLine line = document.DocumentLines[0];
            Assert.Equal(("10001", "BOX", 4m, 24m, "V100"), (line.Item.Id, line.UnitOfMeasure.Code, line.Qty, line.QuantityBase, line.Vendor.Id));
        }

        [Fact]
        public void ActiveValuesAndItemDocumentsComeFromTheOpenDocuments()
        {
            // One entry per vendor with open receive documents, each carrying id, name and
            // expected date; the assertion also fixes their order, which follows the ids.
            var active = documents.ActiveDocumentValuesGetList(DocumentValueType.Vendor, "", DocumentProcessType.Receive, "", DocumentType.Document, "S0001", "HH01");
            Assert.Equal(new[] { "V100 Nordic Coffee Traders 2025-06-02", "V200 Baltic Textiles 2025-06-04", "V300 Fresh Dairy Co 2025-06-03" },
                active.Select(a => a.Id + " " + a.Name + " " + a.ExpectedDate));

            // Only documents with a line for the item given in ItemNo1 are returned.
            var withItem = documents.ItemDocumentGetList(DocumentValueType.Customer, "", DocumentProcessType.Pick, "", new ItemDocument { ItemNo1 = "10001" }, "S0001", "HH01");
            Assert.Equal("PR0032", Ids(withItem));
        }

        [Fact]
        public void LookupsShowPriceStockAndOpenDocuments()
        {
            // The barcode alone finds both item and variant; the detail lines come as name and
            // value tuples.
            var item = lookups.ItemLookupGet("", "5702000200149", "", "ITEM", "", "S0001", "HH01");
            Assert.Equal(("20001", "WHT-L"), (item.Id, item.VariantCode));
            Assert.Contains(Tuple.Create("Price", "11.95"), item.Lines);
            Assert.Contains(Tuple.Create("Inventory", "64 PCS"), item.Lines);

            var customer = lookups.CustomerLookupGet("C0001", "CUSTOMER", "S0001", "HH01");
            Assert.Equal("Harbour Cafe", customer.Name);
            Assert.Contains(Tuple.Create("Open documents", "2"), customer.Lines);

            var vendor = lookups.VendorLookupGet("V300", "VENDOR", "S0001", "HH01");
            Assert.Contains(Tuple.Create("Open documents", "2"), vendor.Lines);
        }

        /// <summary>
        /// A fault from the service and a service that cannot be reached both reach the caller as
        /// an InventoryException with the code the app's messages are chosen by.
        /// </summary>
        [Theory]
        [InlineData("document", true, InventoryErrorCode.InvalidServiceUrl)]
        [InlineData("item", true, InventoryErrorCode.WS_ItemNotFound)]
        [InlineData("list", false, InventoryErrorCode.WS_DocumentRetrieveListError)]
        [InlineData("item", false, InventoryErrorCode.WS_CommunicationFailure)]
        [InlineData("worksheet", false, InventoryErrorCode.WS_InventoryTransactionSendError)]
        public void FaultsAndUnreachableServiceGiveInventoryExceptions(string call, bool reachable, InventoryErrorCode expected)
        {
            // A listener on port 0 learns a free port and is stopped at once, so the service is
            // pointed at a port that is very likely closed, with a timeout of 5.
            if (!reachable)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Utils.InitWebService("device-1", "http://127.0.0.1:" + closedPort + "/OmniService/json.svc", 5);
            }
            // Each key maps to one repository call, so a data row chooses a call by name; the
            // worksheet call sends an empty counting journal for worksheet 1001.
            var calls = new Dictionary<string, Action>
            {
                ["document"] = () => documents.DocumentGet("PR9999", "HH01"),
                ["list"] = () => documents.DocumentGetList("S0001", "HH01", DocumentValueType.Vendor, "", DocumentProcessType.Receive, "", DocumentType.Document),
                ["item"] = () => lookups.ItemLookupGet("99999", "", "", "ITEM", "", "S0001", "HH01"),
                ["worksheet"] = () => new InventoryTransactionRepository().TransactionSend(new Mask("1001")
                {
                    Group = new MaskGroup(""), QuantityMethod = new QuantityMethod(MaskQuantityMethod.Ask, 1), Journal = new Journal("1001", JournalType.Counting)
                }, "S0001", "HH01", "101")
            };

            // Assert.Throws passes only for exactly InventoryException, not a derived type. With
            // the server reachable, an unknown document gives InvalidServiceUrl, while unreachable
            // calls each get their own code.
            var error = Assert.Throws<InventoryException>(calls[call]);

            Assert.Equal(expected, error.ErrorCode);
        }

        [Fact]
        public void TasksAndTerminalSettingsComeFromTheBackOffice()
        {
            var tasks = new OmniTaskRepository();
            // With lines requested, the three tasks carry 2, 1 and 1 lines; false leaves TASK002
            // without lines.
            Assert.Equal(new[] { 2, 1, 1 }, tasks.TasksGetAll(true).Select(t => t.Lines.Count));
            Assert.Empty(tasks.TaskGetById("TASK002", false).Lines);

            // A new task with an empty id gets TASK004 after the three existing ones, and it
            // raises the unassigned count from 1 to 2.
            var saved = tasks.TaskSave(new OmniTask("") { Type = "Count", StoreId = "S0001", Status = OmniTaskStatus.UnAssigned, Lines = new List<OmniTaskLine> { new OmniTaskLine("") { ItemId = "30001", Quantity = 5 } } });

            Assert.Equal("TASK004", saved.Id);
            Assert.Equal(2, tasks.TaskGet(new OmniTask("") { Status = OmniTaskStatus.UnAssigned }, true).Count);
            // Item distribution is reported per terminal: HH02 uses it and HH01 does not.
            Assert.True(new POSTerminalRepository().IsItemDistributionUsed("HH02"));
            Assert.False(new POSTerminalRepository().IsItemDistributionUsed("HH01"));
        }
    }
}
