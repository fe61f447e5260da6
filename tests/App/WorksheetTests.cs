/*
 * Exercises worksheets end to end through AppSession: opening a worksheet list from the Worksheets
 * folder and choosing an area. It then fills the journal by hardware scan, camera, text search and
 * variant choice, and finally sends or clears the worksheets. Each test logs in as staff 101, so
 * the menu rows in the constants hold for all of them. OpenWorksheet and Count hold the repeated
 * navigation and the scan-then-quantity dialog, while tests that need other paths drive the
 * screens directly. Sent worksheets are checked on the server's Transactions list as well as on
 * the screen.
 */
using System.Linq;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Counting stock in worksheets, driven through the host from the main menu of staff 101 in store S0001 against
    /// the back-office stand-in's worksheets: 1001 "Full stock count" (areas A01-A04, add to quantity, ask),
    /// 1003 "Positive adjustment" (no areas), 1004 "Waste" (one line per entry), 1005 "Price check" (quick scan)
    /// and 1007 "Stock request, coffee" (one line per item, in the purchase unit).
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class WorksheetTests
    {
        // Menu rows of the Worksheets folder.
        private const int StockCounts = 0, WeeklyCounts = 1, PositiveAdjustments = 2, Waste = 3, PriceChecks = 4, StockRequests = 6, UnsentWorksheets = 8;

        /// <summary>
        /// Barcodes used across the tests: the first resolves to item 10001, as the sent lines
        /// show, and the second is an eight-digit code for the stapler.
        /// </summary>
        private const string Espresso = "5701000100015", Stapler = "57040035";

        /// <summary>Main menu, Worksheets, the worksheet list in the menu row, its first worksheet.</summary>
        private static string OpenWorksheet(AppSession session, int menuRow)
        {
            // Assumes the session is on the top menu: row 0 opens the Worksheets folder, then the
            // folder row, then the first worksheet of its list. The returned screen is the
            // worksheet's first screen, which is the area list for a worksheet with areas and the
            // journal otherwise.
            session.Do("row menuRecyclerView 0");
            session.Do("row menuRecyclerView " + menuRow);
            return session.Do("row rvItem 0");
        }

        /// <summary>In the journal: scans the barcode and enters the quantity in the dialog.</summary>
        private static string Count(AppSession session, string barcode, string qty)
        {
            // Asserts that the scan opened the quantity dialog, so it cannot be used on the
            // quick-scan worksheet, where no dialog appears; it returns the journal screen after
            // confirming.
            Assert.Contains("quantityEditText", session.Do("scan " + barcode));
            session.Do("type quantityEditText " + qty);
            return session.Do("button positive");
        }

        [Fact]
        public void WorksheetListByTypeAndGroupThenAnAreaOpensTheJournal()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // The weekly-counts folder holds one worksheet. Back from it, the stock-counts
                // folder lists the weekly dairy count at row 1 with no lines yet.
                session.Do("row menuRecyclerView 0");
                string weekly = session.Do("row menuRecyclerView " + WeeklyCounts);
                Assert.Contains("== MaskListActivity \"Weekly counts\"", weekly);
                Assert.Contains("rvItem RecyclerView 1 rows", weekly);
                session.Do("back");
                Assert.Contains("[1] Weekly dairy count | 0 lines", session.Do("row menuRecyclerView " + StockCounts));

                // Opening the first stock-count worksheet lists its four areas.
                Assert.Contains("rvItem RecyclerView 4 rows", session.Do("row rvItem 0"));
                // An area is found by its id as well as by its name.
                Assert.Contains("[0] Area: Rack C, clothing", session.Do("submit svSearch A03"));
                // A word from an area name narrows the four areas to one, and opening that area
                // starts an empty journal titled with the area name.
                string found = session.Do("submit svSearch dairy");
                Assert.Contains("rvItem RecyclerView 1 rows", found);
                Assert.Contains("[0] Area: Shelf B, dairy", found);
                string journal = session.Do("row rvItem 0");
                Assert.Contains("== JournalActivity \"Counting area Shelf B, dairy\"", journal);
                Assert.Contains("lineCount TextView \"Lines: 0\"", journal);
            }
        }

        [Fact]
        public void JournalScanSearchVariantQuantityUnitEditDeleteAndClear()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // OpenWorksheet stops at the area list; the extra row opens area 0, so every line
                // in this test belongs to that one area.
                OpenWorksheet(session, StockCounts);
                session.Do("row rvItem 0");

                // The hardware scanner opens the quantity dialog; an empty quantity is refused and the dialog stays.
                Assert.Contains("dialog: \"Espresso beans 1 kg\"", session.Do("scan " + Espresso));
                string refused = session.Do("button positive");
                Assert.Contains("toast: Wrong amount.", refused);
                Assert.Contains("quantityEditText", refused);
                // After the refused empty entry, the same dialog takes 3, and confirming makes the
                // first line.
                session.Do("type quantityEditText 3");
                Assert.Contains("[0] Espresso beans 1 kg | PCS | Qty: 3", session.Do("button positive"));

                // The camera reads the same item: the worksheet adds to the quantity counted.
                session.Do("camera " + Espresso);
                // The repeat dialog shows the 3 already counted; entering 2 gives 3 + 2 = 5 on the
                // same line rather than a second line.
                Assert.Contains("dialogItemQty TextView \"Counted: 3\"", session.Do("tap imageViewBarcode"));
                session.Do("type quantityEditText 2");
                Assert.Contains("[0] Espresso beans 1 kg | PCS | Qty: 5", session.Do("button positive"));

                // An unknown barcode gives the error tone and adds nothing.
                session.Do("scan 99999999");
                // Expect waits for the error tone; the line count still at 1 shows that the
                // unknown code added nothing.
                session.Expect("tone SupError");
                Assert.Contains("lineCount TextView \"Lines: 1\"", session.Driver.Screen());

                // A text search lists the item; it has variants, so the variant screen comes first.
                Assert.Contains("[0] T-shirt basic | 20001", session.Do("submit searchView shirt"));
                Assert.Contains("== VariantActivity", session.Do("row maskListRecyclerView 0"));
                // Variant row 1 is chosen and its dialog names the variant and unit. The new line
                // goes to row 0 and moves the espresso line to row 1, which the overflow actions
                // below depend on.
                Assert.Contains("dialogItemInfo TextView \"Black - M PCS\"", session.Do("row VariantRecyclerView 1"));
                session.Do("type quantityEditText 2");
                Assert.Contains("[0] T-shirt basic | Black - M PCS | Qty: 2", session.Do("button positive"));

                // Change the unit, edit and delete a line.
                session.Do("tap journalrow_overflowButton 1");
                Assert.Contains("items: ( ) BOX | (x) PCS", session.Do("menu action_items"));
                session.Do("row dialog 0");
                Assert.Contains("[1] Espresso beans 1 kg | BOX | Qty: 5", session.Do("button positive"));
                // Editing the T-shirt line opens the dialog prefilled with 2; the 7 typed replaces
                // the quantity instead of adding to it, unlike a repeat scan.
                session.Do("tap journalrow_overflowButton 0");
                Assert.Contains("quantityEditText EditText \"2\"", session.Do("menu action_edit"));
                session.Do("type quantityEditText 7");
                Assert.Contains("[0] T-shirt basic | Black - M PCS | Qty: 7", session.Do("button positive"));
                // Deleting row 1 removes the espresso line and leaves only the T-shirt line.
                session.Do("tap journalrow_overflowButton 1");
                string deleted = session.Do("menu action_delete");
                Assert.Contains("lineCount TextView \"Lines: 1\"", deleted);
                Assert.DoesNotContain("Espresso", deleted);

                // Clearing empties the worksheet and goes back to the list.
                Assert.Contains("dialog: Clear all lines of this worksheet?", session.Do("menu action_clear"));
                // Confirming clears every line and returns to the worksheet list, which shows 0
                // lines.
                Assert.Contains("[0] Full stock count | 0 lines", session.Do("button positive"));
            }
        }

        [Fact]
        public void EntryTypeAndQuantityMethodDecideTheLines()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // One line per item: a second scan edits the line's quantity, in the barcode's unit.
                OpenWorksheet(session, StockRequests);
                // The second scan's dialog is prefilled with the 3 on the line, and entering 4
                // replaces it, so one line holds 4.
                Count(session, Espresso, "3");
                Assert.Contains("quantityEditText EditText \"3\"", session.Do("scan " + Espresso));
                session.Do("type quantityEditText 4");
                string changed = session.Do("button positive");
                Assert.Contains("lineCount TextView \"Lines: 1\"", changed);
                Assert.Contains("[0] Espresso beans 1 kg | PCS | Qty: 4", changed);
                // Two backs leave the journal and the worksheet list and land in the Worksheets
                // folder, so the next row is chosen there without reopening it.
                session.Do("back");
                session.Do("back");

                // A line for every entry.
                session.Do("row menuRecyclerView " + Waste);
                session.Do("row rvItem 0");
                // Two scans of the same item give two lines holding 1 and 2, not one line of 3.
                Count(session, Stapler, "1");
                Assert.Contains("lineCount TextView \"Lines: 2\"", Count(session, Stapler, "2"));
                session.Do("back");
                session.Do("back");

                // Quick scan adds the worksheet's quantity without asking.
                session.Do("row menuRecyclerView " + PriceChecks);
                session.Do("row rvItem 0");
                // Neither scan opens a dialog; each adds the worksheet's quantity, so two scans
                // leave one line with 2, that is 1 per scan.
                session.Do("scan " + Stapler);
                string quick = session.Do("scan " + Stapler);
                Assert.DoesNotContain("dialog:", quick);
                Assert.Contains("[0] Stapler | PCS | Qty: 2", quick);
            }
        }

        [Fact]
        public void SentWorksheetReachesTheBackOfficeAndIsClearedLocally()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // The same item counted in two areas stays apart.
                OpenWorksheet(session, StockCounts);
                session.Do("row rvItem 0");
                Count(session, Espresso, "3");
                // Back from the journal lands on the worksheet list, so the worksheet is opened
                // again before area row 1 is chosen; that area's journal starts its own row 0 with
                // 2.
                session.Do("back");
                session.Do("row rvItem 0");
                session.Do("row rvItem 1");
                Assert.Contains("[0] Espresso beans 1 kg | PCS | Qty: 2", Count(session, Espresso, "2"));
                session.Do("back");
                session.Do("back");
                // Both areas belong to one worksheet, so the folder counts a single unsent
                // worksheet.
                session.Expect("Unsent worksheets (1)");
                session.Do("row menuRecyclerView " + StockCounts);
                session.Do("row rvItem 0");
                session.Do("row rvItem 0");

                // Posting from one area's journal sends the whole worksheet. The journal empties,
                // and the server holds exactly one transaction stamped with the session's
                // worksheet, store, terminal and staff, carrying the lines of both areas.
                session.Do("menu action_post");
                session.Expect("lineCount TextView \"Lines: 0\"");
                var sent = session.Server.Data.Transactions.Single();
                Assert.Equal(("1001", "S0001", "HH01", "101"), (sent.Mask.Id, sent.StoreId, sent.TerminalId, sent.StaffId));
                // Each line becomes area, item, quantity and unit text and is sorted, so the check
                // does not depend on the order of sending; the format 0.### prints 3m as 3.
                Assert.Equal(new[] { "A01 10001 3 PCS", "A02 10001 2 PCS" },
                    sent.Mask.Journal.JournalLines.Select(l => $"{l.AreaId} {l.Item.Id} {l.Qty:0.###} {l.UnitOfMeasure.Code}").OrderBy(l => l));
                session.Do("back");
                Assert.Contains("[0] Full stock count | 0 lines", session.Driver.Screen());
                session.Do("back");
                session.Expect("Unsent worksheets (0)");
            }
        }

        [Fact]
        public void UnsentWorksheetsSendOneClearOneOpenOneAndSendAll()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // The stapler is scanned once in each of three worksheets. The quantity step runs
                // only where a dialog appeared, which the quick-scan worksheet skips, and three
                // backs return to the top menu each time.
                foreach (int worksheet in new[] { PositiveAdjustments, Waste, PriceChecks })
                {
                    OpenWorksheet(session, worksheet);
                    session.Do("scan " + Stapler);
                    if (session.Driver.Screen().Contains("quantityEditText"))
                    {
                        session.Do("type quantityEditText 1");
                        session.Do("button positive");
                    }
                    session.Do("back");
                    session.Do("back");
                    session.Do("back");
                }
                session.Do("row menuRecyclerView 0");
                string unsent = session.Do("row menuRecyclerView " + UnsentWorksheets);
                Assert.Contains("rvMaskList RecyclerView 3 rows", unsent);

                // Sending row 0 sends worksheet 1003 alone; the list then shrinks to two with
                // Waste at row 0.
                session.Do("tap maskrow_overflowButton 0");
                session.Do("menu sendworksheet");
                Assert.Contains("[0] Waste | 1 lines", session.Expect("rvMaskList RecyclerView 2 rows"));
                Assert.Equal("1003", session.Server.Data.Transactions.Single().Mask.Id);

                // Clearing the new row 0 drops the Waste worksheet without sending it, so 1004
                // never appears among the server's transactions.
                session.Do("tap maskrow_overflowButton 0");
                session.Do("menu clearworksheet");
                Assert.Contains("rvMaskList RecyclerView 1 rows", session.Do("button positive"));

                // The remaining worksheet opens on its single stapler line. Back returns to the
                // list, where Send all sends it, so the server ends with 1003 and then 1005.
                Assert.Contains("[0] Stapler | PCS | Qty: 1", session.Do("row rvMaskList 0"));
                session.Do("back");
                session.Do("tap btnSendAll");
                session.Expect("== MenuActivity");
                Assert.Equal(new[] { "1003", "1005" }, session.Server.Data.Transactions.Select(t => t.Mask.Id));
                session.Expect("Unsent worksheets (0)");
            }
        }

        [Fact]
        public void ItemLookupContextMenuOpensAWorksheetWithTheItemChosen()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // Top-menu row 3 is the lookup folder and its row 0 is item lookup; item row 7 and
                // variant row 2 open the detail of the white L variant, which offers the context
                // menu.
                session.Do("row menuRecyclerView 3");
                session.Do("row menuRecyclerView 0");
                session.Do("row ItemLoopupRecyclerView 7");
                session.Do("row VariantRecyclerView 2");
                session.Expect("menu: action_contextMenu");
                Assert.Contains("[2] Positive adjustments", session.Do("menu action_contextMenu"));
                // Context row 2 is the positive-adjustment worksheet. Its first row opens the
                // quantity dialog already holding the chosen variant, so no scan is needed.
                session.Do("row contextMenuRecyclerView 2");

                Assert.Contains("dialogItemInfo TextView \"White - L PCS\"", session.Do("row rvItem 0"));
                session.Do("type quantityEditText 5");
                Assert.Contains("[0] T-shirt basic | White - L PCS | Qty: 5", session.Do("button positive"));
            }
        }
    }
}
