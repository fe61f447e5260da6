/*
 * Parameterless ActionItem subtype that adds no state or behavior of its own.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    public class UnsentDocuments : ActionItem
    {
        public UnsentDocuments() { }
    }
}
