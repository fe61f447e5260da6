/*
 * Reads data sync records for the UI from a SQLite-backed service created in the constructor. The
 * two single-record lookups catch any exception and return a new record coded SyncNotDone, so a
 * failure looks the same as a sync that never ran. Only the list method reports errors through the
 * inherited UI handler, and it then returns an empty list.
 */
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Presentation.Models
{
    public class DataSyncModel : BaseModel
    {
        private DataSyncService dataSyncService;

        public DataSyncModel(Context context) : base(context)
        {
            IDataSyncRepository dataSyncRepository = new DataSyncRepository();
            this.dataSyncService = new DataSyncService(dataSyncRepository);
        }

        public async Task<DataSync> DataSyncGetLast()
        {
            try
            {
                DataSync dataSync = await this.dataSyncService.DataSyncGetLastAsync();

                // When the service has no last record, this falls back to the full list sorted by
                // CreateDate in ascending order, so the earliest record is chosen. An empty list
                // leaves the result null.
                if (dataSync == null)
                {
                    List<DataSync> dataSyncs = await this.dataSyncService.DataSyncGetAllAsync();
                    dataSync = dataSyncs.OrderBy(ds => ds.CreateDate).FirstOrDefault();
                }
           
                return dataSync;
            }
            catch (Exception)
            {
                return new DataSync(DataSyncCode.SyncNotDone);
            }
        }

        public async Task<DataSync> DataSyncGetById(DataSyncCode code)
        {
            try
            {
                // The service's result, null included, is returned as it is; only a thrown
                // exception is turned into SyncNotDone.
                DataSync dataSync = await dataSyncService.DataSyncGetByIdAsync(code);
                return dataSync;
            }
            catch (Exception)
            {
                return new DataSync(DataSyncCode.SyncNotDone);
            }
        }

        public async Task<List<DataSync>> DataSyncGetAll()
        {
            try
            {
                List<DataSync> dataSync = await this.dataSyncService.DataSyncGetAllAsync();
                return dataSync;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return new List<DataSync>();
            }
        }
    }
}
