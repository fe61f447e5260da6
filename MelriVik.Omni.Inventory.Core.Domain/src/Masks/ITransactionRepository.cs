namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    /// <summary>
    /// Keeps a worksheet's journal on the device as an inventory transaction.
    /// </summary>
    public interface ITransactionRepository
    {
        void JournalSave(Mask mask, string storeId, string terminalId, string staffId);
    }
}
