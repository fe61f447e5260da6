using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// A staff member who can log on; InventoryMainMenuId names the menu the member gets.
    /// </summary>
    public class Staff : Entity, IAggregateRoot
    {
        public Staff(string staffId)
            : base(staffId)
        {
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string InventoryMainMenuId { get; set; }
        public bool InventoryActive { get; set; }
        public Store Store { get; set; }
    }
}
