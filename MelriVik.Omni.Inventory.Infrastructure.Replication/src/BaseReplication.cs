/*
 * Supplies the state and helpers shared by the replication classes: retry limits, sync record
 * reads and writes, error logging, and parsing of XML responses. Constructing any derived
 * replicator first runs DB.CreateDatabase, then builds the sync and log repositories. The sync
 * helpers turn a batch's count, total, key and mode into a DataSync record and decide when
 * InitialReplicationDone is set. TotalCount is public so progress can be read while a derived
 * Replicate runs.
 */
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using System;
using System.Linq;
using System.Xml;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger;

namespace MelriVik.Omni.Inventory.Infrastructure.Replication
{
    public abstract class BaseReplication
    {
        #region Variables

        IDataSyncRepository iDataSyncRepository;
        ILogRepository iLogRepository;
        /// <summary>
        /// Service attempts per batch in derived classes; set to 3 in the constructor.
        /// </summary>
        protected int retryCounter;
        /// <summary>
        /// Attempts per local save in derived classes; set to 2 in the constructor.
        /// </summary>
        protected int sqlRetryCounter;
        protected XMLCreator xmlCreator;

        #endregion

        #region Properties
        
        /// <summary>
        /// A fresh GUID string for every instance, so two replicators never share an id.
        /// </summary>
        public string ThreadId { get; set; }

        /// <summary>
        /// Set by derived Replicate methods from the first batch and left unchanged for the rest of
        /// the run.
        /// </summary>
        public int TotalCount { get; set; }

        #endregion

        #region Constructor

        public BaseReplication()
        {
            // Runs before the repositories below are built, and once for every replicator
            // constructed.
            DB.CreateDatabase();

            ThreadId = Guid.NewGuid().ToString();
            TotalCount = 0;

            retryCounter = 3;
            sqlRetryCounter = 2;
            
            iDataSyncRepository = new DataSyncRepository();
            iLogRepository = new LogRepository();

            xmlCreator = new XMLCreator();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Marks the initial pass done in Update mode or when count equals totalCount; for example,
        /// 1000 of 1000 sets it and 999 of 1000 does not.
        /// </summary>
        protected void SaveToDataSync(DataSyncCode code, int count, int totalCount, string lastRecordKey, DataUpdateType dataUpdateType)
        {
            DataSync dataSync = new DataSync(code);
            dataSync.Count = count;
            dataSync.TotalCount = totalCount;
            dataSync.LastRowUpdated = true;
            dataSync.LastRecordKey = lastRecordKey;
            dataSync.DataUpdateType = dataUpdateType;

            if (dataUpdateType == DataUpdateType.Update || count == totalCount)
            {
                dataSync.InitialReplicationDone = true;
            }

            iDataSyncRepository.DataSyncSave(dataSync);
        }

        /// <summary>
        /// The caller decides completion, as the derived classes do by passing recordsRemaining ==
        /// 0. Update mode always sets the flag.
        /// </summary>
        protected void SaveToDataSync(DataSyncCode code, int count, int totalCount, string lastRecordKey, DataUpdateType dataUpdateType, bool initialReplicationDone)
        {
            DataSync dataSync = new DataSync(code);
            dataSync.Count = count;
            dataSync.TotalCount = totalCount;
            dataSync.LastRowUpdated = true;
            dataSync.LastRecordKey = lastRecordKey;
            dataSync.DataUpdateType = dataUpdateType;

            dataSync.InitialReplicationDone = (dataUpdateType == DataUpdateType.Update || initialReplicationDone);

            iDataSyncRepository.DataSyncSave(dataSync);
        }

        /// <summary>
        /// Returns an empty string when no record exists for the code and mode, so callers can pass
        /// the result straight on as a key.
        /// </summary>
        protected string LastDataSyncKey(DataSyncCode code, DataUpdateType dataUpdateType)
        {
            var dataSync = iDataSyncRepository.DataSyncGetById(code, dataUpdateType);
            return dataSync != null ? dataSync.LastRecordKey : "";
        }

        /// <summary>
        /// Returns null when no record exists, which derived classes treat as a brand-new run.
        /// </summary>
        protected DataSync LastDataSync(DataSyncCode code)
        {
            return iDataSyncRepository.DataSyncGetById(code);
        }

        /// <summary>
        /// Always logged at Error level with an empty creator.
        /// </summary>
        protected void SaveToLog(string source, string message, Exception ex = null)
        {
            Log log = new Log("");
            log.CreatedBy = "";
            log.LogLevel = LogType.Error;
            log.Message = message;
            log.Source = source;
            if (ex != null)
            {
                var exInner = "";
                if (ex.InnerException != null) { exInner = ex.InnerException.Message; }
                // Only the first inner exception's message is kept; deeper inner exceptions are
                // dropped.
                log.Exception = ex.Message + " - InnerEx: " + exInner;
                log.StackTrace = ex.StackTrace;
            }

            iLogRepository.LogSave(log);
        }

        /// <summary>
        /// Reads the first matching node only. On an empty list Item(0) returns null and InnerText
        /// throws NullReferenceException.
        /// </summary>
        protected string ParseResponseCode(XmlNodeList responseCode)
        {
            return responseCode.Item(0).InnerText; 
        }

        protected string ParseResponseText(XmlNodeList responseText)
        {
            return responseText.Item(0).InnerText; 
        }

        protected string ParseElement(XmlNodeList element)
        {
            return element.Item(0).InnerText; 
        }

        /// <summary>
        /// Any Response_Code other than "0000" raises an Exception carrying the code and the
        /// Response_Text.
        /// </summary>
        protected void HandleXmlFromNav(XmlDocument doc)
        {
            var responseCode = ParseResponseCode(doc.GetElementsByTagName("Response_Code"));
            string responseText = string.Empty;
            if (responseCode != "0000")
            {
                responseText = ParseResponseText(doc.GetElementsByTagName("Response_Text"));
                throw new Exception("Error response code from NAV: " + responseCode + " - " + responseText);
            }
        }

        /// <summary>
        /// A bool is returned as is. A null value throws at GetType, and the catch returns false.
        /// </summary>
        protected bool ToBool(object value)
        {
            try
            {
                if (value.GetType() == typeof(bool))
                {
                    return Convert.ToBoolean(value);
                }
                else
                {
                    if (value == null || value == System.DBNull.Value)
                        return false;

                    // The match is exact and case-sensitive: int 1 and the string "1" give true,
                    // while "True" gives false.
                    if ((value.ToString() == "1") || (value.ToString() == "true"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
