/*
 * Declares one Replicate call for vendors, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IVendorReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
