/*
 * Special-case CreateDocumentValue that carries just an id and adds no behavior.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase
{
    public sealed class UnknownCreateDocumentValue : CreateDocumentValue
    {
        public UnknownCreateDocumentValue(string id) : base(id)
        {
        }
    }
}
