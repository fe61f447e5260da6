/*
 * Fetches customer, item and vendor lookup data from the web-service lookup repository. Each
 * method shows a progress dialog while the request runs and adds the current terminal's store id
 * and terminal id from AppData. A failure goes to HandleUIExceptionAsync, and the method then
 * returns null.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Lookup;
using Presentation.Dialogs;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Lookup;
using Presentation.Utils;

namespace Presentation.Models
{
    public class LookupModel : BaseModel
    {
        LookupService lookupService;

        public LookupModel(Context context) : base(context)
        {
            this.lookupService = new LookupService(new LookupRepository());
        }

        public async Task<CustomerLookup> CustomerLookupGet(string customerId, string cardView)
        {
            CustomerLookup customerLookup = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingCustomerLookup));
            progressDialog.Show();

            try
            {
                // AppData.Terminal and its Store are dereferenced before the call, so they must
                // already be set when a lookup is requested.
                customerLookup = await this.lookupService.CustomerLookupGetAsync(customerId, cardView, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            // Dismiss runs after the catch, so the dialog closes both after success and after the
            // handler has finished.
            progressDialog.Dismiss();

            return customerLookup;
        }
        
        public async Task<ItemLookup> ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode)
        {
            ItemLookup itemLookup = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingItemLookup));
            progressDialog.Show();

            try
            {
                // Item id, barcode and variant id are all passed through unchanged; this method
                // does not pick between them.
                itemLookup = await this.lookupService.ItemLookupGetAsync(itemId, barcode, variantId, cardView, locationCode, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            progressDialog.Dismiss();

            return itemLookup;
        }
        
        public async Task<VendorLookup> VendorLookupGet(string vendorId, string cardView)
        {
            VendorLookup vendorLookup = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingVendorLookup));
            progressDialog.Show();

            try
            {
                // This follows the customer lookup, keyed on the vendor id instead.
                vendorLookup = await this.lookupService.VendorLookupGetAsync(vendorId, cardView, AppData.Terminal.Store.Id, AppData.Terminal.Id);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            progressDialog.Dismiss();

            return vendorLookup;
        }
    }
}
