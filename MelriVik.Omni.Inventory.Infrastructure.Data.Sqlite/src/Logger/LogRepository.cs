/*
 * Stores, prunes and reads application log entries in the SQLite LogTable. Each call opens a new
 * connection from SqlMobileHelper.ConnectionString and closes it before returning, so the methods
 * share no state and need no call order. Any failure inside a call is rethrown as an
 * InventoryException with a code naming the failed operation. Rows read back are turned into Log
 * objects by LogFactory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using Mono.Data.Sqlite;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger
{
    public class LogRepository : ILogRepository
    {
        /// <summary>
        /// Id and CreateDate are not set by this insert.
        /// </summary>
        private static readonly string insertLogCommandText = "insert into LogTable(LogLevel,Source,Message, StackTrace,Exception,SentToWs,CreatedBy) " +
                                                             "values (@LogLevel,@Source,@Message,@StackTrace,@Exception,@SentToWs,@CreatedBy)";
        /// <summary>
        /// {0} is filled with the row count by string.Format; the descending CreateDate order puts
        /// the newest entries first.
        /// </summary>
        private static readonly string getLastCommandText = "SELECT * from LogTable order by createdate desc limit {0}";


        public void LogClearOlderThan(int days)
        {
            try
            {
                using (var connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();

                    // The cutoff is local time now minus days. For example, days = 7 removes
                    // entries created more than seven days before this moment, and a negative
                    // value moves the cutoff into the future.
                    DateTime olderThanDate = DateTime.Now.AddDays(-days);
                    // The cutoff is formatted as yyyy-MM-dd HH:mm:ss, and both sides pass through
                    // SQLite's DateTime(), so two normalized date strings are compared rather than
                    // raw column text.
                    using (var command = new SqliteCommand(string.Format("delete from LogTable where DateTime(CreateDate) < DateTime('{0}')", olderThanDate.ToString("yyyy-MM-dd HH:mm:ss")), connection))
                    {
                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_LogClearOlderThanError, e);
            }
        }

        public void LogSave(Log log)
        {
            try
            {
                using (var connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();

                    // Null or empty text fields are written as empty strings, so these text
                    // columns receive "" and not NULL.
                    string source = string.IsNullOrEmpty(log.Source) ? "" : log.Source ;
                    string message = string.IsNullOrEmpty(log.Message) ? "" : log.Message ;
                    string stackTrace = string.IsNullOrEmpty(log.StackTrace) ? "" : log.StackTrace ;
                    string exception = string.IsNullOrEmpty(log.Exception) ? "" : log.Exception ;
                    string createdBy = string.IsNullOrEmpty(log.CreatedBy) ? "" : log.CreatedBy ;
                    using (var command = new SqliteCommand(insertLogCommandText, connection))
                    {
                        command.Parameters.Add("@LogLevel", DbType.Int32).Value = log.LogLevel;
                        command.Parameters.Add("@Source", DbType.String).Value = source;
                        command.Parameters.Add("@Message", DbType.String).Value = message;
                        command.Parameters.Add("@StackTrace", DbType.String).Value = stackTrace;
                        command.Parameters.Add("@Exception", DbType.String).Value = exception;
                        command.Parameters.Add("@SentToWs", DbType.Int32).Value = log.SentToWs;
                        command.Parameters.Add("@CreatedBy", DbType.String).Value = createdBy;
                        command.ExecuteNonQuery();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                throw new InventoryException(InventoryErrorCode.SqLite_LogSaveError, e);
            }
        }

        public List<Log> LogGetLastRows(int numberOfRows)
        {
            var logFactory = new LogFactory();
            var logs = new List<Log>();

            try
            {
                using (var connection = new SqliteConnection(SqlMobileHelper.ConnectionString))
                {
                    connection.Open();
                    // numberOfRows is written into the SQL text by string.Format; for example, 50
                    // gives "... limit 50". In SQLite a negative limit sets no upper bound.
                    using (var command = new SqliteCommand(string.Format(getLastCommandText,numberOfRows), connection))
                    {
                        // The list stays empty when the table has no rows.
                        SqliteDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            Log statement = logFactory.BuildEntity(reader);
                            logs.Add(statement);
                        }
                        reader.Close();
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                // Rows already added are lost, because the exception replaces the return value.
                throw new InventoryException(InventoryErrorCode.SqLite_LogGetLastRowsError, e);
            }
            return logs;
        }


    }
}
