/*
 * How an entry changes a line: add to quantity, change quantity, add line.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public enum MaskEntryType
    {
        AddToQty,
        ChangeQty,
        AddLine
    }
}
