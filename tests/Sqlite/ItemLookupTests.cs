/*
 * Looks up items from a catalogue imported by MasterData, by scanned barcode, by search text and
 * by id, through ItemService. Plain barcodes are matched directly. A 12-digit scan is matched
 * after a leading zero is added. Codes starting "23" or "24" are read through the weight and price
 * masks, which give a quantity along with the item. Each test starts from a recreated database
 * with the same catalogue.
 */
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Price;
using Xunit;

namespace Tests.Sqlite
{
    /// <summary>
    /// Scanning a barcode against the replicated catalogue, through ItemService as the journal and
    /// document screens call it.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class ItemLookupTests
    {
        /// <summary>
        /// The service holds the item repository. The barcode mask and price repositories are
        /// passed in on each call.
        /// </summary>
        private readonly ItemService service = new ItemService(new ItemRepository());

        /// <summary>
        /// The database is recreated and the catalogue imported before every test, so each case
        /// sees exactly two items.
        /// </summary>
        public ItemLookupTests()
        {
            SqliteHome.Fresh();
            MasterData.Import();
        }

        /// <summary>
        /// Plain barcodes give a quantity of 0. Masked codes resolve through the catalogue barcodes
        /// "2300042" and "2400077", which are the mask prefix followed by the five item digits.
        /// </summary>
        [Theory]
        [InlineData("5701234567892", "I1", "PCS", "", 0)]
        [InlineData("5709999999990", "I1", "BOX", "RED", 0)]
        [InlineData("123456789012", "I2", "KG", "", 0)]      // 12 digits: found again with a leading 0
        [InlineData("2300042015007", "I2", "KG", "", 1.5)]   // weight mask: item 00042, 1.500 kg
        [InlineData("2400077012503", "I1", "PCS", "", 5)]    // price mask: 12.50 at the store price 2.50
        public async Task ScannedBarcodeFindsItsItem(string scanned, string itemId, string uom, string variant, decimal qty)
        {
            // The store id "S0001" selects the stored price that the price-mask case divides by.
            var result = await service.ItemGetByBarcodeAsync(new BarcodeMaskRepository(), new PriceRepository(), "S0001", scanned);

            // A miss comes back as an UnknownItem object, not as null, so this check is what makes
            // the item id assertion meaningful.
            Assert.IsNotType<UnknownItem>(result.Item);
            Assert.Equal(itemId, result.Item.Id);
            Assert.Equal(uom, result.Item.Barcode.UnitOfMeasureCode);
            // Plain barcodes carry no variant, and the ?? "" lets those cases share the variant
            // column with the RED one.
            Assert.Equal(variant, result.Item.Variant?.Id ?? "");
            Assert.Equal(qty, result.Qty);
        }

        [Fact]
        public async Task UnknownBarcodeGivesTheUnknownItem()
        {
            // No catalogue barcode and no mask prefix match this code, so the result is an
            // UnknownItem whose Id is the scanned text.
            var result = await service.ItemGetByBarcodeAsync(new BarcodeMaskRepository(), new PriceRepository(), "S0001", "4000000000000");

            Assert.IsType<UnknownItem>(result.Item);
            Assert.Equal("4000000000000", result.Item.Id);
        }

        [Theory]
        [InlineData("I2", "I2")]        // the item number
        [InlineData("shirt", "I1")]     // part of the description
        [InlineData("", "I1,I2")]       // nothing typed: every item
        public async Task SearchFindsItemsByNumberOrDescription(string search, string expected)
        {
            var found = await service.ItemSeachAsync(new BarcodeMaskRepository(), new PriceRepository(), "S0001", search, false);

            // The ids are sorted before they are joined, so the order in which the search returns
            // items does not matter.
            Assert.Equal(expected, string.Join(",", found.Select(i => i.Id).OrderBy(id => id)));
        }

        [Fact]
        public async Task ItemReadsItsUnitsAndFlags()
        {
            // I1 buys in BOX (12 per unit) and has PCS and BOX units and a RED variant. I2 was
            // imported with SI set, which reads back as a scale item.
            var shirt = await service.ItemGetByIdAsync("I1");
            var cheese = await service.ItemGetByIdAsync("I2");

            Assert.Equal("Blue shirt", shirt.Description);
            Assert.Equal(12m, shirt.PurchaseUOM.Qty);
            Assert.Equal(2, shirt.ItemUOMs.Count);
            Assert.True(shirt.HasVariants);
            Assert.False(shirt.ScaleItem);
            Assert.True(cheese.ScaleItem);
            Assert.False(cheese.HasVariants);
        }
    }
}
