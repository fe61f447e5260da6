/*
 * Declares a single Replicate call for barcodes, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IBarcodeReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
