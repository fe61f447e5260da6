/*
 * Declares one Replicate call for staff, taking store, terminal and mobile device ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IStaffReplication
    {
        void Replicate(string storeId, string terminalId, string mobileDeviceId);
    }
}
