using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings;

namespace Presentation.Utils
{
    /// <summary>
    /// The 30-day trial that device registration starts when the service gives no licence key.
    /// </summary>
    public static class License
    {
        /// <summary>
        /// True while the trial has days left; false when it never started or has run out.
        /// </summary>
        public static async Task<bool> IsValidTrialLicense()
        {
            return await TrialPeriodDaysLeft() > 0;
        }

        public static Task<int> TrialPeriodDaysLeft()
        {
            return Task.Run(() => new SystemSettingsRepository().TrialLicenseDaysLeft());
        }
    }
}
