/*
 * Serves item price lookups from the local SQLite store by delegating to a PriceProvider over a
 * connection opened for the single call.
 */
namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Price
{
    using System;
    using MelriVik.Omni.Inventory.Core.Domain;
    using MelriVik.Omni.Inventory.Core.Domain.Price;

    public class PriceRepository : IPriceRepository
    {
        /// <summary>
        /// Null variant and unit ids become empty strings before the lookup. Any failure is
        /// rethrown as SqLite_GetItemPrice.
        /// </summary>
        public decimal GetItemPrice(string storeId, string itemId, string variantId, string uomId)
        {
            if(variantId == null)
            {
                variantId = string.Empty;
            }
            if (uomId == null)
            {
                uomId = string.Empty;
            }
            
            try
            {
                // Each call opens and disposes its own connection, so nothing is shared between
                // lookups.
                using(var cn = new MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB.Connection())
                {
                    var priceProvider = new global::Infrastructure.Data.SQLite.Items.PriceProvider();
                    // The two trailing empty strings are passed on unchanged; only store, item,
                    // variant and unit vary per call.
                    return priceProvider.GetItemPrice(cn, storeId, itemId, variantId, uomId, string.Empty, string.Empty);
                }                
            }
            catch(Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_GetItemPrice, ex);
            }            
        }
    }
}
