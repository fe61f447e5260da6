/*
 * Vendor entity holding a display name and an optional VendorItem; the name starts empty and is
 * what ToString returns, so a vendor shows as its name wherever it is rendered as text.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public class Vendor : Entity
    {
        private string name;
        private VendorItem vendorItem;

        public Vendor(string vendorId) : base(vendorId)
        {
            name = string.Empty;
            vendorItem = null;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public VendorItem VendorItem
        {
            get { return vendorItem; }
            set { vendorItem = value; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
