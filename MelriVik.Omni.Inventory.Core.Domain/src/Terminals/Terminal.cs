using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// The device's terminal record. Store and Staff are the store it works for and the staff
    /// member logged on; both stay null until set.
    /// </summary>
    public class Terminal : Entity, IAggregateRoot
    {
        public Terminal(string terminalId)
            : base(terminalId)
        {
        }

        public string Description { get; set; }
        public string InventoryMainMenuId { get; set; }
        public string LicenseKey { get; set; }
        public bool ShowNumpad { get; set; }
        public Staff Staff { get; set; }
        public Store Store { get; set; }
    }
}
