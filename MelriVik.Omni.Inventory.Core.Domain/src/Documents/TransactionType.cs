/*
 * Three transaction kinds, worksheet, receiving and picking, numbered zero to two.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum TransactionType
    {
        Worksheet,
        Receiving,
        Picking
    }
}
