/*
 * Maps terminals, stores and staff between the inventory web-service contract and the domain
 * model, with one BuildEntity overload per type and direction, picked by the argument's static
 * type. Every overload returns null for a null input, so a terminal without staff or store maps
 * with those members left null. A terminal conversion calls the staff and store overloads. The
 * staff conversion then calls the store overload again for the staff's own store.
 */
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal
{
    public class TerminalFactory
    {
        public MelriVik.Omni.Inventory.Core.Domain.Terminals.Terminal BuildEntity(LSOmni.Contracts.Data.Inventory.Terminal terminal)
        {
            if (terminal == null)
                return null;
            var entity = new MelriVik.Omni.Inventory.Core.Domain.Terminals.Terminal(terminal.Id);
            entity.Description = terminal.Description;
            entity.InventoryMainMenuId = terminal.InventoryMainMenuId;
            entity.LicenseKey = terminal.LicenseKey;
            entity.ShowNumpad = terminal.ShowNumpad;
            // Staff and Store are converted by separate calls. So even when the terminal and its
            // staff point to the same source store, the result holds two distinct store objects.
            entity.Staff = BuildEntity(terminal.Staff);
            entity.Store = BuildEntity(terminal.Store);
            return entity;
        }

        public MelriVik.Omni.Inventory.Core.Domain.Terminals.Store BuildEntity(LSOmni.Contracts.Data.Inventory.Store store)
        {
            if (store == null)
                return null;
            var entity = new MelriVik.Omni.Inventory.Core.Domain.Terminals.Store(store.Id);
            entity.Name = store.Name;

            return entity;
        }

        public MelriVik.Omni.Inventory.Core.Domain.Terminals.Staff BuildEntity(LSOmni.Contracts.Data.Inventory.Staff staff)
        {
            if (staff == null)
                return null;
            var entity = new MelriVik.Omni.Inventory.Core.Domain.Terminals.Staff(staff.Id);
            entity.FirstName = staff.FirstName;
            entity.InventoryActive = staff.InventoryActive;
            entity.InventoryMainMenuId = staff.InventoryMainMenuId;
            entity.LastName = staff.LastName;
            // The password is copied as it is, in both directions.
            entity.Password = staff.Password;
            entity.Store = BuildEntity(staff.Store);
            return entity;
        }

        public LSOmni.Contracts.Data.Inventory.Terminal BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Terminals.Terminal terminal)
        {
            if (terminal == null)
                return null;
            // Reverse of the first terminal conversion, copying the same fields. The nested staff
            // and store again pass through their own overloads.
            var entity = new LSOmni.Contracts.Data.Inventory.Terminal(terminal.Id);
            entity.Description = terminal.Description;
            entity.InventoryMainMenuId = terminal.InventoryMainMenuId;
            entity.LicenseKey = terminal.LicenseKey;
            entity.ShowNumpad = terminal.ShowNumpad;
            entity.Staff = BuildEntity(terminal.Staff);
            entity.Store = BuildEntity(terminal.Store);
            return entity;
        }

        public LSOmni.Contracts.Data.Inventory.Store BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Terminals.Store store)
        {
            if (store == null)
                return null;
            var entity = new LSOmni.Contracts.Data.Inventory.Store(store.Id);
            entity.Name = store.Name;

            return entity;
        }

        public LSOmni.Contracts.Data.Inventory.Staff BuildEntity(MelriVik.Omni.Inventory.Core.Domain.Terminals.Staff staff)
        {
            if (staff == null)
                return null;
            // Unlike the contract Terminal and Store, the contract Staff is built with the
            // parameterless constructor and gets its Id as a property.
            var entity = new LSOmni.Contracts.Data.Inventory.Staff();
            entity.Id = staff.Id;
            entity.FirstName = staff.FirstName;
            entity.InventoryActive = staff.InventoryActive;
            entity.InventoryMainMenuId = staff.InventoryMainMenuId;
            entity.LastName = staff.LastName;
            entity.Password = staff.Password;
            entity.Store = BuildEntity(staff.Store);
            return entity;
        }
    }
}
