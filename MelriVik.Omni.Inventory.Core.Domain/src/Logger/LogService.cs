/*
 * Saves, prunes and reads log entries through an injected repository. Each private method calls
 * the repository synchronously, and each public Async method wraps one of them in Task.Run. The
 * repository work therefore runs on a thread-pool thread, and any exception it throws surfaces
 * when the returned task is awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Inventory.Core.Domain.Logger
{
    public class LogService
    {
        ILogRepository repository;

        public LogService(ILogRepository repository)
        {
            this.repository = repository;
        }

        private void LogSave(Log log)
        {
            repository.LogSave(log);
        }

        /// <summary>
        /// Copies only the exception's message and stack trace into a new entry built with an empty
        /// id. The Exception field, level and creator keep their constructor defaults, and
        /// CreateDate is the moment of this call.
        /// </summary>
        private void LogSave(Exception exception)
        {
            var log = new Log("");
            log.StackTrace = exception.StackTrace;
            log.Message = exception.Message;
            LogSave(log);
        }

        private void LogClearOlderThan(int days)
        {
            repository.LogClearOlderThan(days);
        }

        private List<Log> LogGetLastRows(int numberOfRows)
        {
            return repository.LogGetLastRows(numberOfRows);
        }

        public async Task LogSaveAsync(Log log)
        {
            await Task.Run(() => LogSave(log));
        }

        public async Task LogSaveAsync(Exception exception)
        {
            await Task.Run(() => LogSave(exception));
        }

        public async Task LogClearOlderThanAsync(int days)
        {
            await Task.Run(() => LogClearOlderThan(days));
        }

        public async Task<List<Log>> LogGetLastRowsAsync(int numberOfRows)
        {
            var rez = await Task<List<Log>>.Run(() => LogGetLastRows(numberOfRows));
            return rez;
        }
    }
}
