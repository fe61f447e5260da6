/*
 * Searches locations by name through an injected repository, running the query on a thread-pool
 * thread so callers can await it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Inventory.Core.Domain.Locations
{
	public class LocationService
	{
        ILocationRepository repository;

        public LocationService(ILocationRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// A null or empty search string returns every location. Otherwise one Like criterion on
        /// LOCATIONNAME is sent, with the search text passed exactly as given.
        /// </summary>
        private List<Location> LocationSearch(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return repository.LocationsGetAll();

            var query = new QueryModel.Query();
            var criterion = new QueryModel.Criterion("LOCATIONNAME", QueryModel.CriteriaOperator.Like, searchString);
            query.Criteria.Add(criterion);

            return repository.LocationsGetByCriteria(query);
        }

        public async Task<List<Location>> LocationSearchAsync(string searchString)
        {
            var rez = await Task<List<Location>>.Run(() => LocationSearch(searchString));
            return rez;
        }
	}
}
