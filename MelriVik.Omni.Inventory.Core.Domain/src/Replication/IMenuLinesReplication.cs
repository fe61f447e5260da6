/*
 * Declares one Replicate call for menu lines, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IMenuLinesReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
