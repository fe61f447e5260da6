/*
 * Lists how a document is entered: undetermined, blind, from a list, or created.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentInputType
    {
        Undetermined,
        Blind,
        List,
        Create
    }
}
