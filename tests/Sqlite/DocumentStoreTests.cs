/*
 * Saves documents and their lines to the device's SQLite file through DocumentService and a
 * DocumentRepository, then reads them back field by field. NewDocument builds each document with
 * the same header values and one line per item id, so a test only chooses the document id and the
 * items. Each test recreates the database first, so document counts start at zero. The collection
 * attribute keeps these tests from running alongside the other classes that use the same database
 * file.
 */
using System;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Documents;
using Xunit;

namespace Tests.Sqlite
{
    /// <summary>
    /// Unsent documents kept on the device, through DocumentService as the document screens use it.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class DocumentStoreTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own service and
        /// repository, and each call passes the repository to the service.
        /// </summary>
        private readonly DocumentService service = new DocumentService();
        private readonly DocumentRepository repository = new DocumentRepository();

        /// <summary>
        /// Runs before every test. Recreating the file is what makes the counts of 2 and then 1 in
        /// the first test exact.
        /// </summary>
        public DocumentStoreTests()
        {
            SqliteHome.Fresh();
        }

        /// <summary>
        /// Every header value is fixed so the tests can assert it after a round trip. The
        /// apostrophe in the member name has to come back unchanged.
        /// </summary>
        private static Document NewDocument(string id, params string[] itemIds)
        {
            var document = new Document(id)
            {
                TransactionId = "T-" + id,
                DocumentNumber = "PO-" + id,
                Terminal = new Terminal("HH01"),
                InventoryLocation = new InventoryLocation(new Store("S0001"), new Store("S0001"), InventoryLocationType.Receive),
                DocumentMember = "V100",
                DocumentMemberName = "O'Neil Supplies",
                ExpectedDate = new DateTime(2026, 3, 4),
                InputType = DocumentInputType.List,
                IsReceivePO = true,
                QuantityMethod = DocumentQuantityMethod.QuickScan,
                QuickScanQty = 2.5m
            };
            // Line ids go up in steps of 10000, and DisplayOrder is the id divided by 10000. Three
            // items therefore give ids "10000", "20000", "30000" and display orders 1, 2, 3.
            int lineNo = 10000;
            foreach (var itemId in itemIds)
            {
                // Each line's barcode is "57" followed by the item id, so item I2 gets "57I2", and
                // the test can tell from a read-back line which item it came from.
                var line = new DocumentLine(lineNo.ToString())
                {
                    Item = new Item(itemId) { Barcode = new Barcode("57" + itemId) },
                    Qty = 4m,
                    EnteredQty = 1.5m,
                    OutstandingQty = 2.5m,
                    UnitOfMeasure = new UnitOfMeasure("BOX", 12m),
                    Vendor = new Vendor("V100"),
                    DisplayOrder = lineNo / 10000,
                    InputMethod = DocumentLineInputMethod.KeyboardEntry
                };
                document.DocumentLines.Add(line);
                lineNo += 10000;
            }
            return document;
        }

        [Fact]
        public async Task SavedDocumentReadsBackWithItsLinesAndASecondSaveReplacesThem()
        {
            // A second document is saved so the count is 2, and so reading D1 has to pick out D1's
            // three lines and not D2's single line.
            await service.DocumentSaveAsync(repository, NewDocument("D1", "I1", "I2", "I3"));
            await service.DocumentSaveAsync(repository, NewDocument("D2", "I1"));

            var read = await service.DocumentGetAsync(repository, "D1");

            Assert.Equal("PO-D1", read.DocumentNumber);
            Assert.Equal("S0001", read.InventoryLocation.Location.Id);
            Assert.Equal("O'Neil Supplies", read.DocumentMemberName);
            Assert.Equal(new DateTime(2026, 3, 4), read.ExpectedDate);
            Assert.True(read.IsReceivePO);
            Assert.Equal(DocumentInputType.List, read.InputType);
            Assert.Equal(DocumentQuantityMethod.QuickScan, read.QuantityMethod);
            Assert.Equal(2.5m, read.QuickScanQty);
            // Three items were given for D1, so three lines are expected.
            Assert.Equal(3m, read.NumberOfLines);
            Assert.Equal(new[] { "10000", "20000", "30000" }, read.DocumentLines.ConvertAll(l => l.Id).ToArray());
            // Index 1 is the line built from I2, so its barcode is "57I2".
            var line = read.DocumentLines[1];
            Assert.Equal("57I2", line.Item.Barcode.Id);
            Assert.Equal(1.5m, line.EnteredQty);
            Assert.Equal("BOX", line.UnitOfMeasure.Code);
            Assert.Equal(12m, line.UnitOfMeasure.Qty);
            Assert.Equal(DocumentLineInputMethod.KeyboardEntry, line.InputMethod);
            Assert.Equal(2, await service.DocumentGetNumberOfAsync(repository));

            // Saving the same id again replaces the stored lines instead of adding to them: one
            // line for I9 comes back, not four.
            var changed = NewDocument("D1", "I9");
            await service.DocumentSaveAsync(repository, changed);
            read = await service.DocumentGetAsync(repository, "D1");
            Assert.Single(read.DocumentLines);
            Assert.Equal("57I9", read.DocumentLines[0].Item.Barcode.Id);

            // Deleting D1 leaves D2, so the count drops to 1. A missing id reads back as a
            // document with an empty Id, not as null and not as an exception.
            await service.DocumentDeleteAsync(repository, read);
            Assert.Equal(1, await service.DocumentGetNumberOfAsync(repository));
            Assert.Equal(string.Empty, (await service.DocumentGetAsync(repository, "D1")).Id);
        }

        [Fact]
        public async Task FailedSaveKeepsTheStoredDocumentAndReportsTheSaveError()
        {
            // The stored D1 has two lines. The broken copy has three lines, and its third line has
            // no Item.
            await service.DocumentSaveAsync(repository, NewDocument("D1", "I1", "I2"));
            var broken = NewDocument("D1", "I1", "I2", "I3");
            broken.DocumentLines[2].Item = null;

            // The failure is reported as an InventoryException carrying the save error code.
            var error = await Assert.ThrowsAsync<InventoryException>(() => service.DocumentSaveAsync(repository, broken));

            Assert.Equal(InventoryErrorCode.SqLite_DocumentSaveError, error.ErrorCode);
            // The stored copy still has its two lines, so the failed replace did not remove or
            // half-write them.
            Assert.Equal(2, (await service.DocumentGetAsync(repository, "D1")).DocumentLines.Count);
        }
    }
}
