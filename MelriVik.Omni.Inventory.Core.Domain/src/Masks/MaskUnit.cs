/*
 * Which unit a mask uses: base, purchase or sales unit.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public enum MaskUnit
    {
        BaseUnit,
        PurchaseUnit,
        SalesUnit
    }
}
