/*
 * Declares one Replicate call for menu headers, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IMenuHeadersReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
