/*
 * Declares one Replicate call for extended variant values, given store and terminal.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IExtendedVariantValuesReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
