/*
 * Holds one log entry as an entity: level, source, message, stack trace, exception text, a
 * SentToWs value, creation time and creator. LogService builds these from exceptions and hands
 * them to its repository, which saves them, clears them by age or reads back the latest rows.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Logger
{
    public class Log : Entity
    {
        #region Fields

        private int logLevel;
        private string source;
        private string message;
        private string stackTrace;
        private string exception;
        private int sentToWs;
        private DateTime createDate;
        private string createdBy;

        #endregion
        #region Properties

        /// <summary>
        /// The id goes to the base entity. Level and SentToWs start at 0, and the strings start
        /// empty. CreateDate is stamped with local time (DateTime.Now) when the object is built,
        /// not when it is saved.
        /// </summary>
        public Log(string Id) : base(Id)
        {
            logLevel = 0;
            source = string.Empty;
            message = string.Empty;
            exception = string.Empty;
            stackTrace = string.Empty;
            sentToWs = 0;
            createDate = DateTime.Now;
            createdBy = string.Empty;
        }
        

        public int LogLevel
        {
            get
            {
                return logLevel;
            }
            set
            {
                logLevel = value;
            }
        }
        public string Source
        {
            get
            {
                return source;
            }
            set
            {
                source = value;
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        public string StackTrace
        {
            get
            {
                return stackTrace;
            }
            set
            {
                stackTrace = value;
            }
        }
        public string Exception
        {
            get
            {
                return exception;
            }
            set
            {
                exception = value;
            }
        }

        /// <summary>
        /// Stored as an int, not a bool; the constructor sets it to 0 and nothing in this type
        /// changes it.
        /// </summary>
        public int SentToWs
        {
            get
            {
                return sentToWs;
            }
            set
            {
                sentToWs = value;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return createDate;
            }
            set
            {
                createDate = value;
            }
        }

        public string CreatedBy
        {
            get
            {
                return createdBy;
            }
            set
            {
                createdBy = value;
            }
        }

        #endregion
    }
}
