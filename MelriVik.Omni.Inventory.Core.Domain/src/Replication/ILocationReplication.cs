/*
 * Declares one Replicate call for locations, taking store, terminal and mobile device ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface ILocationReplication
    {
        void Replicate(string storeId, string terminalId, string mobileDeviceId);
    }
}
