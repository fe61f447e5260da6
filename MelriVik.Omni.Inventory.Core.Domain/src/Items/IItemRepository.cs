/*
 * Declares local lookups for items, vendors, variants, extended variant values and units of
 * measure, plus an item count; items and vendors come by id, all, or by Query criteria.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public interface IItemRepository
    {
        Item ItemGetById(string itemId);
        Item ItemGetByBarcode(string itemBarcode);
        List<Item> ItemsGetAll(bool loadDetails);
        List<Item> ItemsGetByCriteria(Query query, bool loadDetails);
        Vendor VendorGetById(string vendorId);
        List<Vendor> VendorsGetAll();
        List<Vendor> VendorsGetByCriteria(Query query);
        /// <summary>
        /// Takes variantId before itemId, the reverse order of UOMGetByItemId's itemId then code.
        /// </summary>
        Variant VariantGetById(string variantId, string itemId);
        List<Variant> VariantsGetByItemId(string itemId);
        List<ExtendedVariant> VariantGetValues(string itemId);
        List<UnitOfMeasure> UOMGetListByItemId(string itemId);
        UnitOfMeasure UOMGetByItemId(string itemId, string code);
        int ItemsGetNumberOf();
    }
}
