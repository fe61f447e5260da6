/*
 * Declares one Replicate call for item units of measure, given store, terminal.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IItemUnitOfMeasureReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
