/*
 * Routes imported lists to the per-table import repositories. Each Add method creates a new
 * repository and forwards its list to Save, and any exception goes back to the caller.
 * AddMasterData runs five master-data saves in a fixed order (items, barcodes, units of measure,
 * variant registrations, extended variant values). Each save opens its own connection and
 * transaction, so a failure partway keeps the tables already written and skips the rest.
 * DeleteMasterData clears the same five tables, and the two index methods hand off to
 * MaintenanceRepository. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using LSOmni.Contracts.Data;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using System.Threading;
using LSOmni.Contracts.Data.Inventory.Replication;
using Item = LSOmni.Contracts.Data.Inventory.Replication.Item;
using Barcode = LSOmni.Contracts.Data.Inventory.Replication.Barcode;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport
{
    public class DataImportRepository 
    {
        void DebugWrite(string msg)
        {
            msg = string.Format(" ThreadID {0}/{1}  {2} - {3}", Thread.CurrentThread.ManagedThreadId.ToString(), Thread.CurrentThread.Name, DateTime.Now.ToString(), msg);
        }

        #region Masterdata
        /// <summary>
        /// Because each repository's Save returns early on null or empty input, a caller can pass
        /// null for any of the five lists to skip that table while the others still import. An
        /// exception in, for example, AddUnitOfMeasures leaves items and barcodes committed and
        /// never reaches variant registrations or extended variant values.
        /// </summary>
        public void AddMasterData(List<Item> itemList,
                                                List<Barcode> barcodeList,
                                                List<UnitOfMeasureDTO> uomList,
                                                List<ItemVariantRegistration> itemVariantRegistrationList,
                                                List<ExtendedVariant> extendedVariantValueList)
        {
            AddItems(itemList);
            AddBarcodes(barcodeList);
            AddUnitOfMeasures(uomList);
            AddItemVariantRegistrations(itemVariantRegistrationList);
            AddExtendedVariantValues(extendedVariantValueList);
        }

        /// <summary>
        /// Each DeleteAll commits on its own, so an exception here stops the remaining clears and
        /// leaves the earlier tables already empty. The clear order differs from AddMasterData's
        /// insert order.
        /// </summary>
        public void DeleteMasterData()
        {
            ItemImportRepository itemImportRepository = new ItemImportRepository();
            itemImportRepository.DeleteAll();

            BarcodeImportRepository barcodeImportRepository = new BarcodeImportRepository();
            barcodeImportRepository.DeleteAll();

            ItemVariantRegistrationsImportRepository itemVariantRegistrationsImportRepository = new ItemVariantRegistrationsImportRepository();
            itemVariantRegistrationsImportRepository.DeleteAll();

            UnitOfMeasuresImportRepository uomImportRepository = new UnitOfMeasuresImportRepository();
            uomImportRepository.DeleteAll();

            ExtendedVariantValuesImportRepository extendedVariantValuesImportRepository = new ExtendedVariantValuesImportRepository();
            extendedVariantValuesImportRepository.DeleteAll();
        }

        public void DropAllIndexes()
        {
            // A new MaintenanceRepository is created per call; nothing is cached between
            // DropAllIndexes and CreateAllIndexes.
            MaintenanceRepository maintenanceRepository = new MaintenanceRepository();

            maintenanceRepository.DropAllIndexes();
        }

        public void CreateAllIndexes()
        {
            MaintenanceRepository maintenanceRepository = new MaintenanceRepository();

            maintenanceRepository.CreateAllIndexes();
        }
        #endregion

        #region Import one table

        /// <summary>
        /// Upserts vendors. Entries whose Action is Delete are removed by vendor ID instead of
        /// being written.
        /// </summary>
        public void AddVendors(List<VendorDTO> vendorList)
        {
            try
            {
                VendorImportRepository vendorImportRepository = new VendorImportRepository();
                // The vendor table is not cleared first, so vendors absent from the list keep
                // their rows; a null or empty list makes no change.
                vendorImportRepository.Save(vendorList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddCustomers(List<LSOmni.Contracts.Data.Inventory.Customer> customerList)
        {
            try
            {
                // Customers flagged Del are deleted by id and the rest are upserted; existing
                // customers not in the list remain.
                CustomerImportRepository customerImportRepository = new CustomerImportRepository();
                customerImportRepository.Save(customerList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces every staff row with the given list. A null or empty list keeps the current
        /// rows.
        /// </summary>
        public void AddStaffs(List<Staff> staffList)
        {
            try
            {
                // StaffImportRepository.Save deletes entries flagged Del and upserts the others
                // without clearing STAFFTABLE, so staff missing from the list stay stored.
                StaffImportRepository staffImportRepository = new StaffImportRepository();
                staffImportRepository.Save(staffList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddInventoryLocations(List<Location> inventoryLocationsList)
        {
            try
            {
                // The repository deletes all locations and inserts the list in one transaction, so
                // the stored locations match the list afterwards; a null or empty list keeps them.
                InventoryLocationsImportRepository inventoryLocationsImportRepository = new InventoryLocationsImportRepository();
                inventoryLocationsImportRepository.Save(inventoryLocationsList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void AddStores(List<Store> storeList)
        {
            try
            {
                StoreImportRepository storeImportRepository = new StoreImportRepository();
                storeImportRepository.Save(storeList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddTerminals(List<Terminal> terminalList)
        {
            try
            {
                TerminalImportRepository terminalImportRepository = new TerminalImportRepository();
                terminalImportRepository.Save(terminalList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddCountingAreas(List<CountingArea> countingAreaList)
        {
            try
            {
                // Counting areas are replaced as a whole: the clear and the inserts share one
                // transaction in CountingAreaImportRepository.
                CountingAreaImportRepository countingAreaImportRepository = new CountingAreaImportRepository();
                countingAreaImportRepository.Save(countingAreaList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddInventoryMasks(List<InventoryMaskDTO> maskList)
        {
            try
            {
                // Masks are replaced as a whole; a mask whose numeric text fields cannot be
                // converted aborts the whole batch and the previous masks stay.
                InventoryMasksImportRepository inventoryMasksImportRepository = new InventoryMasksImportRepository();
                inventoryMasksImportRepository.Save(maskList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces every menu header with the given list. A null or empty list keeps the current
        /// rows.
        /// </summary>
        public void AddMenuHeaders(List<MenuHeader> menuHeaderList)
        {
            try
            {
                MenuHeadersImportRepository menusImportRepository = new MenuHeadersImportRepository();
                menusImportRepository.Save(menuHeaderList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Replaces every menu line with the given list. A null or empty list keeps the current
        /// rows.
        /// </summary>
        public void AddMenuLines(List<MenuLine> menuLineList)
        {
            try
            {
                MenuLinesImportRepository menuLinesImportRepository = new MenuLinesImportRepository();
                menuLinesImportRepository.Save(menuLineList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Import methods for masterdata, called from above methods

        /// <summary>
        /// These private helpers are called only from AddMasterData, one per master-data table.
        /// </summary>
        void AddItems(List<Item> itemList)
        {
            try
            {
                ItemImportRepository itemImportRepository = new ItemImportRepository();
                itemImportRepository.Save(itemList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void AddBarcodes(List<Barcode> barcodes)
        {
            try
            {
                // Barcodes go to the replication database and are upserted without clearing the
                // table.
                BarcodeImportRepository barcodeImportRepository = new BarcodeImportRepository();
                barcodeImportRepository.Save(barcodes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unit of measure rows are written through the replication connection string.
        /// </summary>
        void AddUnitOfMeasures(List<UnitOfMeasureDTO> uomList)
        {
            try
            {
                // UnitOfMeasuresImportRepository opens SqlMobileHelper.ConnectionString and
                // upserts rows without clearing UOMTABLE.
                UnitOfMeasuresImportRepository uomImportRepository = new UnitOfMeasuresImportRepository();
                uomImportRepository.Save(uomList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void AddExtendedVariantValues(List<ExtendedVariant> extendedVariantValueList)
        {
            try
            {
                // Extended variant values are upserted into the replication database without
                // clearing the table first.
                ExtendedVariantValuesImportRepository evvImportRepository = 
                                                                new ExtendedVariantValuesImportRepository();
                evvImportRepository.Save(extendedVariantValueList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        void AddItemVariantRegistrations(List<ItemVariantRegistration> itemVariantRegistrationList)
        {
            try
            {
                ItemVariantRegistrationsImportRepository imvrImportRepository =
                                                                new ItemVariantRegistrationsImportRepository();
                imvrImportRepository.Save(itemVariantRegistrationList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    }
}
