namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// What a menu leaf does; the screen picks the action by the item's type.
    /// </summary>
    public abstract class ActionItem
    {
    }
}
