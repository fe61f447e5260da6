/*
 * Stores values in the settings table by key and checks the trial period counted from the first
 * saved trial start. It also writes error log entries through LogService, reads the newest rows
 * back and clears them by age. The settings tests recreate the database first, so no key or trial
 * start carries over from another test.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings;
using Xunit;

namespace Tests.Sqlite
{
    /// <summary>
    /// The SYSTEMSETTINGS key-value store with the code's own 30-day trial, and the error log.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class SettingsAndLogTests
    {
        private readonly SystemSettingsRepository settings = new SystemSettingsRepository();

        public SettingsAndLogTests()
        {
            SqliteHome.Fresh();
        }

        [Fact]
        public void SettingIsSavedOverwrittenAndReadByTrimmedKey()
        {
            // A key that was never saved reads as an empty string, not null.
            Assert.Equal(string.Empty, settings.ValueGetByKey(settings.StoreKey));

            settings.ValueSave(settings.StoreKey, "S0001");
            // The second save overwrites the first. The padded value reads back trimmed, and the
            // padded key still finds it.
            settings.ValueSave(settings.StoreKey, " S0002 ");

            Assert.Equal("S0002", settings.ValueGetByKey(" " + settings.StoreKey + " "));
        }

        [Fact]
        public void TrialStartsOnItsFirstSaveAndASecondSaveDoesNotRestartIt()
        {
            // With no trial start stored, no days are left.
            Assert.Equal(0, settings.TrialLicenseDaysLeft());

            settings.SaveTrialLicenseKey();
            var started = settings.ValueGetByKey(settings.TrialLicenseKey);
            settings.SaveTrialLicenseKey();

            // A trial started today reports 29 of its 30 days left. The stored start value is the
            // same after the second save, so that save did not restart the trial.
            Assert.Equal(29, settings.TrialLicenseDaysLeft());
            Assert.Equal(started, settings.ValueGetByKey(settings.TrialLicenseKey));
        }

        [Fact]
        public async Task ErrorLogKeepsEntriesWithTheirLocalTimeUntilCleared()
        {
            // One entry is written from a Log object and one from an exception, whose message
            // becomes the entry's Message.
            var log = new LogService(new LogRepository());
            await log.LogSaveAsync(new Log("") { LogLevel = 2, Source = "Journal", Message = "first" });
            await log.LogSaveAsync(new InvalidOperationException("second"));

            var rows = await log.LogGetLastRowsAsync(10);
            // Messages are sorted before comparing because the order of the returned rows is not
            // asserted.
            Assert.Equal(new[] { "first", "second" }, rows.Select(r => r.Message).OrderBy(m => m));
            // CreateDate is compared with DateTime.Now, so entries read back in local time.
            Assert.All(rows, r => Assert.InRange(r.CreateDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1)));
            // The row count argument limits the result to one row.
            Assert.Single(await log.LogGetLastRowsAsync(1));

            // A cutoff of 1 keeps entries written moments ago. A cutoff of -1 removes them as
            // well.
            await log.LogClearOlderThanAsync(1);
            Assert.Equal(2, (await log.LogGetLastRowsAsync(10)).Count);
            await log.LogClearOlderThanAsync(-1);
            Assert.Empty(await log.LogGetLastRowsAsync(10));
        }
    }
}
