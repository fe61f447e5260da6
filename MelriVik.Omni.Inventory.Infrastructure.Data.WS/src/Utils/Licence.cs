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
            LicenceBroken,
            /// <summary>
            /// The login screen's name for LicenceOnDevice.
            /// </summary>
            Valid = LicenceOnDevice,
            /// <summary>
            /// Tested by the login screen; nothing stored here tells an expired or a blocked
            /// licence, so IsValidLicense returns neither.
            /// </summary>
            Expired = 5,
            Blocked = 6
        };

        /// <summary>
        /// If registration throws, the exception propagates and the stored licence is left as it
        /// was. Registration goes through the terminal replication, which also keeps the key on
        /// the terminal row, or starts the 30-day trial when the reply holds no key.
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
            var resp = new Replication.TerminalReplication().Registration(terminalId, uniqueDeviceId);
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
