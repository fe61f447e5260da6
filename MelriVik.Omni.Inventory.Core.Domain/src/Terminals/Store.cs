using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// A store, identified by its store number.
    /// </summary>
    public class Store : Entity, IAggregateRoot
    {
        public Store(string storeId)
            : base(storeId)
        {
        }

        public string Name { get; set; }
    }
}
