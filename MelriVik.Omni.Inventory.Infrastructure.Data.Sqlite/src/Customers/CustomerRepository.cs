/*
 * Reads customer rows from CustomerTable in SQLite and builds a Customer from each through
 * CustomerFactory, returning either every row or only the rows that match a Query's criteria. Each
 * call opens its own connection from SqlMobileHelper.ConnectionString, reads all rows into a list
 * and closes the connection. Any exception is rethrown as an InventoryException carrying an error
 * code specific to the method. For criteria, a Where clause joins the criteria with And, quotes
 * property names as identifiers, accepts only operators from a fixed set and passes each value as
 * a numbered parameter.
 */
using System.Collections.Generic;
using System.Text;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using Mono.Data.Sqlite;
using MelriVik.Mobile.POS.Core.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Customers
{
    public class CustomerRepository : ICustomerRepository
    {
        #region Fields

        static readonly string getCustomersCommandText = @"Select * From CustomerTable";
        static readonly string getCustomersByCriteriaCommandText = @"Select * From CustomerTable";
        /// <summary>
        /// Compared case-insensitively, so "like" is accepted; two-word operators match only with a
        /// single space between the words, which ComparisonOperator produces before the lookup.
        /// </summary>
        static readonly HashSet<string> comparisonOperators = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
        {
            "=", "==", "!=", "<>", "<", "<=", ">", ">=",
            "LIKE", "NOT LIKE", "GLOB", "NOT GLOB", "IS", "IS NOT"
        };

        #endregion //Fields 

        #region Public Interface

        /// <summary>
        /// Returns an empty list when the table has no rows.
        /// </summary>
        public List<Customer> CustomersGetAll()
        {
            var factory = new CustomerFactory();
            var entities = new List<Customer>();
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();

                    using (var command = new SqliteCommand(getCustomersCommandText, conn))
                    {
                        var dataReader = command.ExecuteReader();
                        while (dataReader.Read())
                        {
                            var entity = factory.BuildEntity(dataReader);
                            entities.Add(entity);
                        }
                        dataReader.Close();
                    }
                    conn.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Rows read before a failure are dropped, and callers get only the wrapped
                // exception.
                throw new InventoryException(InventoryErrorCode.SqLite_CustomersGetAllError, ex);
            }

            return entities;
        }

        public List<Customer> CustomersGetByCriteria(Query query)
        {
            var factory = new CustomerFactory();
            var entities = new List<Customer>();
            try
            {
                using (var conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    var sb = new StringBuilder(getCustomersByCriteriaCommandText);
                    var parameters = new List<SqliteParameter>();
                    // With no criteria the base text runs unchanged and every row is returned.
                    if (query.Criteria.Count > 0)
                    {
                        foreach (var criterion in query.Criteria)
                        {
                            // Named from the count of parameters added so far, so the criteria get
                            // @p0, @p1 and so on in order.
                            var parameterName = "@p" + parameters.Count;
                            var comparison = ComparisonOperator(System.Convert.ToString(criterion.Operator));
                            // For the criteria Name LIKE ann and Age >= 30, this builds Select *
                            // From CustomerTable Where "Name" LIKE @p0 And "Age" >= @p1, with @p0
                            // bound to %ann%.
                            sb.Append((parameters.Count == 0 ? " Where " : " And ") + QuoteIdentifier(criterion.PropertyName) + " " + comparison + " " + parameterName);
                            // Only LIKE and NOT LIKE values are wrapped in % wildcards and match any
                            // substring; other operators compare the value as given.
                            parameters.Add(new SqliteParameter(parameterName, comparison.EndsWith("LIKE", System.StringComparison.OrdinalIgnoreCase) ? "%" + criterion.Value + "%" : criterion.Value));
                        }
                    }
                    using (var command = new SqliteCommand(sb.ToString(), conn))
                    {
                        foreach (var parameter in parameters)
                        {
                            command.Parameters.Add(parameter);
                        }
                        var dataReader = command.ExecuteReader();
                        while (dataReader.Read())
                        {
                            var entity = factory.BuildEntity(dataReader);
                            entities.Add(entity);
                        }
                        dataReader.Close();
                    }
                    conn.Close();
                }
            }
            catch (System.Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_CustomersGetByCriteriaError, ex);
            }
            return entities;
        }
        #endregion //Public Interface

        #region Private Helpers

        /// <summary>
        /// Wraps the name in double quotes and doubles any quote inside it, so a"b becomes "a""b";
        /// null gives an empty quoted name.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        private static string ComparisonOperator(string op)
        {
            // Collapses runs of spaces, tabs and line breaks to one space, so "not   LIKE" becomes
            // "not LIKE" and passes the case-insensitive set check; the returned text keeps the
            // caller's casing.
            var normalized = string.Join(" ", (op ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
            if (!comparisonOperators.Contains(normalized))
            {
                // This is thrown inside the try of the caller, so it surfaces wrapped as
                // SqLite_CustomersGetByCriteriaError.
                throw new System.ArgumentException("Unsupported comparison operator: " + op);
            }
            return normalized;
        }

        #endregion //Private Helpers
    }
}
