/*
 * Reads the most recent log entries from the SQLite log store for display. On error it reports
 * through HandleUIExceptionAsync and returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger;

namespace Presentation.Models
{
    public class LogModel : BaseModel
    {
        LogService logService;

        public LogModel(Context context) : base(context)
        {
            this.logService = new LogService(new LogRepository());
        }

        public async Task<List<Log>> GetLastRows()
        {
            List<Log> logs = null;
            try
            {
                // The request is fixed at 100 rows; callers cannot ask for a different number.
                logs = await this.logService.LogGetLastRowsAsync(100);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            return logs;
        }
    }

}
