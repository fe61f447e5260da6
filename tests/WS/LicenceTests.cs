/*
 * Checks the licence stored under "LicenceKey" in the settings plugin against a fixed device id,
 * and expects every stored value here to be reported as not valid. It also checks that a
 * registration attempt against a port with nothing listening fails with the registration error
 * code. That failure leaves the stored licence unchanged and starts no trial.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.SystemSettings;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils;
using Plugin.Settings;
using Tests.Sqlite;
using Xunit;

namespace Tests.WS
{
    /// <summary>
    /// The licence check the login screen makes: the licence registration stored, checked against
    /// this device's id, and the code's own 30-day trial. No test here makes a licence.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class LicenceTests
    {
        /// <summary>
        /// The settings key that StoreLicence writes and the registration test reads back.
        /// </summary>
        private const string LicenceSetting = "LicenceKey";
        private const string DeviceId = "device-1";

        /// <summary>
        /// A well-formed salt and hash (all zero bytes) that no device id hashes to.
        /// </summary>
        private static readonly string OtherDeviceLicence = Convert.ToBase64String(new byte[48]);

        /// <summary>
        /// PLUGIN_SETTINGS_DIR is set to a new temporary folder only when it is unset, so an
        /// existing value is kept. The database is recreated so no trial start is left from another
        /// test.
        /// </summary>
        public LicenceTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_DIR")))
            {
                Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_DIR",
                    Path.Combine(Path.GetTempPath(), "melrivik-settings-" + Guid.NewGuid().ToString("N")));
            }
            SqliteHome.Fresh();
        }

        /// <summary>
        /// Passing null removes the setting, so the NoLicence case finds nothing stored.
        /// </summary>
        private static void StoreLicence(string licence)
        {
            if (licence == null)
                CrossSettings.Current.Remove(LicenceSetting);
            else
                CrossSettings.Current.AddOrUpdateValue(LicenceSetting, licence);
        }

        /// <summary>
        /// "other" is swapped for a well-formed licence made for no device. Both a text that is not
        /// Base64 and the short text "AAAA" count as broken.
        /// </summary>
        [Theory]
        [InlineData(null, Licence.LicenceStatus.NoLicence)]
        [InlineData("other", Licence.LicenceStatus.LicenceOnAnotherDevice)]
        [InlineData("not a licence", Licence.LicenceStatus.LicenceBroken)]
        [InlineData("AAAA", Licence.LicenceStatus.LicenceBroken)]
        public void StoredLicenceIsCheckedAgainstThisDevice(string stored, Licence.LicenceStatus expected)
        {
            StoreLicence(stored == "other" ? OtherDeviceLicence : stored);

            Licence.LicenceStatus status = Licence.IsValidLicense(DeviceId);

            Assert.Equal(expected, status);
            Assert.NotEqual(Licence.LicenceStatus.Valid, status);
        }

        [Fact]
        public void RegistrationThatCannotReachTheServiceKeepsTheLicenceAndStartsNoTrial()
        {
            StoreLicence(OtherDeviceLicence);
            // Port 0 lets the system choose a free port. Stopping the listener straight away
            // leaves that port with nothing listening, so the web service call fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Utils.InitWebService(DeviceId, "http://127.0.0.1:" + closedPort + "/json.svc", 5);

            // The failed call surfaces as an InventoryException carrying the registration error
            // code.
            var error = Assert.Throws<InventoryException>(() => Licence.RegisterDevice("HH01", DeviceId));

            Assert.Equal(InventoryErrorCode.WS_InventoryRegistrationError, error.ErrorCode);
            // The failed registration leaves the stored licence as it was, and the trial still
            // reports 0 days left.
            Assert.Equal(OtherDeviceLicence, CrossSettings.Current.GetValueOrDefault<string>(LicenceSetting));
            Assert.Equal(0, new SystemSettingsRepository().TrialLicenseDaysLeft());
        }
    }
}
