/*
 * Holds the result of a barcode lookup: the matched item with a quantity and a price.
 */
using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Core.Domain.Barcode
{
    public class BarcodeLookupResult
    {
        public Item Item { get; set; }
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
    }
}
