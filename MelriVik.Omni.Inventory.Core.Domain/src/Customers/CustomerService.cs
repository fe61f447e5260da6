using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Core.Domain.Customers
{
    /// <summary>
    /// Customer search over the local customer store.
    /// </summary>
    public class CustomerService
    {
        private ICustomerRepository repository;

        public CustomerService(ICustomerRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// A null or empty search string returns every customer; otherwise one Like criterion on
        /// the name.
        /// </summary>
        private List<Customer> CustomerGetList(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return repository.CustomersGetAll();

            var query = new Query();
            query.Criteria.Add(new Criterion("NAME", CriteriaOperator.Like, searchString));
            return repository.CustomersGetByCriteria(query);
        }

        public async Task<List<Customer>> CustomerGetListAsync(string searchString)
        {
            return await Task.Run(() => CustomerGetList(searchString));
        }
    }
}
