/*
 * Declares a decimal price lookup for an item by store, variant and unit.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Price
{
    public interface IPriceRepository
    {
        decimal GetItemPrice(string storeId, string itemId, string variantId, string uomId);
    }
}
