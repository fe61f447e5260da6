/*
 * Declares no members of its own beyond a constructor that forwards the vendor item id to Entity.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    /// <summary>
    /// Vendor Item entity
    /// </summary>
    public class VendorItem : Entity
    {
        public VendorItem(string vendorItemId)
            : base(vendorItemId)
        {
            
        }
    }
}
