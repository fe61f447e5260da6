/*
 * Gives the UI a customer search backed by a SQLite repository and service created in the
 * constructor. A failed search is handed to the inherited UI exception handler, and the method
 * then returns null instead of a list.
 */
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Customers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Presentation.Models
{
    public class CustomerModel : BaseModel
    {
        private CustomerService customerService;

        public CustomerModel(Context context) : base(context)
        {
            ICustomerRepository customerRepository = new CustomerRepository();
            customerService = new CustomerService(customerRepository);  
        }

        public async Task<List<Customer>> CustomerSearch(string searchString)
        {
            List<Customer> customers = null;

            try
            {
                customers = await customerService.CustomerGetListAsync(searchString);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            // Callers must null-check this result, because a failure yields null rather than an
            // empty list.
            return customers;
        }
    }
}
