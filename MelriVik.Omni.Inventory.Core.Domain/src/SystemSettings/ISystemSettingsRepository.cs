/*
 * Declares string settings saved and read by key, trial licence key saving and a days-left count,
 * and settable string properties for terminal, store, URL, timeout, trial key and barcode mask
 * prefix.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.SystemSettings
{
    public interface ISystemSettingsRepository
    {
        void SaveTrialLicenseKey();
        int TrialLicenseDaysLeft();
        void ValueSave(string key, string value);
        string ValueGetByKey(string key);

        string TrialLicenseKey { get; set; }
        string TerminalKey { get; set; }
        string StoreKey { get; set; }
        string UrlKey { get; set; }
        string TimeoutInSecKey { get; set; }
        string BarcodeMaskPrefix { get; set; }
    }
}
