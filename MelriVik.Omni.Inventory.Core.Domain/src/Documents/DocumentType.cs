/*
 * Kinds of document: empty, an existing document, or one to create.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentType
    {
        Empty,
        Document,
        Create
    }
}
