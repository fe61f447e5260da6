using System;
using System.Linq;
using BackOffice;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Customers;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Locations;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Menus;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Price;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils;
using MelriVik.Omni.Inventory.Infrastructure.Replication.Main;
using Tests.Sqlite;
using Xunit;

namespace Tests.BackOffice
{
    /// <summary>
    /// Replication into a fresh database from the back-office stand-in, started on a free
    /// loopback port with its data file; the service client reaches it through the URL setting.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class ReplicationTests : IDisposable
    {
        /// <summary>
        /// Owned by the test instance: started in the constructor, stopped in Dispose.
        /// </summary>
        private readonly BackOfficeServer server;

        /// <summary>
        /// xUnit builds a new instance for each test, so these steps run before every test: a fresh
        /// database, a new server, and the service client pointed at its URL.
        /// </summary>
        public ReplicationTests()
        {
            SqliteHome.Fresh();
            server = new BackOfficeServer().Start(0);
            server.Log = System.IO.TextWriter.Null;
            // Follows Start, because the URL holds the port the server picked when started on port
            // 0.
            Utils.InitWebService("device-1", server.Url, 10);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static void Replicate(ReplicationType type, string storeId = "S0001", string terminalId = "HH01")
        {
            // Runs every step of the given type for the store and terminal; an error reply
            // surfaces as an exception, which AnErrorReplyStopsTheRunAndKeepsTheData expects.
            new Replication("", "", 10).ReplicateAll(storeId, terminalId, "", type);
        }

        private static int Synced(DataSyncCode code)
        {
            // Number of sync records kept for one table code; the update test checks them code by
            // code.
            return new DataSyncRepository().DataSyncGetById(code).Count;
        }

        [Fact]
        public void FullReplicationFillsTheTablesTheJobsRead()
        {
            Replicate(ReplicationType.All);

            var terminals = new TerminalRepository();
            // Both stores arrive, although the run names only S0001.
            Assert.Equal(new[] { "S0001", "S0002" }, terminals.StoresGetAll().Select(s => s.Id).OrderBy(s => s));
            Assert.Equal("Handheld 1, shop floor", terminals.TerminalGetById("HH01").Description);
            var staff = terminals.StaffGetById("102");
            // Each staff member carries a password and the id of the main menu they see; 102 gets
            // INV-COUNT, not INV-MAIN.
            Assert.Equal(("2345", "INV-COUNT"), (staff.Password, staff.InventoryMainMenuId));

            var menu = new MenuRepository().GetMenuTree("INV-MAIN").Root;
            Assert.Equal(new[] { "Worksheets", "Receive", "Pick", "Lookups", "Utilities" }, menu.Children.Select(c => c.Caption));
            // The first entry under Worksheets is a list of counting masks.
            var counts = Assert.IsType<MaskList>(menu.Children[0].Children[0].ActionItem);
            Assert.Equal(MaskType.Counting, counts.MaskType);

            var items = new ItemRepository();
            Assert.Equal(15, items.ItemsGetNumberOf());
            var shirt = items.ItemGetByBarcode("5702000200149");
            Assert.Equal(("20001", "WHT-L"), (shirt.Id, shirt.Variant.Id));
            Assert.Equal(4, items.VariantsGetByItemId("20001").Count);
            Assert.Equal(4, items.VariantGetValues("20001").Count);
            // The BOX unit of item 10001 has quantity 6.
            Assert.Equal(6m, items.UOMGetByItemId("10001", "BOX").Qty);
            Assert.Equal(5, items.VendorsGetAll().Count);
            // Two barcode masks come with three segments each.
            Assert.Equal(2, new BarcodeMaskRepository().GetAll().Count(m => m.Segments.Count == 3));
            Assert.Equal(new[] { "23IIIIIQQQQQC", "24IIIIIPPPPPC" }, new BarcodeMaskRepository().GetAll().Select(m => m.Mask).OrderBy(m => m));
            Assert.Equal(11.95m, new PriceRepository().GetItemPrice("S0001", "20001", "WHT-L", "PCS"));
            // Prices are kept per store: item 10001 reads 0 in S0002.
            Assert.Equal(0m, new PriceRepository().GetItemPrice("S0002", "10001", "", "PCS"));

            Assert.Equal(6, new CustomerRepository().CustomersGetAll().Count);
            Assert.Equal(4, new LocationRepository().LocationsGetAll().Count);
            Assert.Equal(8, new MaskRepository().MasksGetAll(new Query()).Count);
            Assert.Equal(4, new CountingAreaRepository().CountingAreasGetByMaskId("1001").Count);
        }

        [Fact]
        public void UpdateReplicationBringsOnlyTheRecordsAddedSince()
        {
            Replicate(ReplicationType.All);
            server.Change(data =>
            {
                // One new item with one unit, one barcode and one S0001 price, so the update has
                // one new record for each of those codes and none for variants.
                data.Items.Add(new ItemRow
                {
                    Id = "30006", Description = "Paper clips", Group = "OFFICE", BaseUom = "PCS", Vendor = "V400",
                    Units = { new UnitRow { Code = "PCS", Qty = 1 } },
                    Barcodes = { new BarcodeRow { Id = "5704000300617" } },
                    Prices = { new PriceRow { Store = "S0001", Price = 1.25m } }
                });
                data.Customers.Add(new PartnerRow { Id = "C0007", Name = "Dockside Bakery" });
                data.Vendors.Add(new PartnerRow { Id = "V600", Name = "Clip Works" });
                // These two names carry apostrophes, so a name that breaks quoting would show up
                // below.
                data.Customers.Add(new PartnerRow { Id = "C0008", Name = "O'Hara Deli" });
                data.Vendors.Add(new PartnerRow { Id = "V700", Name = "Ann's Tools" });
            });

            // OneList is the update run here; it follows the full run above.
            Replicate(ReplicationType.OneList);

            // After both runs, Item, Barcode, UOM and Price each show one sync record, and Variant
            // shows none.
            Assert.Equal(new[] { 1, 1, 1, 1, 0 }, new[] { DataSyncCode.Item, DataSyncCode.Barcode, DataSyncCode.UOM, DataSyncCode.Price, DataSyncCode.Variant }.Select(Synced));
            var items = new ItemRepository();
            // 15 items from the full run plus 30006 gives 16.
            Assert.Equal(16, items.ItemsGetNumberOf());
            Assert.Equal("30006", items.ItemGetByBarcode("5704000300617").Id);
            Assert.Equal(1.25m, new PriceRepository().GetItemPrice("S0001", "30006", "", "PCS"));
            Assert.Contains(new CustomerRepository().CustomersGetAll(), c => c.Id == "C0007");
            Assert.Contains(items.VendorsGetAll(), v => v.Id == "V600");
            // A name with an apostrophe is kept as the back office sent it.
            Assert.Contains(new CustomerRepository().CustomersGetAll(), c => c.Name == "O'Hara Deli");
            Assert.Contains(items.VendorsGetAll(), v => v.Name == "Ann's Tools");
        }

        [Fact]
        public void CustomerVendorReplicationBringsCustomersAndVendorsAlone()
        {
            // With no full run first, this type alone fills customers and vendors and leaves items
            // and stores empty.
            Replicate(ReplicationType.CustomerVendor);

            Assert.Equal(6, new CustomerRepository().CustomersGetAll().Count);
            Assert.Equal(5, new ItemRepository().VendorsGetAll().Count);
            Assert.Equal(0, new ItemRepository().ItemsGetNumberOf());
            Assert.Empty(new TerminalRepository().StoresGetAll());
        }

        /// <summary>
        /// The back office answers an unknown store, or a terminal of another store, with an error
        /// code; the run stops with the replication error and keeps what was replicated before.
        /// </summary>
        [Theory]
        [InlineData(ReplicationType.All, "S0001", "HH11")]
        [InlineData(ReplicationType.CustomerVendor, "S9999", "HH01")]
        public void AnErrorReplyStopsTheRunAndKeepsTheData(ReplicationType type, string storeId, string terminalId)
        {
            // The full run gives the data the failing run must leave in place.
            Replicate(ReplicationType.All);

            // The back office answers HH11 with S0001, or store S9999, with an error code.
            Assert.Throws<InventoryException>(() => Replicate(type, storeId, terminalId));

            // The counts and the staff menu match those after the full run.
            Assert.Equal(2, new TerminalRepository().StoresGetAll().Count);
            Assert.Equal(6, new CustomerRepository().CustomersGetAll().Count);
            Assert.Equal("INV-MAIN", new TerminalRepository().StaffGetById("101").InventoryMainMenuId);
        }
    }
}
