namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Starts a replication; UpdateType tells a full reload from an update of the changes.
    /// </summary>
    public class CustomerVendorDataUpdate : ActionItem
    {
        public CustomerVendorDataUpdate(DataUpdateType updateType)
        {
            UpdateType = updateType;
        }

        public DataUpdateType UpdateType { get; }
    }
}
