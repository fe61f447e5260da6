/*
 * Declares one Replicate call for items, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IItemReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
