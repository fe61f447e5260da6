/*
 * Keeps replication progress records in DataSyncTable, one per sync code, using the main
 * connection string rather than the replication one. Reads go through DataSyncFactory, which turns
 * the current reader row into a DataSync. Single lookups take only the first match and return null
 * when none exists, and the list read returns an empty list. DataSyncSave first clears
 * LastRowUpdated on every row, then looks the code up to choose between INSERT and UPDATE. Every
 * method opens its own connection, and most wrap failures in an InventoryException with a
 * method-specific error code.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing
{
    public class DataSyncRepository : IDataSyncRepository
    {
        /// <summary>
        /// DataUpdateType is stored as the text of its enum's integer value, so lookup and save
        /// convert it the same way before binding.
        /// </summary>
        private static readonly string getDataSyncCommandText = @"Select * From DataSyncTable where Code=@Code and DataUpdateType=@DataUpdateType limit 1";
        private static readonly string DataSyncGetByIdCommandText = @"Select * From DataSyncTable where Code=@Code limit 1";
        private static readonly string DataSyncDeleteByIdCommandText = @"Delete From DataSyncTable where Code=@Code";
        /// <summary>
        /// Matches rows whose flag is 1; DataSyncSave resets all rows to 0 before writing, which
        /// leaves at most one such row right after a save.
        /// </summary>
        private static readonly string getDataSyncLastCommandText = @"Select * From DataSyncTable where LastRowUpdated=1 ";
        /// <summary>
        /// Newest CreateDate comes first; CreateDate is rewritten with the current time on every
        /// save, so this orders records by their last save rather than their first creation.
        /// </summary>
        private static readonly string geAlltDataSyncCommandText = @"Select * From DataSyncTable order by CREATEDATE desc";
        private static readonly string insertDataSyncCommandText =
            @"Insert into DataSyncTable (Code, Count, DataUpdateType, LastRecordKey,CreateDate, CreatedBy,TotalCount,LastRowUpdated, InitialReplicationDone) 
            values (@Code, @Count, @DataUpdateType, @LastRecordKey,@CreateDate, @CreatedBy,@TotalCount,@LastRowUpdated, @InitialReplicationDone)";
        /// <summary>
        /// The update keys on code and rewrites every other column, including CreateDate, so no
        /// field of the stored row survives a save unchanged unless the new value equals it.
        /// </summary>
        private static readonly string DataSyncUpdateCommandText = @"update DataSyncTable set DataUpdateType=@DataUpdateType, Count=@Count, LastRecordKey=@LastRecordKey,CreateDate=@CreateDate, TotalCount=@TotalCount,LastRowUpdated=@LastRowUpdated,
            InitialReplicationDone=@InitialReplicationDone, CreatedBy=@CreatedBy where code=@Code";

        /// <summary>
        /// Finds the record for a code only if its stored update type also matches; a record saved
        /// under another type gives null here, even though DataSyncGetById(code) would find it.
        /// </summary>
        public DataSync DataSyncGetById(DataSyncCode code, DataUpdateType dataUpdateType)
        {
            DataSyncFactory dataSyncFactory = new DataSyncFactory();
            DataSync dataSync = null;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand dataSyncCommand = new SqliteCommand(getDataSyncCommandText, conn))
                    {
                        dataSyncCommand.Parameters.Add("@Code", System.Data.DbType.String).Value = code.ToString();
                        // Convert.ToInt32 on the enum gives its underlying number, e.g. a member
                        // with value 1 is bound as "1", matching how DataSyncSave writes the
                        // column.
                        dataSyncCommand.Parameters.Add("@DataUpdateType", System.Data.DbType.String).Value = Convert.ToInt32(dataUpdateType).ToString();
                        SqliteDataReader reader = dataSyncCommand.ExecuteReader();
                        // Only the first row is read, so when nothing matches the method returns
                        // null instead of throwing.
                        if (reader.Read())
                            dataSync = dataSyncFactory.BuildEntity(reader);
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a failed open, reaches callers as a
                // SqLite_DataSyncGetByIdError wrapping the original exception.
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncGetByIdError, ex);
            }
            return dataSync;
        }

        /// <summary>
        /// Looks a record up by code alone; DataSyncSave relies on a null result here to decide
        /// that it must insert rather than update.
        /// </summary>
        public DataSync DataSyncGetById(DataSyncCode code)
        {
            DataSyncFactory dataSyncFactory = new DataSyncFactory();
            DataSync dataSync = null;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand dataSyncCommand = new SqliteCommand(DataSyncGetByIdCommandText, conn))
                    {
                        dataSyncCommand.Parameters.Add("@Code", System.Data.DbType.String).Value = code.ToString();
                        SqliteDataReader reader = dataSyncCommand.ExecuteReader();
                        if (reader.Read())
                            dataSync = dataSyncFactory.BuildEntity(reader);
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported with the same error code as the typed lookup above.
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncGetByIdError, ex);
            }
            return dataSync;
        }

        /// <summary>
        /// Removes the record for a code. It returns null in every case, since nothing is ever
        /// assigned to the result, and failures are reported as SqLite_DataSyncGetByIdError.
        /// </summary>
        public DataSync DataSyncDeleteById(DataSyncCode code)
        {
            DataSync dataSync = null;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand dataSyncCommand = new SqliteCommand(DataSyncDeleteByIdCommandText, conn))
                    {
                        dataSyncCommand.Parameters.Add("@Code", System.Data.DbType.String).Value = code.ToString();
                        dataSyncCommand.ExecuteNonQuery();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncGetByIdError, ex);
            }
            return dataSync;
        }

        /// <summary>
        /// Returns the record flagged as last updated, or null when no row has LastRowUpdated set
        /// to 1, for instance after a save that failed once the flags had been cleared.
        /// </summary>
        public DataSync DataSyncGetLast()
        {
            DataSyncFactory dataSyncFactory = new DataSyncFactory();
            DataSync dataSync = null;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand getLastDataSyncCommand = new SqliteCommand(getDataSyncLastCommandText, conn))
                    {
                        SqliteDataReader reader = getLastDataSyncCommand.ExecuteReader();
                        if (reader.Read())
                            dataSync = dataSyncFactory.BuildEntity(reader);
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncGetLastError, ex);
            }
            return dataSync;
        }

        /// <summary>
        /// Builds one DataSync per row; a table with no rows gives an empty list, not null.
        /// </summary>
        public List<DataSync> DataSyncGetAll()
        {
            DataSyncFactory dataSyncFactory = new DataSyncFactory();
            List<DataSync> dataSyncs = new List<DataSync>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand getLastDataSyncCommand = new SqliteCommand(geAlltDataSyncCommandText, conn))
                    {
                        SqliteDataReader reader = getLastDataSyncCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            DataSync dataSync = dataSyncFactory.BuildEntity(reader);
                            dataSyncs.Add(dataSync);
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncGetAllError, ex);
            }
            return dataSyncs;
        }

        /// <summary>
        /// Upserts one record keyed by its Id. The steps run in a fixed order: clear every
        /// LastRowUpdated flag, parse the Id, look it up, then insert or update. Each step uses its
        /// own connection, so together they do not form one transaction.
        /// </summary>
        public void DataSyncSave(DataSync dataSync)
        {
            // Runs before the Id is checked or the row is written, so if any later step throws,
            // the table is left with no row flagged as last updated.
            ClearLastUpdatedFlag();
            bool newDataSync = false;
            // loggedOnUser is never reassigned, so CreatedBy always receives this initial value.
            String loggedOnUser = "";
            // The Id must name a DataSyncCode member (case is ignored), otherwise Enum.Parse
            // throws here, outside the try, and the caller gets no SqLite_DataSyncSaveError wrapper.
            DataSyncCode code = (DataSyncCode)Enum.Parse(typeof(DataSyncCode), dataSync.Id, true); 


            //Check if going to create or update
            if (DataSyncGetById(code) == null)
                newDataSync = true;

            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand dataSyncSaveCommand = new SqliteCommand())
                    {
                        dataSyncSaveCommand.Connection = conn;
                        // A null lookup result selects the INSERT text; otherwise the UPDATE
                        // rewrites the existing row matched on Code.
                        dataSyncSaveCommand.CommandText = (newDataSync) ? insertDataSyncCommandText : DataSyncUpdateCommandText;
                        // One parameter set serves both statements, since INSERT and UPDATE use
                        // the same parameter names.
                        dataSyncSaveCommand.Parameters.Add("@Code", System.Data.DbType.String).Value = dataSync.Id;
                        dataSyncSaveCommand.Parameters.Add("@Count", System.Data.DbType.Int32).Value = dataSync.Count;
                        dataSyncSaveCommand.Parameters.Add("@TotalCount", System.Data.DbType.Int32).Value = dataSync.TotalCount;
                        dataSyncSaveCommand.Parameters.Add("@LastRowUpdated", System.Data.DbType.Int32).Value = dataSync.LastRowUpdated;
                        dataSyncSaveCommand.Parameters.Add("@InitialReplicationDone", System.Data.DbType.Int32).Value = dataSync.InitialReplicationDone;
                        dataSyncSaveCommand.Parameters.Add("@DataUpdateType", System.Data.DbType.String).Value = Convert.ToInt32(dataSync.DataUpdateType).ToString();
                        dataSyncSaveCommand.Parameters.Add("@LastRecordKey", System.Data.DbType.String).Value = dataSync.LastRecordKey;
                        dataSyncSaveCommand.Parameters.Add("@CreatedBy", System.Data.DbType.String).Value = loggedOnUser;
                        // CreateDate takes the device's local time at the moment of saving, for
                        // inserts and updates alike.
                        dataSyncSaveCommand.Parameters.Add("@CreateDate", System.Data.DbType.DateTime).Value = DateTime.Now;
                        dataSyncSaveCommand.ExecuteNonQuery();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_DataSyncSaveError, ex);
            }
        }

        /// <summary>
        /// Sets LastRowUpdated to 0 on every row; because it is public, callers can also use it to
        /// drop the last-updated marker without saving.
        /// </summary>
        public void ClearLastUpdatedFlag()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand flagCommand = new SqliteCommand("update DataSyncTable set LastRowUpdated=0 ", conn))
                    {
                        flagCommand.ExecuteNonQuery();
                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                // Unlike the other methods, failures here reach the caller as the caught exception
                // itself rather than wrapped in an InventoryException.
                throw ex;
            }
        }
    }
}
