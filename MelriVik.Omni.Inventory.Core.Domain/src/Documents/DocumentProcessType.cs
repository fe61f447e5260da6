/*
 * Distinguishes the two document processes, receiving and picking, used when filtering documents.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentProcessType
    {
        Receive,
        Pick
    }
}
