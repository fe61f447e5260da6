/*
 * Runs against a fresh SQLite database and checks two things. First, the replication progress kept
 * per sync code in DATASYNCTABLE. Second, that clearing customers and vendors and then re-creating
 * the database on a populated file removes only those and their sync rows. Both tests write sync
 * rows through the Sync helper and read them back through the repository and DataSyncService. The
 * collection attribute keeps these tests from running in parallel with the other SQLite tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Customers;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Xunit;
using CustomerDto = LSOmni.Contracts.Data.Inventory.Customer;

namespace Tests.Sqlite
{
    /// <summary>
    /// The database file's lifecycle and the replication bookkeeping kept in DATASYNCTABLE.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class DatabaseTests
    {
        private readonly DataSyncRepository syncs = new DataSyncRepository();

        public DatabaseTests()
        {
            // xUnit builds the class once per test, so every test starts from a fresh database.
            SqliteHome.Fresh();
        }

        private void Sync(DataSyncCode code, int count, int total, string lastKey, DataUpdateType type, bool done)
        {
            // As BaseReplication.SaveToDataSync records each batch.
            syncs.DataSyncSave(new DataSync(code)
            {
                Count = count, TotalCount = total, LastRowUpdated = true, LastRecordKey = lastKey,
                DataUpdateType = type, InitialReplicationDone = done
            });
        }

        [Fact]
        public async Task SyncRecordsKeepOneRowPerCodeAndMarkTheLastSaved()
        {
            var status = new DataSyncService(syncs);
            // Item is saved part-way, 100 of 250 rows with last key I100 and initial replication
            // not done. Vendor is saved complete afterwards, which makes it the last row saved.
            Sync(DataSyncCode.Item, 100, 250, "I100", DataUpdateType.Full, false);
            Sync(DataSyncCode.Vendor, 4, 4, "V4", DataUpdateType.Full, true);

            Assert.Equal(DataSyncCode.Vendor.ToString(), (await status.DataSyncGetLastAsync()).Id);
            Assert.Equal("I100", syncs.DataSyncGetById(DataSyncCode.Item, DataUpdateType.Full).LastRecordKey);
            // The stored Item row has type Full, so asking for it with type Update is expected to
            // find nothing.
            Assert.Null(syncs.DataSyncGetById(DataSyncCode.Item, DataUpdateType.Update));

            // Saving Item again with type Update is expected to replace its row rather than add
            // one. The total stays 2 and the row now reads 250, I250, Update, done.
            Sync(DataSyncCode.Item, 250, 250, "I250", DataUpdateType.Update, true);

            var item = await status.DataSyncGetByIdAsync(DataSyncCode.Item);
            Assert.Equal((250, "I250", DataUpdateType.Update, true, true),
                (item.Count, item.LastRecordKey, item.DataUpdateType, item.InitialReplicationDone, item.LastRowUpdated));
            // The re-saved Item row now counts as the last saved, taking over from Vendor.
            Assert.Equal(DataSyncCode.Item.ToString(), (await status.DataSyncGetLastAsync()).Id);
            Assert.Equal(2, (await status.DataSyncGetAllAsync()).Count);
        }

        [Fact]
        public async Task ClearingCustomersAndVendorsOnALiveDatabaseLeavesTheRest()
        {
            MasterData.Import();
            var import = new DataImportRepository();
            import.AddCustomers(new List<CustomerDto> { new CustomerDto { Id = "C1", Name = "Ann O'Neil" }, new CustomerDto { Id = "C2", Name = "Bob" } });
            import.AddVendors(new List<VendorDTO> { new VendorDTO { Id = "V100", Name = "Acme", Action = VendorAction.InsertUpdate } });
            Sync(DataSyncCode.Customer, 2, 2, "C2", DataUpdateType.Full, true);
            Sync(DataSyncCode.Vendor, 1, 1, "V100", DataUpdateType.Full, true);
            Sync(DataSyncCode.Item, 2, 2, "I2", DataUpdateType.Full, true);
            var customers = new CustomerService(new CustomerRepository());
            // The search for "Neil" is expected to find C1 by part of its name, with the
            // apostrophe in Ann O'Neil going through import and search intact.
            Assert.Equal("C1", (await customers.CustomerGetListAsync("Neil")).Single().Id);

            DB.DeleteCustomerVendor();
            // Re-creating the database after the delete must not wipe a live file. The item count
            // still being 2 shows the master data survived.
            DB.CreateDatabase();

            Assert.Empty(await customers.CustomerGetListAsync(null));
            Assert.Empty(new ItemRepository().VendorsGetAll());
            // Only the Item sync row is expected to remain, so clearing customers and vendors also
            // drops their replication records.
            Assert.Equal(new[] { DataSyncCode.Item.ToString() }, syncs.DataSyncGetAll().Select(s => s.Id));
            Assert.Equal(2, await new ItemService(new ItemRepository()).ItemsGetNumberOfAsync());
        }
    }
}
