/*
 * Exposes data-sync lookups from an injected repository as awaitable calls. Each public async
 * method runs its private synchronous counterpart on a thread-pool task through Task.Run and
 * returns that result. A repository exception therefore surfaces where the task is awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Inventory.Core.Domain.DataSyncs
{
    public class DataSyncService
    {
        /// <summary>
        /// Set once by the constructor with no null check, so a null repository fails only at the
        /// first lookup.
        /// </summary>
        private IDataSyncRepository iRepository;

        public DataSyncService(IDataSyncRepository iRepository)
        {
            this.iRepository = iRepository;
        }

        private DataSync DataSyncGetById(DataSyncCode code)
        {
            return iRepository.DataSyncGetById(code);
        }

        private DataSync DataSyncGetLast()
        {
            return iRepository.DataSyncGetLast();
        }

        private List<DataSync> DataSyncGetAll()
        {
            return iRepository.DataSyncGetAll();
        }

        public async Task<DataSync> DataSyncGetByIdAsync(DataSyncCode code)
        {
            return await Task.Run(() => DataSyncGetById(code));
        }

        public async Task<DataSync> DataSyncGetLastAsync()
        {
            return await Task.Run(() => DataSyncGetLast());
        }

        public async Task<List<DataSync>> DataSyncGetAllAsync()
        { 
            return await Task.Run(() => DataSyncGetAll());
        }
    }
}
