/*
 * A lookup subtype that adds no behavior of its own to LookUp.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Vendor LookUp
    /// </summary>
    public class VendorLookup : LookUp
    {
        /// <summary>
        /// All three arguments pass unchanged to the base constructor, with no checks here.
        /// </summary>
        public VendorLookup(string lookUpId, string cardView, string entityId)
            : base(lookUpId, cardView, entityId)
        {
        }
    }
}
