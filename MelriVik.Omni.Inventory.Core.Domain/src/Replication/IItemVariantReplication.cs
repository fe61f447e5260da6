/*
 * Declares one Replicate call for item variants, taking store and terminal ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Replication
{
    public interface IItemVariantReplication
    {
        void Replicate(string storeId, string terminalId);
    }
}
