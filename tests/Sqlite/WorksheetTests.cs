/*
 * Tests counting worksheets against the one SQLite file shared by the SqliteCollection. Each test
 * gets a new class instance, so the constructor wipes and recreates the database, imports master
 * data, and seeds four masks and three counting areas. Tests read masks through MaskService, write
 * journal lines with WorkSheetAddItemAsync, and check what is read back. The last test also
 * queries a table directly through a raw connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Price;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Transactions;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests.Sqlite
{
    /// <summary>
    /// Counting in a worksheet: replicated masks and counting areas, journal lines written through
    /// MaskService and read back with the mask.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class WorksheetTests
    {
        private readonly MaskService masks = new MaskService(new MaskRepository(), new JournalLineRepository());
        private readonly ItemService items = new ItemService(new ItemRepository());

        public WorksheetTests()
        {
            // Fresh deletes and recreates the file, so it must run before MasterData.Import and
            // the mask import, or their rows would be lost.
            SqliteHome.Fresh();
            MasterData.Import();
            // M3 (Receiving) and M4 (store S0002) exist only so the list query has rows to leave
            // out. Area id A1 is given to both M1 and M2 so that area counts can be checked per
            // mask.
            var import = new DataImportRepository();
            import.AddInventoryMasks(new List<InventoryMaskDTO>
            {
                Mask("M1", "S0001", MaskType.Counting, "G1"),
                Mask("M2", "S0001", MaskType.Counting, "G2"),
                Mask("M3", "S0001", MaskType.Receiving, "G1"),
                Mask("M4", "S0002", MaskType.Counting, "G1")
            });
            import.AddCountingAreas(new List<CountingArea>
            {
                new CountingArea("A1") { MaskId = "M1", AreaName = "Front shelf" },
                new CountingArea("A2") { MaskId = "M1", AreaName = "Back room" },
                new CountingArea("A1") { MaskId = "M2", AreaName = "Front shelf" }
            });
        }

        /// <summary>
        /// The DTO fields are strings, so each enum is written as its integer value, e.g.
        /// MaskType.Counting becomes ((int)type).ToString().
        /// </summary>
        private static InventoryMaskDTO Mask(string id, string storeId, MaskType type, string groupId)
        {
            return new InventoryMaskDTO
            {
                Id = id, Description = "Count " + id, StoreId = storeId, Type = ((int)type).ToString(),
                Unit = ((int)MaskUnit.BaseUnit).ToString(), MaskGroupID = groupId, UseArea = "1",
                TypeOfEntering = ((int)MaskEntryType.AddToQty).ToString(), QuantityMethod = "0",
                QuickDefaultQuantity = "1", SearchForItemBy = "2"
            };
        }

        /// <summary>
        /// A null group returns both S0001 counting masks, so no group filter is applied. M3 and M4
        /// never appear. Ids are sorted and joined, e.g. "M1,M2".
        /// </summary>
        [Theory]
        [InlineData("G1", "M1")]
        [InlineData("G2", "M2")]
        [InlineData(null, "M1,M2")]
        public async Task WorksheetListIsChosenByStoreTypeAndGroup(string groupId, string expected)
        {
            var list = await masks.MaskGetListByStoreIdAsync("S0001", groupId, MaskType.Counting);

            Assert.Equal(expected, string.Join(",", list.Select(m => m.Id).OrderBy(id => id)));
        }

        [Fact]
        public async Task JournalLinesAreSavedToTheMaskAndReadBackWithIt()
        {
            var mask = await masks.MaskGetByIdAsync("M1");
            Assert.True(mask.UseArea);
            Assert.Empty(mask.Journal.JournalLines);

            // These barcodes come from MasterData. The asserts below show the first gives I1 in
            // PCS and the second gives I1 variant RED in a BOX of 12.
            var shirt = (await items.ItemGetByBarcodeAsync(new BarcodeMaskRepository(), new PriceRepository(), "S0001", "5701234567892")).Item;
            var redShirtBox = (await items.ItemGetByBarcodeAsync(new BarcodeMaskRepository(), new PriceRepository(), "S0001", "5709999999990")).Item;
            await masks.WorkSheetAddItemAsync(mask, redShirtBox, 1m, "A1");
            await masks.WorkSheetAddItemAsync(mask, shirt, 2m, "A1");
            // Adding the same item, unit and area again adds to the existing line. That is why
            // three lines remain, not four, and the shirt line holds 2 + 3 = 5.
            await masks.WorkSheetAddItemAsync(mask, shirt, 3m, "A1");
            await masks.WorkSheetAddItemAsync(mask, await items.ItemGetByIdAsync("I2"), 1.25m, "A2");

            var read = await masks.MaskGetByIdAsync("M1");
            // Ordering by Id follows the order the lines were first added.
            var lines = read.Journal.JournalLines.OrderBy(l => l.Id).ToList();
            Assert.Equal(3, lines.Count);
            Assert.Equal(("I1", "RED", "BOX", 12m), (lines[0].Item.Id, lines[0].Item.Variant.Id, lines[0].UnitOfMeasure.Code, lines[0].UnitOfMeasure.Qty));
            Assert.Equal(("I1", 5m, "PCS", "A1", "5701234567892"),
                (lines[1].Item.Id, lines[1].Qty, lines[1].UnitOfMeasure.Code, lines[1].AreaId, lines[1].Item.Barcode.Id));
            Assert.Equal(("I2", 1.25m, "KG", "A2"), (lines[2].Item.Id, lines[2].Qty, lines[2].UnitOfMeasure.Code, lines[2].AreaId));
            // An area counts the lines of its own worksheet, not those of another one's area of the same id.
            await masks.WorkSheetAddItemAsync(await masks.MaskGetByIdAsync("M2"), shirt, 1m, "A1");
            var areas = await new CountingAreaService(new CountingAreaRepository()).CountingAreaGetListByMaskIdAsync("M1");
            // ItemCount is the number of lines, not the quantity. A1 in M1 has the box line and
            // the shirt line, so the count is "2", not 1 + 5 = 6.
            Assert.Equal("2", areas.Single(a => a.Id == "A1").ItemCount);

            // A line whose unit is changed keeps the new unit's quantity.
            lines[0].UnitOfMeasure = new UnitOfMeasure("PCS", 1m);
            // The edit is saved under the mask id and then read back from the database, not from
            // the in-memory line.
            await masks.WorksheetEditItemAsync(lines[0], "M1");
            var changed = (await masks.MaskGetByIdAsync("M1")).Journal.JournalLines.Single(l => l.Id == lines[0].Id);
            Assert.Equal(("PCS", 1m), (changed.UnitOfMeasure.Code, changed.UnitOfMeasure.Qty));

            await masks.WorksheetDeleteItemAsync(lines[2], "M1");
            Assert.Equal(2, (await masks.MaskGetByIdAsync("M1")).Journal.JournalLines.Count);
            // WorksheetDeleteAsync clears every line left on the mask, while
            // WorksheetDeleteItemAsync above removes one.
            await masks.WorksheetDeleteAsync(read);
            Assert.Empty((await masks.MaskGetByIdAsync("M1")).Journal.JournalLines);
        }

        [Fact]
        public async Task AJournalSavedAsATransactionGivesEachLineItsOwnReplicationCounter()
        {
            var mask = await masks.MaskGetByIdAsync("M1");
            await masks.WorkSheetAddItemAsync(mask, await items.ItemGetByIdAsync("I1"), 1m, "A1");
            await masks.WorkSheetAddItemAsync(mask, await items.ItemGetByIdAsync("I2"), 2m, "A1");

            // Two lines were added, so two transaction lines are expected, each with its own
            // counter.
            new TransactionRepository().JournalSave(mask, "S0001", "HH01", "101");

            // SqlMobileHelper.ConnectionString opens the same file the services write to.
            using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
            {
                conn.Open();
                var counters = new SqliteCommand("select count(distinct REPLICATIONCOUNTER) from InventoryTransLinesTable", conn);
                // SQLite returns count() as a 64-bit integer, hence 2L and not 2.
                Assert.Equal(2L, counters.ExecuteScalar());
            }
        }
    }
}
