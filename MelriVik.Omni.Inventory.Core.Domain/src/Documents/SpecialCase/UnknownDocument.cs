/*
 * Special-case Document that DocumentService returns for a null or empty id.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase
{
    public sealed class UnknownDocument : Document
    {
        public UnknownDocument(string documentId) : base(documentId)
        {
        }
    }
}
