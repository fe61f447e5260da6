/*
 * Wraps the item service for screens, pairing each item, variant, barcode and vendor lookup with
 * exception handling. Each method starts from a fallback result, awaits the service, and on an
 * exception passes it to HandleUIExceptionAsync and returns that fallback instead. The barcode
 * mask and price repositories are created once per model and reused by every call that needs them.
 * Store-scoped lookups read the store id from AppData.Terminal.Store at call time, so a terminal
 * and store must already be set.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Price;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Price;
using Presentation.Dialogs;
using Presentation.Utils;

namespace Presentation.Models
{
    public class ItemModel : BaseModel
    {
        /// <summary>
        /// Built once in the constructor over its own ItemRepository and shared by all methods of
        /// this model.
        /// </summary>
        private ItemService itemService;
        private IBarcodeMaskRepository barcodeMaskRepository;
        private IPriceRepository priceRepository;

        public ItemModel(Context context)
            : base(context)
        {
            itemService = new ItemService(new ItemRepository());
            barcodeMaskRepository = new BarcodeMaskRepository();
            this.priceRepository = new PriceRepository();
        }

        public async System.Threading.Tasks.Task<List<Item>> ItemSearch(string searchString, bool searchByBarcode, bool showProgressDialog = true)
        {
            // Stays null if the search throws, so callers must tell a null (failed) result apart
            // from an empty list (no matches).
            List<Item> items = null;

            // The dialog is created even when showProgressDialog is false; Show and Dismiss are
            // both gated on the same flag, so a dialog is only dismissed if it was shown.
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.msg_searching));
            
            if (showProgressDialog)
            {
                progressDialog.Show();
            }
            
            try
            {
                items = await itemService.ItemSeachAsync(barcodeMaskRepository, this.priceRepository, AppData.Terminal.Store.Id, searchString, searchByBarcode);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            // Dismissal comes after the catch, so the dialog stays visible while
            // HandleUIExceptionAsync runs and is closed whether or not the search threw.
            if (showProgressDialog)
            {
                progressDialog.Dismiss();
            }

            return items;
        }

        public async System.Threading.Tasks.Task<Item> ItemGetByItemId(string itemId)
        {
            // Fallback placeholder carrying the requested id; it is replaced only if the service
            // call completes without throwing.
            Item item = new UnknownItem(itemId);
            
            try
            {
                item = await itemService.ItemGetByIdAsync(itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            return item;
        }

        public async System.Threading.Tasks.Task<Variant> VariantGetById(string itemId, string variantId)
        {
            // Fallback variant built from the requested variant id alone.
            Variant variant = new Variant(variantId);
            
            try
            {
                // The service takes the variant id first and the item id second, the reverse of
                // this method's own parameter order.
                variant = await itemService.VariantGetByIdAsync(variantId, itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return variant;
        }

        public async System.Threading.Tasks.Task<string> ParseBarcode(string barcode)
        {
            // An empty string is returned when parsing throws, so callers cannot tell a failure
            // from a barcode that parsed to nothing.
            string parsedBarcode = string.Empty;

            try
            {
                parsedBarcode = await itemService.ParseBarcodeAsync(barcodeMaskRepository, barcode);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return parsedBarcode;
        }

        public async System.Threading.Tasks.Task<BarcodeLookupResult> ItemGetByBarcode(string barcode, bool showError)
        {
            // The fallback result wraps an UnknownItem built from the raw barcode, so callers
            // always receive a result object even on failure.
            var result = new BarcodeLookupResult { Item = new UnknownItem(barcode) };
            
            try
            {
                result = await itemService.ItemGetByBarcodeAsync(barcodeMaskRepository, this.priceRepository, AppData.Terminal.Store.Id, barcode);
            }
            catch (Exception ex)
            {
                // When showError is false the exception is swallowed without calling the handler
                // and the fallback result is returned silently.
                if (showError)
                {
                    await HandleUIExceptionAsync(ex);
                }
            }
            
            return result;
        }

        public async System.Threading.Tasks.Task<List<Vendor>> VendorSearch(string searchString)
        {
            // Null on failure, as in ItemSearch.
            List<Vendor> vendors = null;

            try
            {
                vendors = await itemService.VendorSearchAsync(searchString);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            return vendors;
        }

        public async System.Threading.Tasks.Task<List<Variant>> VariantsGetByItemId(string itemId)
        {
            // Null when the lookup throws; otherwise whatever list the service returns.
            List<Variant> variants = null;
            
            try
            {
                variants = await itemService.VariantGetListByItemIdAsync(itemId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return variants;
        }
    }
}
