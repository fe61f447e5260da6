/*
 * Declares card lookups for customers, items and vendors within a store and terminal; an item can
 * be looked up by item id, barcode or variant, with a location code.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Lookup
{
    public interface ILookupRepository
    {
        CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId);
        ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId);
        VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId);
    }
}
