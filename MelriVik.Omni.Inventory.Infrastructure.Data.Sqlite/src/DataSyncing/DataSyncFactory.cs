/*
 * Turns one data-reader row into a DataSync, reading each column by a FieldNames constant. Enum
 * columns are parsed from their text, the counts, date and flags go through Convert, and the key
 * and author stay as text.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing
{
	internal class DataSyncFactory
	{
		/// <summary>
		/// Each constant must equal a column name in the result set, since the reader is indexed by
		/// these strings; renaming a column breaks the lookup.
		/// </summary>
		internal static class FieldNames
		{
			public const string Code = "Code";
			public const string Count = "Count";
			public const string TotalCount = "TotalCount";
			public const string LastRowUpdated = "LastRowUpdated";
			public const string DataUpdateType = "DataUpdateType";
			public const string LastRecordKey = "LastRecordKey";
			public const string InitialReplicationDone = "InitialReplicationDone";
			public const string CreateDate = "CreateDate";
			public const string CreatedBy = "CreatedBy";
		}

        public DataSync BuildEntity(IDataReader reader)
		{
			// Enum.Parse ignores case here, so stored text that differs from a member name only in
			// case still maps to that member; text naming no member throws.
			var DataSync = new DataSync((DataSyncCode)Enum.Parse(typeof(DataSyncCode), reader[FieldNames.Code].ToString(), true))
                               {
                                   Count = Convert.ToInt32(reader[FieldNames.Count]),
                                   DataUpdateType = (DataUpdateType) Enum.Parse(typeof (DataUpdateType), reader[FieldNames.DataUpdateType].ToString(), true),
                                   LastRecordKey = reader[FieldNames.LastRecordKey].ToString(),
                                   CreateDate = Convert.ToDateTime(reader[FieldNames.CreateDate]),
                                   CreatedBy = reader[FieldNames.CreatedBy].ToString(),
                                   TotalCount = Convert.ToInt32(reader[FieldNames.TotalCount]),
                                   LastRowUpdated = Convert.ToBoolean(reader[FieldNames.LastRowUpdated]),
                                   InitialReplicationDone = Convert.ToBoolean(reader[FieldNames.InitialReplicationDone])
                               };
				return DataSync;
		}
	}
}
