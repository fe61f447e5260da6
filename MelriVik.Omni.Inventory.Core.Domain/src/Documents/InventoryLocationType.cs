namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Mirrors DocumentProcessType by name; values match only while both keep this order.
    /// </summary>
    public enum InventoryLocationType
    {
        Receive,
        Pick,
        /// <summary>
        /// A location that is the store itself, as documents reloaded from the device have.
        /// </summary>
        Store
    }
}
