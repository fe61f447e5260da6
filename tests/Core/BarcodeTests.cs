/*
 * Checks barcode handling at three levels: reading the GTIN out of an EAN-128 code, cutting a
 * scanned code into the segments of the mask whose prefix matches it, and the item service turning
 * a price-embedded barcode into an item, a price and a quantity. One price mask is shared by the
 * parser and service tests. The service test wires in hand-written fakes for the mask, price and
 * item repositories. It then reads back which barcode the item repository was asked for.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.Barcode;
using Domain.PCL.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Price;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using Xunit;

namespace Tests.Core
{
    public class BarcodeTests
    {
        // Prefix "21", item number of 5, price of 5 with 2 decimals, check digit.
        static BarcodeMask PriceMask()
        {
            // The pattern string lays the segments out in order, and each Segment gives a letter's
            // length. For example, 2112345012508 splits into prefix 21, item 12345, price 01250
            // and check digit 8. With Decimals = 2, the parser is expected to return price 1250
            // with 2 decimals, that is 12.50.
            return new BarcodeMask("21", "21IIIIIPPPPPX", new[]
            {
                new BarcodeMask.Segment("I", 5),
                new BarcodeMask.Segment("P", 5) { Decimals = 2 },
                new BarcodeMask.Segment("X", 1)
            });
        }

        /// <summary>
        /// The first two rows expect the 14 digits after the GS1 identifier 01, even when an 00
        /// block of 18 digits comes first. Plain 13-digit codes are expected to give no GTIN,
        /// including one that starts with 01 but is too short to hold 01 plus 14 digits.
        /// </summary>
        [Theory]
        [InlineData("00123456789012345678" + "0109501101530003", "09501101530003")]
        [InlineData("0109501101530003", "09501101530003")]
        [InlineData("0012345678905", null)]
        [InlineData("0112345678905", null)]
        [InlineData("5701234567892", null)]
        public void Ean128_reads_the_gtin_and_leaves_ordinary_codes(string code, string gtin)
        {
            Assert.Equal(gtin, Ean128Barcode.ParseEan128Code(code).Barcode);
        }

        /// <summary>
        /// The rows cover three cases. A code that fits the 21 mask is split. A 13-digit code with
        /// neither prefix comes back whole with no price. A code that starts with 21 but is shorter
        /// than the mask also comes back unchanged with zero price and zero decimals.
        /// </summary>
        [Theory]
        [InlineData("2112345012508", "2112345", 1250, 2)]
        [InlineData("5701234567892", "5701234567892", 0, 0)]
        [InlineData("2112345", "2112345", 0, 0)]
        public void Parser_cuts_a_matching_code_into_its_segments(string code, string itemBarcode, int price, int priceDecimals)
        {
            // The prefix-22 mask is listed before the price mask. The expected price result
            // therefore has to come from matching the prefix, not from list position.
            var other = new BarcodeMask("22", "22IIIIIQQQQQX", new[] { new BarcodeMask.Segment("I", 5), new BarcodeMask.Segment("Q", 5) });

            var result = BarcodeParser.Parse(new List<BarcodeMask> { other, PriceMask() }, code);

            Assert.Equal(itemBarcode, result.ItemBarcode);
            Assert.Equal(price, result.Price);
            Assert.Equal(priceDecimals, result.PriceDecimals);
        }

        [Fact]
        public async Task Price_barcode_gives_price_and_the_quantity_it_pays_for()
        {
            var items = new FakeItems();
            var service = new ItemService(items);

            // The barcode carries a total of 12.50 and the fake price repository answers 5.00 per
            // unit. The expected quantity 2.5 is 12.50 / 5.00, and the price returned is the
            // embedded 12.50, not the unit price.
            var result = await service.ItemGetByBarcodeAsync(new FakeMasks(PriceMask()), new FakePrices(5.00m), "S1", "2112345012508");

            // The item is expected to be looked up by prefix 21 plus item digits 12345, not by the
            // full scanned code with its price and check digit.
            Assert.Equal("2112345", items.AskedBarcode);
            Assert.Equal(12.50m, result.Price);
            Assert.Equal(2.5m, result.Qty);
        }

        class FakeMasks : IBarcodeMaskRepository
        {
            private readonly List<BarcodeMask> masks;
            public FakeMasks(params BarcodeMask[] masks) { this.masks = new List<BarcodeMask>(masks); }
            public List<BarcodeMask> GetAll() { return masks; }
        }

        /// <summary>
        /// Answers the same fixed price for any store, item, variant and unit, so the quantity in
        /// the service test depends only on that price.
        /// </summary>
        class FakePrices : IPriceRepository
        {
            private readonly decimal price;
            public FakePrices(decimal price) { this.price = price; }
            public decimal GetItemPrice(string storeId, string itemId, string variantId, string uomId) { return price; }
        }

        /// <summary>
        /// Only the barcode lookup is implemented, and it records the barcode it was given. Every
        /// other member throws, so any other item repository call from the service fails the test.
        /// </summary>
        class FakeItems : IItemRepository
        {
            public string AskedBarcode;
            public Item ItemGetByBarcode(string itemBarcode) { AskedBarcode = itemBarcode; return new Item("I1"); }
            public Item ItemGetById(string itemId) { throw new NotImplementedException(); }
            public List<Item> ItemsGetAll(bool loadDetails) { throw new NotImplementedException(); }
            public List<Item> ItemsGetByCriteria(Query query, bool loadDetails) { throw new NotImplementedException(); }
            public Vendor VendorGetById(string vendorId) { throw new NotImplementedException(); }
            public List<Vendor> VendorsGetAll() { throw new NotImplementedException(); }
            public List<Vendor> VendorsGetByCriteria(Query query) { throw new NotImplementedException(); }
            public Variant VariantGetById(string variantId, string itemId) { throw new NotImplementedException(); }
            public List<Variant> VariantsGetByItemId(string itemId) { throw new NotImplementedException(); }
            public List<ExtendedVariant> VariantGetValues(string itemId) { throw new NotImplementedException(); }
            public List<UnitOfMeasure> UOMGetListByItemId(string itemId) { throw new NotImplementedException(); }
            public UnitOfMeasure UOMGetByItemId(string itemId, string code) { throw new NotImplementedException(); }
            public int ItemsGetNumberOf() { throw new NotImplementedException(); }
        }
    }
}
