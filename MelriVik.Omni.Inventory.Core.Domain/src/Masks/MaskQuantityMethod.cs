/*
 * Chooses whether a mask line's quantity is asked for or quick-scanned.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public enum MaskQuantityMethod
    {
        Ask,
        QuickScan
    }
}
