/*
 * Drives whole user journeys through AppSession against the BackOfficeServer data: the settings
 * and connection test, the first replication and the data-retrieval screen, log in with its
 * licence and failure paths, the main menu, and the Utilities screens. Each test opens its own
 * AppSession inside a using block, so the session is disposed even when an assertion fails. Some
 * tests also call the app's Sqlite repositories and services directly. They do this either to seed
 * data before logging in or to check what a replication wrote. Screens are checked as text: Do and
 * Expect return the rendered screen, and its lines are matched with Contains and Matches.
 */
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataSyncing;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Settings, replication, the licence check and log in, the main menu and the utility screens, each driven
    /// through the host from the screen where a user starts it, against the back-office stand-in.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class SessionTests
    {
        /// <summary>
        /// Port 1 on loopback, where nothing is expected to listen, so calls fail at once with a
        /// refused connection; the settings test and the no-licence test both rely on this.
        /// </summary>
        private const string RefusedUrl = "http://127.0.0.1:1/OmniService/json.svc";

        [Fact]
        public void SettingsTestTheConnectionKeepTheValuesAndClearTheDatabase()
        {
            // Open without credentials leaves the app on the login screen, whose menu reaches the
            // settings.
            using (var session = AppSession.Open())
            {
                session.Do("menu action_replication_settings");
                // The refused URL must fail first, and then the server's own URL must answer PONG;
                // each result dialog is dismissed before the next step, since the screen would
                // otherwise still show it.
                session.Do("type url " + RefusedUrl);
                session.Do("tap testButton");
                Assert.Contains("dialog: Connection refused", session.Expect("dialog: "));
                session.Do("button positive");
                session.Do("type url " + session.Server.Url);
                session.Do("tap testButton");
                Assert.Contains("dialog: PONG", session.Expect("dialog: "));
                session.Do("button positive");

                // A long press on the test button unlocks the debug flag.
                Assert.Contains("debugMenu CheckBox [ ]", session.Do("hold testButton"));
                // The flag can only be ticked after the hold has revealed it unticked; the timeout
                // of 5 and the ticked flag are both read back at the end.
                session.Do("tap debugMenu");
                session.Do("type timeout 5");
                // Clearing asks for confirmation; once the settings screen shows clearDB again,
                // the DataSyncRepository is read directly and must hold no sync records.
                session.Do("tap clearDB");
                session.Do("button positive");
                Assert.True(session.Driver.WaitFor("clearDB", AppSession.Timeout));
                Assert.Empty(new DataSyncRepository().DataSyncGetAll());

                // A changed terminal offers to clear the data again on leaving; the emptied database makes the
                // login screen offer to replicate.
                session.Do("type terminalId HH02");
                Assert.Contains("The settings have changed", session.Do("back"));
                // The negative button declines the clearing but still leaves the settings, so the
                // typed values are kept; the reopened settings at the end check all three edits.
                session.Do("button negative");
                session.Expect("Replicate master data?");
                // Back dismisses the replicate prompt without replicating, so the settings menu
                // can be reached again from the login screen.
                session.Do("back");
                string settings = session.Do("menu action_replication_settings");
                Assert.Contains("terminalId EditText \"HH02\"", settings);
                Assert.Contains("timeout EditText \"5\"", settings);
                Assert.Contains("debugMenu CheckBox [x]", settings);
            }
        }

        [Fact]
        public async Task ReplicationFillsTheDatabaseAndTheMenuUpdatesItFromTheBackOffice()
        {
            // A bare AppSession is used instead of Open, so the test boots the app itself and
            // meets the Settings screen of a first start.
            using (var session = new AppSession())
            {
                session.Boot();
                session.Expect("== SettingsActivity");
                session.EnterSettings();
                session.Expect("Replicate master data?");
                // Accepting the prompt fills the local database; the login screen then shows a
                // last-updated text that starts with a digit.
                session.Do("button positive");
                string login = session.Expect("licenceTextView");
                Assert.Matches("lastUpdatedTextView TextView \"Last updated: [0-9]", login);

                // The counts are read from the server data before login. Each retrieval row must
                // then show all records as retrieved out of the total: with 12 items the item row
                // reads 12/12 and Full.
                int items = session.Server.Data.Items.Count;
                int vendors = session.Server.Data.Vendors.Count;
                session.Login("101", "1234");
                // Row 4 of the top menu is the Utilities folder; its row 2 opens the
                // data-retrieval screen.
                session.Do("row menuRecyclerView 4");
                string retrieved = session.Do("row menuRecyclerView 2");
                Assert.Contains("== DataRetrievalActivity", retrieved);
                Assert.Matches($"\\] Item \\| [^|]+ \\| {items}/{items} \\| Full", retrieved);
                Assert.Matches($"\\] Vendor \\| [^|]+ \\| {vendors}/{vendors} \\| Full", retrieved);

                // A vendor added in the back office comes with the customer and vendor update from the menu.
                session.Server.Change(data => data.Vendors.Add(new global::BackOffice.PartnerRow { Id = "V900", Name = "Harbour Fish Ltd" }));
                session.Do("back");
                // Back returns to the Utilities folder, whose row 6 asks before retrieving.
                Assert.Contains("Retrieve the data from the back office now?", session.Do("row menuRecyclerView 6"));
                session.Do("button positive");
                // AwaitReplication waits for the update to finish, so the vendor search that
                // follows reads the updated database through ItemService rather than through a
                // screen.
                session.AwaitReplication();
                Assert.Contains(await new ItemService(new ItemRepository()).VendorSearchAsync("Harbour Fish"), v => v.Id == "V900");
            }
        }

        [Fact]
        public void LoginNeedsTheReplicatedStaffAndPasswordAndTheErrorLogShowsTheFailures()
        {
            using (var session = AppSession.Open())
            {
                // The stand-in refuses the registration, so the code's own trial opens the login.
                Assert.Contains("licenceTextView TextView \"Trial licence: 29 days left\"", session.Driver.Screen());

                // Three refusals follow: a wrong password, then an empty password for the same
                // staff, then staff 201 with the password that does log in once
                // UtilitiesWhoAmIMaintainDbAndChangeStore has changed the store.
                session.Do("type UserNameEditText 101");
                session.Do("type PasswordEditText 9999");
                Assert.Contains("dialog: Login failed.", session.Do("tap loginButton"));
                session.Do("button positive");
                session.Do("type PasswordEditText ");
                Assert.Contains("dialog: Login failed.", session.Do("tap loginButton"));
                session.Do("button positive");
                // Staff of another store are not replicated to this one.
                session.Do("type UserNameEditText 201");
                session.Do("type PasswordEditText 3456");
                Assert.Contains("dialog: Login failed.", session.Do("tap loginButton"));
                session.Do("button positive");

                // Each refusal is logged, so the error log has three rows; opening row 0 shows
                // InvalidCredentials.
                Assert.Contains("ErrorLogActivity", session.Do("menu action_errorlog"));
                Assert.Contains("recyclerView RecyclerView 3 rows", session.Driver.Screen());
                Assert.Contains("InvalidCredentials", session.Do("row recyclerView 0"));
                session.Do("button positive");
                session.Do("back");

                // Three failed attempts leave staff 101 able to log in with the right pair.
                Assert.Contains("== MenuActivity", session.Login("101", "1234"));
            }
        }

        [Fact]
        public void WithoutTrialOrLicenceLoginStaysClosed()
        {
            using (var session = new AppSession())
            {
                session.Boot();
                session.Expect("== SettingsActivity");
                // With the service unreachable at the refused URL, the licence check ends with no
                // trial. The login button is therefore disabled, and the text says there is no
                // valid licence.
                session.EnterSettings(url: RefusedUrl);
                session.Expect("Replicate master data?");
                // Even against the unreachable URL, accepting the replicate prompt still ends on
                // the login screen, which is where the licence text is read.
                session.Do("button positive");
                session.Expect("licenceTextView");
                string login = session.Driver.Screen();
                Assert.Contains("loginButton Button \"Log in\" (disabled)", login);
                Assert.Contains("licenceTextView TextView \"This device has no valid licence.\"", login);
            }
        }

        [Fact]
        public async Task TheMenuIsTheStaffMembersWithFoldersCountersAndLogOut()
        {
            using (var session = AppSession.Open())
            {
                // A worksheet line is written straight into the local database before login: 2 of
                // item 10001 on worksheet 1001, with an empty string as the last argument. That
                // line makes the Worksheets folder count one unsent worksheet.
                var masks = new MaskService(new MaskRepository(), new JournalLineRepository());
                var item = await new ItemService(new ItemRepository()).ItemGetByIdAsync("10001");
                await masks.WorkSheetAddItemAsync(await masks.MaskGetByIdAsync("1001"), item, 2m, string.Empty);

                string menu = session.Login("101", "1234");
                // Staff 101 gets five top-level rows, with Worksheets at row 0 and Utilities at
                // row 4.
                Assert.Contains("menuRecyclerView RecyclerView 5 rows", menu);
                Assert.Contains("[0] Worksheets", menu);
                Assert.Contains("== MenuActivity \"Worksheets\"", session.Do("row menuRecyclerView 0"));
                session.Expect("Unsent worksheets (1)");
                Assert.Contains("[4] Utilities", session.Do("back"));
                // Row 2 of the top menu shows its own unsent-documents counter, which is zero
                // because nothing was added there.
                session.Do("row menuRecyclerView 2");
                session.Expect("Unsent documents (0)");
                session.Do("back");

                // Back on the top menu asks to log out. Confirming returns to login, where staff
                // 102 gets a menu titled Counting without Utilities, so the menu depends on the
                // staff member.
                Assert.Contains("Log out and close the app?", session.Do("back"));
                Assert.Contains("== LoginActivity", session.Do("button positive"));
                menu = session.Login("102", "2345");
                Assert.Contains("== MenuActivity \"Counting\"", menu);
                Assert.DoesNotContain("Utilities", menu);
            }
        }

        [Fact]
        public void UtilitiesWhoAmIMaintainDbAndChangeStore()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // The POS app is not installed, so neither screen offers to switch to it.
                Assert.DoesNotContain("menu_debugTicket", session.Driver.Screen());
                // Utilities (row 4), then its row 1, shows the who-am-I screen built from the
                // replicated store and staff and from the current settings.
                session.Do("row menuRecyclerView 4");
                string whoAmI = session.Do("row menuRecyclerView 1");
                Assert.Contains("store TextView \"Store: Main Street Store\"", whoAmI);
                Assert.Contains("terminalId TextView \"Terminal ID: HH01\"", whoAmI);
                Assert.Contains("staff TextView \"Staff: Ann Lee\"", whoAmI);
                Assert.Contains("url TextView \"Service URL: " + session.Server.Url + "\"", whoAmI);
                Assert.Contains("version TextView \"Version: 1.0\"", whoAmI);
                // Up goes to the top of the menu, Back to the folder.
                Assert.Contains("[4] Utilities", session.Do("up"));
                session.Do("row menuRecyclerView 4");
                // Row 8 of Utilities only shows a message on this device; the positive button
                // dismisses it and leaves the folder open.
                Assert.Contains("Database maintenance is not available on this device.", session.Do("row menuRecyclerView 8"));
                session.Do("button positive");

                // Row 0 changes the store. Picking the second store and terminal HH11 and then
                // confirming starts a replication for that store, and AwaitReplication waits it
                // out before logging in.
                session.Do("row menuRecyclerView 0");
                session.Do("pick storeSelectionSpinner 1");
                session.Do("type terminal HH11");
                session.Do("tap button");
                session.Do("button positive");
                session.AwaitReplication();
                Assert.DoesNotContain("action_launch_retailpos", session.Driver.Screen());
                // Staff 201 can log in only after the change, because staff are replicated per
                // store; the who-am-I screen then shows the new store and staff.
                session.Login("201", "3456");
                session.Do("row menuRecyclerView 4");
                whoAmI = session.Do("row menuRecyclerView 1");
                Assert.Contains("store TextView \"Store: Harbour Store\"", whoAmI);
                Assert.Contains("staff TextView \"Staff: Cara Dunn\"", whoAmI);
            }
        }
    }
}
