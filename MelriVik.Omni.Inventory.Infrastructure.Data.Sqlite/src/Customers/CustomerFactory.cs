using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Customers;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Customers
{
    /// <summary>
    /// Builds a Customer from CustomerId and Name, the two columns CUSTOMERTABLE holds.
    /// </summary>
    internal class CustomerFactory
    {
        #region Fields

        internal static class FieldNames
        {
            public const string Id = "CustomerId";
            public const string Name = "Name";
        }
        #endregion

        #region Methods
        public Customer BuildEntity(IDataReader reader)
        {
            // A NULL Name becomes an empty string.
            return new Customer(reader[FieldNames.Id].ToString()) { Name = reader[FieldNames.Name].ToString() };
        }
        #endregion
    }
}
