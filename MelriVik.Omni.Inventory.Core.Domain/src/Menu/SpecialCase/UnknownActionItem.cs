using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Core.Domain.Menu.SpecialCase
{
    /// <summary>
    /// Special case for a menu line whose action code is not known; it runs nothing.
    /// </summary>
    public sealed class UnknownActionItem : ActionItem
    {
        public UnknownActionItem() { }
    }
}
