using System;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Core.Domain.DataSyncs
{
    /// <summary>
    /// Replication bookkeeping for one kind of data. The Id is the DataSyncCode name, so a record
    /// is found again by its code.
    /// </summary>
    public class DataSync : Entity
    {
        public DataSync(DataSyncCode code)
            : base(code.ToString())
        {
        }

        public int Count { get; set; }
        public int TotalCount { get; set; }
        public DateTime? CreateDate { get; set; }
        public string CreatedBy { get; set; }
        public DataUpdateType DataUpdateType { get; set; }
        public bool InitialReplicationDone { get; set; }
        public string LastRecordKey { get; set; }
        public bool LastRowUpdated { get; set; }
    }
}
