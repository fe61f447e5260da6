namespace MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase
{
    /// <summary>
    /// Special case for the Store class where the store is unknown
    /// </summary>
    public sealed class UnknownStore : Store
    {
        /// <summary>
        /// Stands in for a store that could not be found, keeping the given id.
        /// </summary>
        public UnknownStore(string storeId)
            : base(storeId)
        {

        }
    }
}
