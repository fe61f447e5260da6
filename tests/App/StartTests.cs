using System;
using System.IO;
using Host;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The start as a user meets it, through the host on the Android stand-in: splash, the Settings
    /// screen on the very first start only, then the login screen. The device keeps its data in a
    /// temporary folder and the database is the tests' own (HOME is set for the Sqlite collection,
    /// which the UI tests share because the device and HOME are process-wide).
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class StartTests : IDisposable
    {
        private readonly string deviceData = Path.Combine(Path.GetTempPath(), "melrivik-device-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            SqliteHome.Fresh();
        }

        public void Dispose()
        {
            try { Directory.Delete(deviceData, true); } catch (IOException) { }
        }

        private Driver Boot()
        {
            return new Driver(typeof(Presentation.Resource).Assembly, null, deviceData);
        }

        [Fact]
        public void FirstStartShowsSettingsThenLoginAndLaterStartsGoStraightToLogin()
        {
            Driver driver = Boot();
            Assert.Contains("== InventorySplashActivity", driver.Start());
            Assert.True(driver.WaitFor("== SettingsActivity", 10000), driver.Screen());
            driver.Do("type url http://127.0.0.1:1/json.svc");

            // A changed URL makes leaving ask whether to clear the local data; No keeps it.
            Assert.Contains("buttons: positive", driver.Do("back"));
            string login = driver.Do("button negative");
            Assert.Contains("== LoginActivity", login);
            Assert.Contains("UserNameEditText EditText", login);
            Assert.Contains("PasswordEditText EditText", login);
            Assert.Contains("loginButton Button", login);
            // Nothing is replicated yet, so the login screen offers to fetch the data.
            Assert.Contains("dialog: Replicate master data?", login);
            Assert.DoesNotContain("crash:", login);

            driver = Boot();
            driver.Start();
            Assert.True(driver.WaitFor("== LoginActivity", 10000), driver.Screen());
            Assert.DoesNotContain("SettingsActivity", driver.Screen());

            // The settings typed on the first start were kept.
            driver.Do("back");
            Assert.Contains("url EditText \"http://127.0.0.1:1/json.svc\"", driver.Do("menu action_replication_settings"));
        }
    }
}
