/*
 * Declares sending a mask's transaction with store, terminal and staff ids.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public interface IInventoryTransactionServerRepository
    {
        void TransactionSend(Mask mask, string storeId, string terminalId, string staffId);
    }
}
