/*
 * Reads inventory locations from SQLite, either all rows or only the rows matching a Query's
 * criteria. Both methods open their own connection, run one command and map each row through
 * LocationFactory. Any exception, including an ArgumentException from criterion checks, is
 * rethrown as an InventoryException with an error code for that method. On the criteria path,
 * column names are quoted as SQLite identifiers and operators are checked against a fixed set.
 * Every value is bound as a numbered parameter and is never written into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using MelriVik.Omni.Inventory.Core.Domain;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Locations
{
    public class LocationRepository : ILocationRepository
    {
        #region Queries 

        static readonly string getLocationsCommandText = @"Select * From INVENTORYLOCATIONSTABLE";
        /// <summary>
        /// This is the same base text as getLocationsCommandText. LocationsGetByCriteria appends
        /// Where and And clauses to it.
        /// </summary>
        static readonly string getLocationsByCriteriaCommandText = @"Select * From INVENTORYLOCATIONSTABLE";

        /// <summary>
        /// Holds the operators that ComparisonOperator accepts, matched without regard to case, so
        /// "like" and "LIKE" both pass. Multi-word entries use single spaces because
        /// ComparisonOperator collapses whitespace before the lookup.
        /// </summary>
        static readonly HashSet<string> comparisonOperators = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "=", "==", "!=", "<>", "<", "<=", ">", ">=",
            "LIKE", "NOT LIKE", "GLOB", "NOT GLOB", "MATCH", "NOT MATCH", "REGEXP", "NOT REGEXP", "IS", "IS NOT"
        };

        #endregion

        #region ILocationRepository implementation

        public List<Location> LocationsGetAll()
        {
            LocationFactory entityFactory = new LocationFactory();

            List<Location> locations = new List<Location>();
            try
            {
                using (var sqliteConnection = new Mono.Data.Sqlite.SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    sqliteConnection.Open();
                    using (var getLocationsSqliteCommand = new Mono.Data.Sqlite.SqliteCommand(getLocationsCommandText, sqliteConnection))
                    {
                        var locationReader = getLocationsSqliteCommand.ExecuteReader();

                        while (locationReader.Read())
                        {
                            var location = entityFactory.BuildEntity(locationReader);
                            locations.Add(location);
                        }
                        locationReader.Close();
                    }
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_LocationsGetAllError, ex);
            }

            return locations;
        }

        public List<Location> LocationsGetByCriteria(Query query)
        {
            LocationFactory entityFactory = new LocationFactory();
            
            List<Location> locations = new List<Location>();
            try
            {
                StringBuilder queryText = new StringBuilder(getLocationsByCriteriaCommandText);
                List<string> criterionValues = new List<string>();
                // With no criteria, the base query runs unchanged and returns every location.
                if (query.Criteria.Count > 0)
                {
                    foreach (var criterion in query.Criteria)
                    {
                        // The index comes from the number of values already added, so each
                        // parameter name matches its position in criterionValues. For example, the
                        // third criterion gets @Criterion2.
                        string parameterName = "@Criterion" + criterionValues.Count;
                        string comparison = ComparisonOperator(Convert.ToString(criterion.Operator));
                        // For example, property Code with operator "not  like" appends ' Where
                        // "Code" not like @Criterion0'. The operator keeps the caller's casing.
                        queryText.Append((criterionValues.Count == 0 ? " Where " : " And ") + QuoteIdentifier(Convert.ToString(criterion.PropertyName)) + " " + comparison + " " + parameterName);
                        // Only LIKE and NOT LIKE values are wrapped in "%" wildcards, e.g. "A1"
                        // is bound as "%A1%" and means "contains"; other operators compare the
                        // value as given.
                        criterionValues.Add(comparison.EndsWith("LIKE", StringComparison.OrdinalIgnoreCase) ? "%" + criterion.Value + "%" : Convert.ToString(criterion.Value));
                    }
                }

                using (var sqliteConnection = new Mono.Data.Sqlite.SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    sqliteConnection.Open();
                    using (var getLocationsSqliteCommand = new Mono.Data.Sqlite.SqliteCommand(queryText.ToString(), sqliteConnection))
                    {
                        for (int i = 0; i < criterionValues.Count; i++)
                        {
                            // Parameters are added under the same names and in the same order used
                            // when the text was built, so name i always carries
                            // criterionValues[i].
                            getLocationsSqliteCommand.Parameters.AddWithValue("@Criterion" + i, criterionValues[i]);
                        }

                        var locationReader = getLocationsSqliteCommand.ExecuteReader();

                        while (locationReader.Read())
                        {
                            var location = entityFactory.BuildEntity(locationReader);
                            locations.Add(location);
                        }
                        locationReader.Close();
                    }
                    sqliteConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // Checks on property names or operators throw inside the try block, so callers
                // receive them wrapped in this InventoryException.
                throw new InventoryException(InventoryErrorCode.SqLite_LocationsGetByCriteriaError, ex);
            }
            return locations;
        }

        #endregion

        /// <summary>
        /// Wraps a property name in double quotes for SQLite and doubles any double quote inside
        /// it, so Bin"A becomes "Bin""A". Surrounding whitespace is trimmed first, and a null,
        /// empty or blank name throws.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Criterion property name is empty.");
            return "\"" + name.Trim().Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Collapses runs of spaces, tabs and line breaks into single spaces, so "not \t like"
        /// becomes "not like". The result is accepted only if it is in comparisonOperators. A null
        /// operator becomes empty and is rejected.
        /// </summary>
        private static string ComparisonOperator(string op)
        {
            string trimmed = op == null ? string.Empty : string.Join(" ", op.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            if (!comparisonOperators.Contains(trimmed))
                throw new ArgumentException("Unsupported criterion operator: " + op);
            // The SQL receives this normalized text in the caller's casing, not the casing stored
            // in comparisonOperators.
            return trimmed;
        }
    }
}
