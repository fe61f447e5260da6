/*
 * Special-case ActiveDocumentValue that carries just an id and adds no behavior.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase
{
    public sealed class UnknownActiveDocumentValue : ActiveDocumentValue
    {
        public UnknownActiveDocumentValue(string id) : base(id)
        {
        }
    }
}
