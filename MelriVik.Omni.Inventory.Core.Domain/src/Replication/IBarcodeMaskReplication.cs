namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    /// <summary>
    /// Pulls barcode masks for the given store and terminal.
    /// </summary>
    public interface IBarcodeMaskReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
