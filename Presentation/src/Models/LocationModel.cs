/*
 * Searches locations kept in the on-device SQLite store. Any failure goes to
 * HandleUIExceptionAsync and the search returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Locations;

namespace Presentation.Models
{
    class LocationModel : BaseModel
    {
        LocationService locationService;

        public LocationModel(Context context) : base(context)
        {
            this.locationService = new LocationService(new LocationRepository());
        }

        public async Task<List<Location>> LocationSearch(string searchString)
        {
            List<Location> locations = null;
            try
            {
                // The result stays null on failure, so callers must tell that apart from an empty
                // match list.
                locations = await this.locationService.LocationSearchAsync(searchString);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            return locations;
        }
    }
}
