/*
 * Chooses whether a document line's quantity is asked for or quick-scanned.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentQuantityMethod
    {
        Ask,
        QuickScan
    }
}
