using MelriVik.Omni.Inventory.Core.Domain.Items;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Vendor
{
    /// <summary>
    /// Maps vendors in both directions between the service contract and the app model. A null
    /// vendor, as a document line without one has, maps to null.
    /// </summary>
    public class VendorFactory
    {
        public MelriVik.Omni.Inventory.Core.Domain.Items.Vendor BuildEntity(LSOmni.Contracts.Data.Inventory.Vendor vendor)
        {
            if (vendor == null) return null;
            var vendorEntity = new MelriVik.Omni.Inventory.Core.Domain.Items.Vendor(vendor.Id);
            vendorEntity.Name = vendor.Name;

            // Only the VendorItem Id is carried over. A null VendorItem stays null.
            if (vendor.VendorItem != null)
            {
                vendorEntity.VendorItem = new MelriVik.Omni.Inventory.Core.Domain.Items.VendorItem(vendor.VendorItem.Id);
            }
            return vendorEntity;
        }

        public LSOmni.Contracts.Data.Inventory.Vendor BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Items.Vendor vendor)
        {
            if (vendor == null) return null;
            var vendorContract = new LSOmni.Contracts.Data.Inventory.Vendor(vendor.Id);
            vendorContract.Name = vendor.Name;

            if (vendor.VendorItem != null)
            {
                vendorContract.VendorItem = new LSOmni.Contracts.Data.Inventory.VendorItem(vendor.VendorItem.Id);
            }
            return vendorContract;
        }
    }
}
