using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Item, customer and vendor lookups and the scanner, as staff 101 in store S0001 meets them through the host,
    /// against the back-office stand-in's data: the lists come from the replicated data, the detail screens from
    /// the back office.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class LookupTests
    {
        private static string Detail(AppSession app, string line)
        {
            Assert.True(app.Driver.WaitFor(line, AppSession.Timeout), app.Driver.Screen());
            return app.Driver.Screen();
        }

        private static AppSession OpenLookups(int row)
        {
            AppSession app = AppSession.Open("101", "1234");
            app.Do("row menuRecyclerView 3");
            app.Do("row menuRecyclerView " + row);
            return app;
        }

        [Fact]
        public void ItemLookupFindsByBarcodeFirstThenByTextAndAsksForTheVariant()
        {
            using (AppSession app = OpenLookups(0))
            {
                // A GS1-128 code (carton GTIN, then a batch) matches a barcode and opens the detail at once.
                app.Do("submit ItemLookupSearchView 011570100010001210LOT42");
                string detail = Detail(app, "[7] Barcode | 15701000100012");
                Assert.Contains("== LookupDetailActivity", detail);
                Assert.Contains("[0] Price | 14.95", detail);
                Assert.Contains("[1] Inventory | 42 PCS", detail);
                Assert.Contains("[5] Vendor | Nordic Coffee Traders", detail);

                // A weight barcode (mask "23": item, weight, check digit) is looked up by its item part.
                app.Do("back");
                app.Do("submit ItemLookupSearchView 2310010012345");
                Assert.Contains("[1] Inventory | 8.5 KG", Detail(app, "[7] Barcode | 2310010"));

                // Text that is no barcode searches the items; an item with variants asks for one first.
                app.Do("back");
                string list = app.Do("submit ItemLookupSearchView T-shirt");
                Assert.Contains("RecyclerView 1 rows", list);
                Assert.Contains("[0] T-shirt basic | 20001", list);
                app.Do("row ItemLoopupRecyclerView 0");
                Assert.True(app.Driver.WaitFor("[2] White - L", AppSession.Timeout), app.Driver.Screen());
                app.Do("row VariantRecyclerView 2");
                detail = Detail(app, "[7] Barcode | 5702000200149");
                Assert.Contains("== LookupDetailActivity \"T-shirt basic\"", detail);
                Assert.Contains("[0] Price | 11.95", detail);
            }
        }

        [Fact]
        public void CustomerAndVendorLookupsSearchLocallyAndShowTheBackOfficeCard()
        {
            using (AppSession app = OpenLookups(1))
            {
                string list = app.Do("submit CustomerLookupSearchView hotel");
                Assert.Contains("RecyclerView 1 rows", list);
                app.Do("row CustomerLookupRecyclerView 0");
                string card = Detail(app, "[3] Open documents | 1");
                Assert.Contains("== LookupDetailActivity \"Wave Hotel\"", card);
                Assert.Contains("[0] Address | Strandvejen 88", card);

                app.Do("back");
                app.Do("back");
                app.Do("row menuRecyclerView 2");
                list = app.Do("submit VendorLookupSearchView nordic");
                Assert.Contains("RecyclerView 2 rows", list);
                app.Do("row VendorLookupRecyclerView 1");
                card = Detail(app, "[4] Items | 2");
                Assert.Contains("== LookupDetailActivity \"Nordic Paper Mill\"", card);
                Assert.Contains("[2] Phone | +46 26 150 900", card);
            }
        }

        [Fact]
        public void ScansOpenTheItemAndAnUnknownCodeGivesTheItemNotFoundMessage()
        {
            using (AppSession app = OpenLookups(0))
            {
                // The hardware scanner's broadcast; the variant comes with the barcode.
                app.Do("scan 5702000200125");
                string detail = Detail(app, "[7] Barcode | 5702000200125");
                Assert.Contains("== LookupDetailActivity \"5702000200125\"", detail);
                Assert.Contains("[0] Price | 9.95", detail);

                // The camera, started from the scan button, reads a code the back office does not know.
                app.Do("back");
                app.Do("camera 9999999999999");
                app.Do("tap BarcodeScanImageView");
                Assert.True(app.Driver.WaitFor("dialog: Item not found.", AppSession.Timeout), app.Driver.Screen());
                Assert.Contains("== ItemLookupActivity", app.Do("button positive"));
            }
        }
    }
}
