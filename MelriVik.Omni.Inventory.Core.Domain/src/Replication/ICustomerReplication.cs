/*
 * Declares a single Replicate call for customers, given store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface ICustomerReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
