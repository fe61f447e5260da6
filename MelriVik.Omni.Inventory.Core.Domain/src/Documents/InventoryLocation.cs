/*
 * Pairs a store, a location and an inventory location type. Both store and location use the Store
 * type. The constructor fixes all three values, which are exposed through read-only properties
 * with no null checks.
 */
using MelriVik.Omni.Inventory.Core.Domain.Terminals;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public class InventoryLocation
    {
        Store store;
        Store location;
        InventoryLocationType inventorylocationType;

        public InventoryLocation(Store store, Store location, InventoryLocationType inventorylocationType)
        {
            this.store = store;
            this.location = location;
            this.inventorylocationType = inventorylocationType;
        }

        public Store Store
        {
            get { return store; }
        }

        public Store Location
        {
            get { return location; }
        }

        public InventoryLocationType InventoryLocationType
        {
            get { return inventorylocationType; }
        }
    }
}
