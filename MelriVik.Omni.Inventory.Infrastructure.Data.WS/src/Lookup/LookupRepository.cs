/*
 * Wraps three lookup calls to GarriZo.Inventory. Each method packs its arguments into a request
 * object, sends it, and converts the reply with LookupFactory. Any exception from the call or the
 * conversion goes to HandleException from BaseWSRepository, and if that returns, the method
 * returns null.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Lookup;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base;
using LSOmni.Contracts.Data.Inventory.Requests;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Lookup
{
    public class LookupRepository : BaseWSRepository, ILookupRepository
    {
        public CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId)
        {
            CustomerLookupRequest request = new CustomerLookupRequest()
            {
                CustomerId = customerId,
                CardView = cardView,
                StoreId = storeId,
                TerminalId = terminalId
            };
            // A new GarriZo.Inventory and a new LookupFactory are created on every call, so
            // nothing is shared between calls or methods.
            GarriZo.Inventory invSer = new GarriZo.Inventory();
            LookupFactory factory = new LookupFactory();

            try
            {

                // The conversion runs inside the try. A null reply, which makes the factory throw
                // NullReferenceException, is therefore handled the same way as a failed call.
                return factory.BuildEntity(invSer.CustomerLookupGet(request));

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            // Reached only when HandleException returns instead of rethrowing, so callers must
            // treat null as a failed lookup.
            return null;
        }

        public ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            // ItemLookupRequest is named through LSOmni.Contracts.Data.Inventory, whereas the
            // customer and vendor request types come from the Requests namespace imported above.
            LSOmni.Contracts.Data.Inventory.ItemLookupRequest request = new LSOmni.Contracts.Data.Inventory.ItemLookupRequest()
            {
                Barcode = barcode,
                CardView = cardView,
                ItemId = itemId,
                LocationCode = locationCode,
                StoreId = storeId,
                TerminalId = terminalId,
                VariantId = variantId
            };
            GarriZo.Inventory invSer = new GarriZo.Inventory();
            LookupFactory factory = new LookupFactory();

            try
            {

                return factory.BuildEntity(invSer.ItemLookupGet(request));

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }


        public VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId)
        {
            VendorLookupRequest request = new VendorLookupRequest()
            {
                VendorId = vendorId,
                CardView = cardView,
                StoreId = storeId,
                TerminalId = terminalId
            };
            GarriZo.Inventory invSer = new GarriZo.Inventory();
            LookupFactory factory = new LookupFactory();

            try
            {

                return factory.BuildEntity(invSer.VendorLookupGet(request));

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

            return null;
        }
    }
}
