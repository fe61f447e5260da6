/*
 * Declares log saving, removal of entries older than given days, and last-rows reads.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Logger
{
    public interface ILogRepository
    {
        void LogSave(Log log);
        void LogClearOlderThan(int days);
        List<Log> LogGetLastRows(int numberOfRows);
    }
}
