using System;
using System.IO;
using BackOffice;
using Host;
using Presentation.Utils;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// One run of the app as a new user meets it, for the UI tests (each in [Collection(SqliteCollection.Name)]):
    /// the back-office stand-in on a free loopback port, a fresh database and device folder, and the app booted
    /// through the host. <see cref="Open"/> goes on through the first start: the stand-in's URL, store and terminal
    /// typed in Settings, the full replication the login screen offers, and optionally a staff member's log in,
    /// ending at the main menu. Dispose stops the stand-in and removes the device folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const int Timeout = 30000;

        public AppSession()
        {
            SqliteHome.Fresh();
            DeviceData = Path.Combine(Path.GetTempPath(), "melrivik-device-" + Guid.NewGuid().ToString("N"));
            Server = new BackOfficeServer().Start(0);
            Server.Log = TextWriter.Null;
        }

        public BackOfficeServer Server { get; }

        public string DeviceData { get; }

        public Driver Driver { get; private set; }

        /// <summary>The other apps installed on the device from the next <see cref="Boot"/> on, by package name.</summary>
        public System.Collections.Generic.List<string> Installed { get; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The app on the stand-in, replicated for the store and terminal, at the login screen; with a staff id
        /// and password, logged in at the main menu.
        /// </summary>
        public static AppSession Open(string staffId = null, string password = null, string store = "S0001", string terminal = "HH01")
        {
            var session = new AppSession();
            try
            {
                session.Boot();
                Assert.True(session.Driver.WaitFor("== SettingsActivity", Timeout), session.Driver.Screen());
                session.EnterSettings(store, terminal);
                session.Replicate();
                if (staffId != null)
                {
                    session.Login(staffId, password);
                }
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Starts the app as a new process would (the app's static state is fresh; the device folder and database
        /// stay) and returns the splash screen.
        /// </summary>
        public string Boot(params string[] extras)
        {
            AppData.Terminal = null;
            AppData.InitialReplicationDone = false;
            AppData.Clear();
            AppData.ClearDebugSettings();
            // In a new process no screen of the last run listens to the scanner (those screens were never paused).
            ((System.Collections.IList)typeof(AppData).GetField("scannerListeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            Driver = new Driver(typeof(Presentation.Resource).Assembly, null, DeviceData);
            Installed.ForEach(Driver.Install);
            return Driver.Start(extras);
        }

        public string Do(string line) => Driver.Do(line);

        /// <summary>Waits until the screen shows the text and returns the screen.</summary>
        public string Expect(string text)
        {
            Assert.True(Driver.WaitFor(text, Timeout), "no \"" + text + "\" on\n" + Driver.Screen());
            return Driver.Screen();
        }

        /// <summary>
        /// On the Settings screen: types the store, the terminal and the stand-in's URL (or another), goes back and
        /// keeps the local data; returns the login screen.
        /// </summary>
        public string EnterSettings(string store = "S0001", string terminal = "HH01", string url = null)
        {
            Do("type storeId " + store);
            Do("type terminalId " + terminal);
            Do("type url " + (url ?? Server.Url));
            Do("back");
            string login = Do("button negative");
            Assert.Contains("== LoginActivity", login);
            return login;
        }

        /// <summary>
        /// Accepts the login screen's offer to replicate and waits until the data and the licence state are in;
        /// returns the login screen.
        /// </summary>
        public string Replicate()
        {
            Assert.True(Driver.WaitFor("Replicate master data?", Timeout), Driver.Screen());
            Do("button positive");
            Assert.True(Driver.WaitFor("licenceTextView", Timeout), Driver.Screen());
            Driver.Wait(300);
            return Driver.Screen();
        }

        /// <summary>
        /// Waits until the login screen is back and the replication it runs has closed its dialogs (a menu item or a
        /// store change started it); returns the screen.
        /// </summary>
        public string AwaitReplication()
        {
            Expect("== LoginActivity");
            var clock = System.Diagnostics.Stopwatch.StartNew();
            string screen;
            while ((screen = Driver.Screen()).Contains("\ndialog: ") && clock.ElapsedMilliseconds < Timeout)
            {
                Driver.Wait(100);
            }
            Assert.DoesNotContain("\ndialog: ", screen);
            return screen;
        }

        /// <summary>Logs in from the login screen and returns the main menu.</summary>
        public string Login(string staffId, string password)
        {
            Do("type UserNameEditText " + staffId);
            Do("type PasswordEditText " + password);
            Do("tap loginButton");
            Assert.True(Driver.WaitFor("== MenuActivity", Timeout), Driver.Screen());
            Driver.Wait(300);
            return Driver.Screen();
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(DeviceData, true); } catch (IOException) { }
        }
    }
}
