namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    /// <summary>
    /// Pulls the segments of the barcode masks for the given store and terminal.
    /// </summary>
    public interface IBarcodeMaskSegmentReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
