/*
 * Which key an item search uses: none, item, barcode, or one then the other.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public enum MaskSearchForItemBy
    {
        None,
        Item,
        Barcode,
        ItemThenBarcode, 
        BarcodeThenItem
    }
}
