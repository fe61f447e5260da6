/*
 * Turns item, customer and vendor lookups into tasks by forwarding every argument, unchanged and
 * in order, to an injected ILookupRepository. Each public async method runs the matching private
 * synchronous wrapper on a thread-pool thread through Task.Run and awaits it, so the caller's
 * thread is not held during the repository call. Nothing is validated, cached or transformed, so
 * whatever the repository returns or throws passes straight through, with exceptions surfacing
 * when the returned task is awaited.
 */
using System.Threading.Tasks;

namespace MelriVik.Omni.Inventory.Core.Domain.Lookup
{
    public class LookupService
    {
        /// <summary>
        /// Assigned only in the constructor with no null check, so a null repository fails only
        /// when the first lookup runs.
        /// </summary>
        private ILookupRepository lookupRepository;

        public LookupService(ILookupRepository lookupRepository)
        {
            this.lookupRepository = lookupRepository;
        }
        private ItemLookup ItemLookupGet(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            return lookupRepository.ItemLookupGet(itemId,  barcode,  variantId,  cardView,  locationCode,  storeId,  terminalId);
        }
        private CustomerLookup CustomerLookupGet(string customerId, string cardView, string storeId, string terminalId)
        {
            return lookupRepository.CustomerLookupGet(customerId,  cardView,  storeId,  terminalId);
        }
        private VendorLookup VendorLookupGet(string vendorId, string cardView, string storeId, string terminalId)
        {
            return lookupRepository.VendorLookupGet(vendorId,  cardView,  storeId,  terminalId);
        }

        /// <summary>
        /// The returned task completes with the repository's ItemLookup, or faults if the
        /// repository call throws.
        /// </summary>
        public async Task<ItemLookup> ItemLookupGetAsync(string itemId, string barcode, string variantId, string cardView, string locationCode, string storeId, string terminalId)
        {
            return await Task.Run(() => ItemLookupGet(itemId, barcode, variantId, cardView, locationCode, storeId, terminalId));
        }

        public async Task<CustomerLookup> CustomerLookupGetAsync(string customerId, string cardView, string storeId, string terminalId)
        {
            return await Task.Run(() => CustomerLookupGet(customerId,  cardView,  storeId,  terminalId));
        }

        public async Task<VendorLookup> VendorLookupGetAsync(string vendorId, string cardView, string storeId, string terminalId)
        {
            return await Task.Run(() => VendorLookupGet(vendorId, cardView, storeId, terminalId));
        }
    }
}
