/*
 * Declares customer reads: the full list, or only the customers matching a Query criteria object.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Core.Domain.Customers
{
    public interface ICustomerRepository
    {
        List<Customer> CustomersGetAll();
        List<Customer> CustomersGetByCriteria(Query query);
    }
}
