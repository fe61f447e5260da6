/*
 * Maps one row of the log table, read through an IDataReader, into a Log object. LogRepository
 * creates one of these for each read and calls BuildEntity once per row while the reader is
 * positioned on it.
 */
using System;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain.Logger;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger
{
    internal class LogFactory
    {
        /// <summary>
        /// Column names looked up on each row; they must match the column names in the rows the
        /// reader returns.
        /// </summary>
        internal static class FieldNames
        {
            public const string Id = "Id";
            public const string LogLevel = "LogLevel";
            public const string Source = "Source";
            public const string Message = "Message";
            public const string StackTrace = "StackTrace";
            public const string Exception = "Exception";
            public const string SentToWs = "SentToWs";
            public const string CreateDate = "CreateDate";
            public const string CreatedBy = "CreatedBy";
        }

        public Log BuildEntity(IDataReader reader)
        {
            // Text columns go through ToString, so a database NULL becomes an empty string.
            // LogLevel, SentToWs and CreateDate use Convert instead, which throws on DBNull, so
            // those three columns must hold values.
            var log = new Log(reader[LogFactory.FieldNames.Id].ToString())
            {
                LogLevel = Convert.ToInt32(reader[LogFactory.FieldNames.LogLevel]),
                Source = reader[LogFactory.FieldNames.Source].ToString(),
                Message = reader[LogFactory.FieldNames.Message].ToString(),
                StackTrace = reader[LogFactory.FieldNames.StackTrace].ToString(),
                Exception = reader[LogFactory.FieldNames.Exception].ToString(),
                SentToWs = Convert.ToInt32(reader[LogFactory.FieldNames.SentToWs]),
                CreateDate = Convert.ToDateTime(reader[LogFactory.FieldNames.CreateDate]),
                CreatedBy = reader[LogFactory.FieldNames.CreatedBy].ToString()
            };

            return log;
        }
    }
}
