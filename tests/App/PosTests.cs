/*
 * Drives one app session through the POS hand-offs in order. The POS entries appear only once POS
 * is in AppSession.Installed and the app is rebooted. The login screen then launches POS, and the
 * main menu passes staff 101's log in to it. A boot with POS's extras lands on the main menu. The
 * Finish broadcast is then sent from two detail screens, and each time it must leave the screen
 * the detail was opened from.
 */
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The app beside the store's POS app, installed on the device: the login screen opens POS, the main menu hands
    /// the staff member's log in to POS, POS starts the app logged in, and POS's finish broadcast closes an open
    /// card or document.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class PosTests
    {
        /// <summary>
        /// Pos is the package name put in Installed and named in the launch line; Finish is a
        /// driver command that sends POS's finish broadcast.
        /// </summary>
        private const string Pos = "melrivik.omni.pos.android", Finish = "broadcast Com.Melrivik.Omni.Pos.FinishActivity";

        [Fact]
        public void PosIsOpenedFromLoginGetsTheLogInFromTheMenuAndClosesCardsAndDocuments()
        {
            using (var session = AppSession.Open())
            {
                // Without POS installed, the login screen's menu offers no launch entry.
                Assert.DoesNotContain("action_launch_retailpos", session.Driver.Screen());
                // Boot reads Installed, so POS counts as installed only from the next boot on.
                session.Installed.Add(Pos);

                session.Boot();
                session.Expect("== LoginActivity");
                string launched = session.Do("menu action_launch_retailpos");
                // The app has left its screens and started POS.
                Assert.Contains("== no activity", launched);
                Assert.Contains("started " + Pos, launched);

                session.Boot();
                session.Expect("== LoginActivity");
                Assert.Contains("menu_debugTicket", session.Login("101", "1234"));
                string handed = session.Do("menu menu_debugTicket");
                Assert.Contains("== no activity", handed);
                // The hand-off carries the staff id and password as extras.
                Assert.Contains("started " + Pos + " DoLogin=True StaffId=101 Password=1234", handed);

                // Sends back the same extras POS would, so the app starts logged in and skips the
                // login screen.
                session.Boot("DoLogin=true", "StaffId=101", "Password=1234");
                session.Expect("== MenuActivity");
                session.Driver.Wait(300);
                session.Do("row menuRecyclerView 3");
                session.Do("row menuRecyclerView 0");
                // Row 4 of the item list is the item whose detail shows the price 2.45.
                session.Do("row ItemLoopupRecyclerView 4");
                session.Expect("[0] Price | 2.45");
                Assert.Contains("== ItemLookupActivity", session.Do(Finish));

                session.Do("back");
                session.Do("back");
                session.Do("row menuRecyclerView 1");
                session.Do("row menuRecyclerView 0");
                session.Do("row menuRecyclerView 0");
                // Waits for the document list's first row before picking it.
                session.Expect("[0] ");
                session.Do("row rvSelectDocument 0");
                session.Do("button positive");
                session.Expect("Green tea, 20 bags");
                Assert.Contains("== SelectDocumentActivity", session.Do(Finish));
            }
        }
    }
}
