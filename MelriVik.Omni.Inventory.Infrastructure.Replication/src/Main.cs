/*
 * Drives a replication run through setup data, work data, master data, customers and vendors.
 * ReplicateAll picks the stages to run from the ReplicationType and calls them in a fixed order.
 * None of the stages catch exceptions, so a failure in one stops every stage after it. In the
 * setup and work stages the first replication's XmlDoc is handed to the ones after it, so they can
 * share a single reply and must run after it. Each stage method clears the last-updated flag
 * before it replicates anything.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Replication;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication.Main
{
    /// <summary>
    /// The app's names stand beside the replication names for the same runs: All and OneList are
    /// a Full run (whether it is a complete or an incremental load follows from the sync records
    /// left after the caller cleared the database or not), Update is the run without master data,
    /// and CustomerVendor and Add are the customer and vendor run.
    /// </summary>
    public enum ReplicationType
    {
        /// <summary>
        /// Aliases compare equal to the value they are assigned, so ReplicateAll needs only three
        /// branches.
        /// </summary>
        Full = 0,
        VendorCustomer = 1,
        NoMasterData = 2,
        All = Full,
        OneList = Full,
        Update = NoMasterData,
        CustomerVendor = VendorCustomer,
        Add = VendorCustomer
    }

    public class Replication
    {
        public Replication(String deviceId, String url = "", Int32 timeOut = 10)
        {
        }

        /// <summary>
        /// A value outside the three defined numbers, such as one cast from an int, matches no
        /// branch and runs nothing.
        /// </summary>
        public void ReplicateAll(String storeId, String terminalId, String deviceId, ReplicationType replicationType)
        {          
            if (replicationType == ReplicationType.Full)
            {
                Console.WriteLine("Replication Setup Data");
                ReplicateSetupData(storeId, terminalId, deviceId);
                Console.WriteLine("Replication Work Data");
                ReplicateWorkData(storeId, terminalId);
                Console.WriteLine("Replication Master Data");
                // Master data is the stage that the NoMasterData run leaves out; customers and
                // vendors run in all three branches.
                ReplicateMasterData(storeId, terminalId);
                Console.WriteLine("Replication Customer Data");
                ReplicateCustomerData(storeId, terminalId);
                Console.WriteLine("Replication Vendor Data");
                ReplicateVendorData(storeId, terminalId);
            }
            else if (replicationType == ReplicationType.VendorCustomer)
            {
                ReplicateCustomerData(storeId, terminalId);
                ReplicateVendorData(storeId, terminalId);
            }
            else if (replicationType == ReplicationType.NoMasterData)
            {
                ReplicateSetupData(storeId, terminalId, deviceId);
                ReplicateWorkData(storeId, terminalId);
                ReplicateCustomerData(storeId, terminalId);
                ReplicateVendorData(storeId, terminalId);
            }
        }

        public void ReplicateSetupData(String storeId, String terminalId, String mobileDeviceId)
        {
            // Only this stage clears old log entries, through ClearLog.
            ClearLastUpdatedFlag();
            ClearLog();

            StoreReplication storeReplication = new StoreReplication();
            // Setting XmlDoc to null makes the store replication start without a reused reply.
            storeReplication.XmlDoc = null;
            storeReplication.Replicate(storeId, terminalId, mobileDeviceId);

            TerminalReplication terminalReplication = new TerminalReplication();
            // Terminal, staff and location replications receive whatever document the store
            // replication holds after its run; if that is still null, each sends its own request,
            // as LocationReplication does.
            terminalReplication.XmlDoc = storeReplication.XmlDoc;
            terminalReplication.Replicate(storeId, terminalId, mobileDeviceId);

            StaffReplication staffReplication = new StaffReplication();
            staffReplication.XmlDoc = storeReplication.XmlDoc;
            staffReplication.Replicate(storeId, terminalId, mobileDeviceId);

            LocationReplication locationReplication = new LocationReplication();
            locationReplication.XmlDoc = storeReplication.XmlDoc;
            locationReplication.Replicate(storeId, terminalId, mobileDeviceId);
        }

        public void ReplicateCustomerData(String storeId, String terminalId)
        {
            Console.WriteLine("CUSTOMER CLEAR LAST UPDATED FLAG");
            ClearLastUpdatedFlag();
            ICustomerReplication customer = new CustomerReplication();
            Console.WriteLine("STARTING CUSTOMER REPLICATION");
            customer.Replicate(storeId, terminalId);
        }

        public void ReplicateVendorData(String storeId, String terminalId)
        {
            Console.WriteLine("VENDOR CLEAR LAST UPDATED FLAG");
            ClearLastUpdatedFlag();
            IVendorReplication vendor = new VendorReplication();
            Console.WriteLine("STARTING VENDOR REPLICATION");
            vendor.Replicate(storeId, terminalId);
        }

        public void ReplicateWorkData(String storeId, String terminalId)
        {
            ClearLastUpdatedFlag();

            InventoryMaskReplication imr = new InventoryMaskReplication();
            imr.XmlDoc = null;
            imr.Replicate(storeId, terminalId);

            CountingAreaReplication car = new CountingAreaReplication();
            car.XmlDoc = imr.XmlDoc;
            car.Replicate(storeId, terminalId);

            MenuHeadersReplication mhr = new MenuHeadersReplication();
            // MenuHeadersReplication strips carriage returns and line feeds from the menu
            // elements' text in this document, and the same object then goes to
            // MenuLinesReplication.
            mhr.XmlDoc = imr.XmlDoc;
            mhr.Replicate(storeId, terminalId);

            MenuLinesReplication mlr = new MenuLinesReplication();
            mlr.XmlDoc = imr.XmlDoc;
            mlr.Replicate(storeId, terminalId);
        }

        /// <summary>
        /// Master data tables replicate one after another, so an exception leaves earlier tables
        /// done and later ones untouched.
        /// </summary>
        public void ReplicateMasterData(String storeId, String terminalId)
        {
            ClearLastUpdatedFlag();

            IBarcodeReplication barcodes = new BarcodeReplication();         
            barcodes.Replicate(storeId, terminalId);
            ShowProgress();

            IBarcodeMaskReplication barcodeMasks = new BarcodeMaskReplication();
            barcodeMasks.Replicate(storeId, terminalId);
            ShowProgress();

            IBarcodeMaskSegmentReplication barcodeMaskSegments = new BarcodeMaskSegmentReplication();
            barcodeMaskSegments.Replicate(storeId, terminalId);
            ShowProgress();

            IPriceReplication price = new PriceReplication();
            // Price replication takes the store id alone.
            price.Replicate(storeId);
            ShowProgress();

            IExtendedVariantValuesReplication extendedVariantValues = new ExtendedVariantValuesReplication();
            extendedVariantValues.Replicate(storeId, terminalId);
            ShowProgress();

            IItemReplication items = new ItemReplication();
            items.Replicate(storeId, terminalId);
            ShowProgress();

            IItemVariantReplication itemVariants = new ItemVariantReplication();
            itemVariants.Replicate(storeId, terminalId);
            ShowProgress();

            IItemUnitOfMeasureReplication itemUnitOfMeasure = new ItemUnitOfMeasureReplication();
            itemUnitOfMeasure.Replicate(storeId, terminalId);
            ShowProgress();
        }

        /// <summary>
        /// Deletes the master data tables, then clears the last-updated flag.
        /// </summary>
        public void DeleteAllMasterData()
        {
            DB.CreateDatabase();
            DataImportRepository cleanRepository = new DataImportRepository();
            cleanRepository.DeleteMasterData();

            ClearLastUpdatedFlag();
        }

        /// <summary>
        /// Every helper here calls DB.CreateDatabase before building its repository.
        /// </summary>
        private void ClearLastUpdatedFlag()
        {
            DB.CreateDatabase();
            DataSyncRepository syncRepository = new DataSyncRepository();
            syncRepository.ClearLastUpdatedFlag();
        }

        private void ClearLog()
        {
            DB.CreateDatabase();
            LogRepository logRepository = new LogRepository();
            logRepository.LogClearOlderThan(3);
        }

        private void ShowProgress()
        {
        }
    }
}
