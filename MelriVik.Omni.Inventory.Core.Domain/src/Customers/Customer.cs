using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Customers
{
    /// <summary>
    /// A customer, identified by the customer number.
    /// </summary>
    public class Customer : Entity, IAggregateRoot
    {
        public Customer(string customerId)
            : base(customerId)
        {
        }

        public string Name { get; set; }
    }
}
