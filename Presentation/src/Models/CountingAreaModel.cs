/*
 * Gives the UI counting-area lookups for a mask, using a SQLite-backed repository and service that
 * the constructor creates once per model. Both query methods await that service and send any
 * exception to the inherited UI exception handler. They then return null instead of rethrowing, so
 * callers must check for null.
 */
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Presentation.Models
{
    public class CountingAreaModel : BaseModel
    {
        private CountingAreaService countingAreaService;

        public CountingAreaModel(Context context) : base(context)
        {
            ICountingAreaRepository countingAreaRepository = new CountingAreaRepository();
            this.countingAreaService = new CountingAreaService(countingAreaRepository);
        }

        public async Task<List<CountingArea>> CountingAreasGetByMaskId(string maskId)
        {
            List<CountingArea> countingAreas = null;

            try
            {
                countingAreas = await this.countingAreaService.CountingAreaGetListByMaskIdAsync(maskId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return countingAreas;
        }

        public async Task<List<CountingArea>> CountingAreasSearch(string maskId, string searchString)
        {
            List<CountingArea> countingAreas = null;

            try
            {
                // Both maskId and searchString are passed on unchanged, and this method does no
                // filtering of its own.
                countingAreas = await this.countingAreaService.CountingAreaSearchAsync(maskId, searchString);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            // This is still null after a handled exception, because the catch block never assigns
            // a list.
            return countingAreas;
        }
    }
}
