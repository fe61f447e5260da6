/*
 * Declares a single Replicate call for counting areas, given store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface ICountingAreaReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
