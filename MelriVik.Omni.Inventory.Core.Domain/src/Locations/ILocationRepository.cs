/*
 * Declares location reads, returning all locations or only those matching a Query's criteria.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Core.Domain.Locations
{
    public interface ILocationRepository
    {
        List<Location> LocationsGetAll();
        List<Location> LocationsGetByCriteria(Query query);
    }
}
