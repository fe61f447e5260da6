namespace MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase
{
    /// <summary>
    /// Special case for the Item class where we have a unknown item
    /// </summary>
    public sealed class UnknownItem : Item
    {
        /// <summary>
        /// Stands in for an item that could not be resolved, keeping the given id.
        /// </summary>
        public UnknownItem(string itemId)
            : base(itemId)
        {

        }
    }
}
