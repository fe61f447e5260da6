namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    /// <summary>
    /// Pulls item prices; prices depend on the store only.
    /// </summary>
    public interface IPriceReplication
    {
        void Replicate(string storeId);
    }
}
