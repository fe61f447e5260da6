using System;
using System.Collections.Generic;
using Plugin.Settings;
using MelriVik.Omni.Inventory.Core.Domain.Utils;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils
{
    /// <summary>
    /// Keeps the licence string returned by device registration in local settings under
    /// LicenseSettingsKey.
    /// </summary>
    public class Licence
    {
        private const string LicenseSettingsKey = "LicenceKey";
        public enum LicenceStatus 
        { 
            Unknown, 
            NoLicence, 
            LicenceOnDevice, 
            LicenceOnAnotherDevice, 
            LicenceBroken
        };

        /// <summary>
        /// If registration throws, the exception propagates and the stored licence is left as it
        /// was.
        /// </summary>
        public static void RegisterDevice(string terminalId, string uniqueDeviceId)
        {
            RegistrationEx(terminalId, uniqueDeviceId);
        }
        /// <summary>
        /// Returns NoLicence when nothing is stored, and LicenceOnDevice when the stored value
        /// verifies against this device id. Returns LicenceOnAnotherDevice when it does not, and
        /// LicenceBroken when verification throws.
        /// </summary>
        public static LicenceStatus IsValidLicense(string uniqueDeviceId)
        {
            var license = CrossSettings.Current.GetValueOrDefault<string>(LicenseSettingsKey);

            if (string.IsNullOrEmpty(license))
                return LicenceStatus.NoLicence;

            try
            {
                if (Encryption.VerifyHash(uniqueDeviceId, license))
                {
                    // there is a license for this device
                    return LicenceStatus.LicenceOnDevice;
                }
                // there is another license for this device
                return LicenceStatus.LicenceOnAnotherDevice;
            }
            catch (Exception)
            {
                // license hash cannot be verified
                return LicenceStatus.LicenceBroken;
            }
            
        }
        
        private static string RegistrationEx(string terminalId, string uniqueDeviceId)
        {
            var trRepo = new TerminalRepository();
            var resp = trRepo.Registration(terminalId, uniqueDeviceId);
            // A null or blank response removes the stored licence, so IsValidLicense then reports
            // NoLicence.
            if (!string.IsNullOrWhiteSpace(resp))
            {
                CrossSettings.Current.AddOrUpdateValue<string>(LicenseSettingsKey, resp);
            }
            else
            {
                CrossSettings.Current.Remove(LicenseSettingsKey);
            }

            return resp;
        }
    }
}
