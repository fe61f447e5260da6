namespace MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase
{
    /// <summary>
    /// Special case for the Vendor class where we have a unknown vendor
    /// </summary>
    public sealed class UnknownVendor : Vendor
    {
        #region Constructors

        /// <summary>
        /// Stands in for a vendor that could not be resolved, keeping the given id.
        /// </summary>
        public UnknownVendor(string id)
            : base(id)
        {
        }
        

        #endregion
    }
}
