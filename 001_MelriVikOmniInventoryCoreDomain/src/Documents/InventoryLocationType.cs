namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Mirrors DocumentProcessType by name; values match only while both keep this order.
    /// </summary>
    public enum InventoryLocationType
    {
        Receive,
        Pick
    }
}
