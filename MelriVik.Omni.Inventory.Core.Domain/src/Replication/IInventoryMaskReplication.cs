/*
 * Declares one Replicate call for inventory masks, given store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IInventoryMaskReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
