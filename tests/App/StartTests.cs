using System;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The start as a user meets it, through the host on the Android stand-in: splash, the Settings
    /// screen on the very first start only, then the login screen. The device and HOME are
    /// process-wide, so the UI tests share the Sqlite collection.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class StartTests : IDisposable
    {
        private readonly AppSession session = new AppSession();

        public void Dispose()
        {
            session.Dispose();
        }

        [Fact]
        public void FirstStartShowsSettingsThenLoginAndLaterStartsGoStraightToLogin()
        {
            Assert.Contains("== InventorySplashActivity", session.Boot());
            Assert.True(session.Driver.WaitFor("== SettingsActivity", AppSession.Timeout), session.Driver.Screen());

            // A changed URL makes leaving ask whether to clear the local data; No keeps it.
            string login = session.EnterSettings();
            Assert.Contains("UserNameEditText EditText", login);
            Assert.Contains("PasswordEditText EditText", login);
            Assert.Contains("loginButton Button", login);
            // Nothing is replicated yet, so the login screen offers to fetch the data.
            Assert.Contains("dialog: Replicate master data?", login);
            Assert.DoesNotContain("crash:", login);

            session.Boot();
            Assert.True(session.Driver.WaitFor("== LoginActivity", AppSession.Timeout), session.Driver.Screen());
            Assert.DoesNotContain("SettingsActivity", session.Driver.Screen());

            // The settings typed on the first start were kept.
            session.Do("back");
            Assert.Contains("url EditText \"" + session.Server.Url + "\"", session.Do("menu action_replication_settings"));
        }
    }
}
