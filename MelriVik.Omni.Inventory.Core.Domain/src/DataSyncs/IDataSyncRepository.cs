/*
 * Declares sync record access: fetch one by DataSyncCode, optionally with a Full or Update type,
 * fetch the last, list all, save, and clear the last-updated flag.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Core.Domain.DataSyncs
{
    public interface IDataSyncRepository
    {
        DataSync DataSyncGetById(DataSyncCode code, DataUpdateType dataUpdateType);
        DataSync DataSyncGetById(DataSyncCode code);
        DataSync DataSyncGetLast();
        List<DataSync> DataSyncGetAll();
        void DataSyncSave(DataSync dataSync);
        void ClearLastUpdatedFlag();
    }
}
