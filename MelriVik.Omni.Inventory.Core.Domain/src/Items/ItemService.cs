/*
 * Looks up inventory items, variants and vendors through an injected item repository, exposing
 * each lookup as an async wrapper that runs the synchronous private method on the thread pool. A
 * scanned code is first tried as EAN-128; otherwise it is split by barcode masks, which are loaded
 * once from the mask repository and cached on the instance. A mask split can also carry an
 * embedded price and quantity, which are scaled to decimals, and a missing quantity is derived
 * from the store's item price. Free-text search tries a barcode match, then exact item id, then
 * description pattern.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Price;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using Domain;
using Domain.PCL.Barcode;
using Domain.Barcode;

namespace MelriVik.Omni.Inventory.Core.Domain.Items 
{
    public class ItemService
    {
        private IItemRepository repository;
        /// <summary>
        /// Masks are cached by the first parse that needs them, and later calls reuse this list
        /// even when a different mask repository is passed, so mask changes are not seen until a
        /// new service is created.
        /// </summary>
        private List<BarcodeMask> barcodeMasks;

        public ItemService(IItemRepository repository)
        {
            this.repository = repository;
        }

        private Item ItemGetById(string itemId)
        {
            // A null or empty id returns a placeholder UnknownItem with an empty id rather than
            // querying the repository.
            if (string.IsNullOrEmpty(itemId)) return new UnknownItem(string.Empty);
            var item = repository.ItemGetById(itemId);
            return item;
        }


        private string ParseBarcode(IBarcodeMaskRepository barcodeMaskRepository, string barcode)
        {
            if (string.IsNullOrEmpty(barcode))
            {
                return string.Empty;
            }

            // An EAN-128 result with a non-empty Barcode wins, and the masks are not loaded for
            // that call.
            var parsedEan128Barcode = Ean128Barcode.ParseEan128Code(barcode);
            if (!string.IsNullOrEmpty(parsedEan128Barcode.Barcode))
            {
                return parsedEan128Barcode.Barcode;
            }

            if (barcodeMasks == null)
            {
                barcodeMasks = barcodeMaskRepository.GetAll();
            }

            // Only the item part of the masked code is returned; any price or quantity fields it
            // carries are dropped here, unlike in ItemGetByBarcode.
            var res = BarcodeParser.Parse(barcodeMasks, barcode);
            return res.ItemBarcode;
        }

        private BarcodeLookupResult ItemGetByBarcode(IBarcodeMaskRepository barcodeMaskRepository, IPriceRepository priceRepository, string storeId, string barcode)
        {
            var result = new BarcodeLookupResult();

            if (string.IsNullOrEmpty(barcode))
            {
                // Empty input gives an UnknownItem, with Price and Qty left as the new result sets
                // them.
                result.Item = new UnknownItem(string.Empty);
                return result;
            }

            var parsedEan128Barcode = Ean128Barcode.ParseEan128Code(barcode);
            if (!string.IsNullOrEmpty(parsedEan128Barcode.Barcode))
            {
                barcode = parsedEan128Barcode.Barcode;
                // The EAN-128 path looks up the item only; Price and Qty are not filled in.
                var item = repository.ItemGetByBarcode(barcode);
                result.Item = item;
            }
            else
            {
                if (barcodeMasks == null)
                {
                    barcodeMasks = barcodeMaskRepository.GetAll();
                }

                var res = BarcodeParser.Parse(barcodeMasks, barcode);

                var item = repository.ItemGetByBarcode(res.ItemBarcode);

                result.Item = item;
                // Embedded values come as integers plus a count of decimals: Price 1234 with
                // PriceDecimals 2 gives 12.34, and Quantity 500 with QuantityDecimals 3 gives 0.5.
                result.Price = res.Price / (decimal) Math.Pow(10, res.PriceDecimals);
                result.Qty = (decimal) res.Quantity / (decimal) Math.Pow(10, res.QuantityDecimals);

                // A price-embedded label with no quantity gets Qty from the label price divided by
                // the store's unit price for the item, variant and base unit: 12.34 at 4.00 gives
                // 3.085. A zero or negative store price leaves Qty at 0, avoiding division by
                // zero.
                if (result.Qty == 0m && result.Price > decimal.Zero)
                {
                    decimal myprice = priceRepository.GetItemPrice(storeId, result.Item.Id, result.Item.Variant?.Id, result.Item.BaseUOM?.Code);
                    if (myprice > Decimal.Zero)
                    {
                        result.Qty = result.Price / myprice;
                    }
                }
            }
            return result;
        }

        private List<Item> ItemSeach(IBarcodeMaskRepository barcodeMaskRepository, IPriceRepository priceRepository, string storeId, string searchString, bool searchByBarcode)
        {
            if (searchByBarcode)
            {
                // Any exception from the barcode attempt is swallowed and the search falls through
                // to the text queries; only a real, non-unknown item ends the search here, as a
                // one-item list.
                try
                {
                    #region [Parse Barcode]

                    var result = ItemGetByBarcode(barcodeMaskRepository, priceRepository, storeId, searchString);
                    if (result != null && result.Item != null && !(result.Item is UnknownItem))
                    {
                        var itemresult = new List<Item>();
                        itemresult.Add(result.Item);
                        return itemresult;
                    }

                    #endregion
                }
                catch
                {
                }
            }

            // An empty search string returns every item; it gets here because an empty barcode
            // yields an UnknownItem.
            if (string.IsNullOrEmpty(searchString)) return repository.ItemsGetAll(false);

            List<Item> items = null;
            var query = new Query();
            var criterion = new Criterion("ITEMID", CriteriaOperator.Equal, searchString);
            query.Criteria.Add(criterion);
            items = repository.ItemsGetByCriteria(query, false);

            // The description pattern search runs only when the id query returned an empty list; a
            // null result is returned as null.
            if (items != null && items.Count == 0)
            {
                query = new Query();
                criterion = new Criterion("Description", CriteriaOperator.Like, searchString);
                query.Criteria.Add(criterion);
                items = repository.ItemsGetByCriteria(query, false);
            }
            return items;
        }

        private List<Vendor> VendorSearch(string searchString)
        {
            if (string.IsNullOrEmpty(searchString)) return repository.VendorsGetAll();

            var query = new Query();
            var criterion = new Criterion("Name", CriteriaOperator.Like, searchString);
            query.Criteria.Add(criterion);
            return repository.VendorsGetByCriteria(query);
        }

        private List<Variant> VariantGetListByItemId(string itemId)
        {
            return repository.VariantsGetByItemId(itemId);
        }

        private Variant VariantGetById(string variantId, string itemId)
        {
            return repository.VariantGetById(variantId, itemId);
        }

        private List<ExtendedVariant> VariantGetValues(string itemId)
        {
            return repository.VariantGetValues(itemId);
        }

        private int ItemsGetNumberOf()
        {
            return repository.ItemsGetNumberOf();
        }

        private List<UnitOfMeasure> GetUOMList(string itemId)
        {
            return repository.UOMGetListByItemId(itemId);
        }

        #region Async Methods

        /// <summary>
        /// Each wrapper below moves the blocking repository call onto the thread pool and returns
        /// its result unchanged; exceptions surface when the task is awaited.
        /// </summary>
        public async Task<Item> ItemGetByIdAsync(string itemId)
        {
            var item = await Task.Run(() => ItemGetById(itemId));
            return item;
        }

        public async Task<string> ParseBarcodeAsync(IBarcodeMaskRepository barcodeMaskRepository, string barcode)
        {
            string res = await Task.Run(() => ParseBarcode(barcodeMaskRepository, barcode));
            return res;
        }

        public async Task<BarcodeLookupResult> ItemGetByBarcodeAsync(IBarcodeMaskRepository barcodeMaskRepository, IPriceRepository priceRepository, string storeId, string barcode)
        {
            BarcodeLookupResult res = await Task.Run(() => ItemGetByBarcode(barcodeMaskRepository, priceRepository, storeId, barcode));
            return res;
        }

        public async Task<List<Item>> ItemSeachAsync(IBarcodeMaskRepository barcodeMaskRepository, IPriceRepository priceRepository, string storeId, string searchString, bool searchByBarcode)
        {
            List<Item> items = await Task.Run(() => ItemSeach(barcodeMaskRepository, priceRepository, storeId, searchString, searchByBarcode));
            return items;
        }

        public async Task<List<Vendor>> VendorSearchAsync(string searchString)
        {
            var vendors = await Task.Run(() => VendorSearch(searchString));
            return vendors;
        }

        public async Task<List<Variant>> VariantGetListByItemIdAsync(string itemId)
        {
            var variants = await Task.Run(() => VariantGetListByItemId(itemId));
            return variants;
        }

        public async Task<List<ExtendedVariant>> VariantGetValuesAsync(string itemId)
        {
            var variants = await Task.Run(() => VariantGetValues(itemId));
            return variants;
        }

        public async Task<Variant> VariantGetByIdAsync(string variantId, string itemId)
        {
            Variant item = await Task.Run(() => VariantGetById(variantId, itemId));
            return item;
        }

        public async Task<int> ItemsGetNumberOfAsync()
        {
            var total = await Task.Run(() => ItemsGetNumberOf());
            return total;
        }
        #endregion
    }
}
