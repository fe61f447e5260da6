/*
 * Whether a data update is full or partial; Full is zero.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    public enum DataUpdateType
    {
        Full,
        Update
    }
}
