using System.Linq;
using LSOmni.Contracts.Data.Inventory.Requests;
using Tests.Sqlite;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Receiving and picking documents, driven through the host from the main menu of staff 101 in store S0001
    /// against the back-office stand-in's documents. The six families share the screens, so each test takes a
    /// family by another way of choosing the document: All, Active, Local (location, vendor, customer), Item,
    /// Create, and the document search.
    /// </summary>
    [Collection(SqliteCollection.Name)]
    public class DocumentTests
    {
        // Rows of the main menu, and of its Receive and Pick folders.
        private const int Receive = 1, Pick = 2;
        /// <summary>
        /// Row indexes inside the Receive folder; FindDocument, FindDocumentBlind and
        /// UnsentReceived are picked straight from that folder, the others open a family's own
        /// folder.
        /// </summary>
        private const int PurchaseOrders = 0, SalesReturns = 1, TransferReceipts = 2, FindDocument = 4, FindDocumentBlind = 5, UnsentReceived = 6;
        /// <summary>
        /// Row indexes inside the Pick folder; UnsentPicked is picked straight from it.
        /// </summary>
        private const int SalesOrders = 0, PurchaseReturns = 1, TransferShipments = 2, UnsentPicked = 3;

        /// <summary>
        /// Waits up to AppSession.Timeout (30000 ms); on failure the message carries the whole
        /// screen, so the log shows what was there instead of the text.
        /// </summary>
        private static string Expect(AppSession session, string text)
        {
            Assert.True(session.Driver.WaitFor(text, AppSession.Timeout), "no \"" + text + "\" on\n" + session.Driver.Screen());
            return session.Driver.Screen();
        }

        /// <summary>Main menu, the folder, the family's folder, the way of choosing in it.</summary>
        private static string Choose(AppSession session, int folder, int family, int way)
        {
            // Each Do returns the screen after its step; only the last one is returned, so callers
            // can check which activity the chosen way opened.
            session.Do("row menuRecyclerView " + folder);
            session.Do("row menuRecyclerView " + family);
            return session.Do("row menuRecyclerView " + way);
        }

        /// <summary>Taps the listed document, answers Yes in the open-document dialog and waits for the line text.</summary>
        private static string Open(AppSession session, int row, string line)
        {
            // Waiting for the row marker first keeps the tap from coming before the list holds
            // that row.
            Expect(session, "[" + row + "] ");
            Assert.Contains("Open this document?", session.Do("row rvSelectDocument " + row));
            session.Do("button positive");
            return Expect(session, line);
        }

        /// <summary>In the document: scans the barcode and enters the quantity in the line dialog.</summary>
        private static string Count(AppSession session, string barcode, string qty)
        {
            // The scan must open the quantity dialog; if it raised another dialog instead, the
            // test fails here rather than at the submit.
            Assert.Contains("quantityEditText", session.Do("scan " + barcode));
            return session.Do("submit quantityEditText " + qty);
        }

        private static DocumentSendRequest Sent(AppSession session, string documentId)
        {
            return session.Server.Data.SentDocuments.Single(x => x.Document.Id == documentId);
        }

        private static decimal Entered(DocumentSendRequest sent, string itemId)
        {
            // Sums EnteredQty over every line of the item, so an item spread over lines counts
            // once in total, and an item with no lines gives 0.
            return sent.Document.DocumentLines.Where(x => x.Item.Id == itemId).Sum(x => x.EnteredQty);
        }

        [Fact]
        public void ReceivePurchaseOrderFromTheListCountSaveReopenAndSend()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // Row 0 of the purchase-order folder is the full list; waiting for entry [2]
                // ensures three documents are listed before row 0 is tapped.
                Choose(session, Receive, PurchaseOrders, 0);
                Expect(session, "[2] PR0003 | PO-1003");
                // The open-document dialog names the vendor of row 0; the positive button opens
                // it.
                Assert.Contains("Nordic Coffee Traders", session.Do("row rvSelectDocument 0"));
                session.Do("button positive");
                Expect(session, "[2] Green tea, 20 bags | PCS | Expected: 24.0 | 0.0");

                // The espresso carton's barcode: an empty quantity is refused and the dialog stays.
                Assert.Contains("dialog: \"Espresso beans 1 kg\"", session.Do("scan 5701000100022"));
                string refused = session.Do("button positive");
                Assert.Contains("toast: Wrong amount.", refused);
                Assert.Contains("quantityEditText", refused);
                // The dialog stayed open after the refusal, so submitting 3 into it fills the
                // espresso line, 3 against 4 expected.
                Assert.Contains("[0] Espresso beans 1 kg | BOX | Expected: 4.0 | 3.0", session.Do("submit quantityEditText 3"));

                // Entered, then not entered, then all.
                string entered = session.Do("pick documentFilterSpinner 1");
                // Filter index 1 keeps only lines with an entered quantity: 1 of the 3.
                Assert.Contains("RecyclerView 1 rows", entered);
                Assert.Contains("[0] Espresso beans 1 kg", entered);
                string notEntered = session.Do("pick documentFilterSpinner 2");
                Assert.Contains("RecyclerView 2 rows", notEntered);
                Assert.Contains("[1] Green tea, 20 bags", notEntered);
                // Index 0 brings back all three lines.
                Assert.Contains("RecyclerView 3 rows", session.Do("pick documentFilterSpinner 0"));

                // Searched by text, then the first line edited (the quantity is replaced).
                Assert.Contains("[0] Green tea, 20 bags | 10003", session.Do("submit searchView tea"));
                session.Do("row documentLineRecyclerView 0");
                Assert.Contains("Expected: 24.0 | 24", session.Do("submit quantityEditText 24"));
                session.Do("tap overflow_menu_button 0");
                // The edit dialog is prefilled with the espresso line's 3; submitting 4 replaces
                // it, giving 4 rather than 7.
                Assert.Contains("quantityEditText EditText \"3\"", session.Do("menu MenuEdit"));
                Assert.Contains("[0] Espresso beans 1 kg | BOX | Expected: 4.0 | 4", session.Do("submit quantityEditText 4"));

                // The desk lamp is not on the order: the question, and No keeps the lines.
                Assert.Contains("dialog: The item is not on this document. Add it as a new line?", session.Do("scan 5704000300515"));
                // No adds nothing, so the document still has 3 lines.
                Assert.Contains("RecyclerView 3 rows", session.Do("button negative"));

                // Saved, left, and chosen again: the saved copy is offered.
                session.Do("menu MenuSave");
                Assert.Contains("== SelectDocumentActivity", session.Do("back"));
                // The document was saved, so opening row 0 again raises the saved-copy question;
                // positive loads that copy.
                Open(session, 0, "A saved copy of this document exists");
                session.Do("button positive");
                // MenuDelete shows once the saved copy is open; its quantities carry the 4 and 24
                // entered before saving.
                string saved = Expect(session, "MenuDelete");
                Assert.Contains("[0] Espresso beans 1 kg | BOX | Expected: 4 | 4", saved);
                Assert.Contains("[2] Green tea, 20 bags | PCS | Expected: 24 | 24", saved);

                // Sent: the stand-in has it and it leaves the list.
                Assert.Contains("Send this document?", session.Do("menu MenuSend"));
                session.Do("button positive");
                // After the send the list goes from 3 documents to 2.
                string list = Expect(session, "rvSelectDocument RecyclerView 2 rows");
                Assert.DoesNotContain("PO-1001", list);
                // Entries read "id | number", so the document shown as PO-1001 is looked up by its
                // id PR0001.
                DocumentSendRequest sent = Sent(session, "PR0001");
                Assert.Equal("101", sent.StaffId);
                // The edit replaced 3 with 4; item 10002 was never counted, so it sums to 0.
                Assert.Equal(4, Entered(sent, "10001"));
                Assert.Equal(0, Entered(sent, "10002"));
                Assert.Equal(24, Entered(sent, "10003"));
            }
        }

        [Fact]
        public void ReceiveTransferBlindByActiveLocationShowsOnlyCountedLines()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // Way row 3 lists locations; waiting for entry [1] means both are listed before
                // row 0, the Central warehouse, is tapped.
                Choose(session, Receive, TransferReceipts, 3);
                Expect(session, "[1] Harbour Store");
                Assert.Contains("== SelectDocumentActivity \"Central warehouse\"", session.Do("row list 0"));
                // Opened blind, the document shows no items and no lines until one is counted.
                Open(session, 0, "documentHeaderItemsTextView TextView \"Items: 0");
                Assert.Contains("documentLineRecyclerView RecyclerView 0 rows", session.Driver.Screen());

                // The pen carton is counted; cleared, it is hidden again; counted once more and sent.
                Assert.Contains("[0] Ballpoint pen, blue | BOX | 2", Count(session, "5704000300126", "2"));
                // Clear asks first; the positive answer empties the count, and the pen line is
                // hidden again.
                session.Do("menu MenuClear");
                Assert.Contains("documentLineRecyclerView RecyclerView 0 rows", session.Do("button positive"));
                Count(session, "5704000300126", "2");
                session.Do("menu MenuSend");
                session.Do("button positive");
                Expect(session, "== SelectDocumentActivity");
                DocumentSendRequest sent = Sent(session, "PR0021");
                // Item 30002 was never counted, so Entered gives 0 for it.
                Assert.Equal(2, Entered(sent, "30001"));
                Assert.Equal(0, Entered(sent, "30002"));
            }
        }

        [Fact]
        public void PickTransferCreatedForALocationIsSavedOpenedFromUnsentAndDeleted()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // Way row 10 of the transfer-shipment folder opens the location picker for a new
                // document.
                Assert.Contains("== LocationDocumentActivity", Choose(session, Pick, TransferShipments, 10));
                Assert.Contains("[0] Central warehouse", session.Do("submit searchView warehouse"));
                session.Do("row itemLookupRecyclerView 0");
                Open(session, 0, "documentHeaderLinesTextView TextView \"Lines: 0\"");

                // A new document takes any item without asking.
                Assert.Contains("[0] Stapler | PCS | Expected: 0 | 2", Count(session, "57040035", "2"));
                session.Do("menu MenuSave");
                // Up leaves for the main menu, so the Pick folder is chosen again to reach its
                // unsent list.
                session.Do("up");
                session.Do("row menuRecyclerView " + Pick);
                Expect(session, "Unsent documents (1)");
                Assert.Contains("[0] PR0052 | TO-6002", session.Do("row menuRecyclerView " + UnsentPicked));
                Assert.Contains("[0] Stapler | PCS | Expected: 0 | 2", session.Do("row documentRecyclerView 0"));

                Assert.Contains("Delete this document from the device?", session.Do("menu MenuDelete"));
                Assert.Contains("documentRecyclerView RecyclerView 0 rows", session.Do("button positive"));
                session.Do("back");
                Expect(session, "Unsent documents (0)");
                Assert.Empty(session.Server.Data.SentDocuments);
            }
        }

        [Fact]
        public void UnsentDocumentsFromVendorAndCustomerAreSentAllAtOnce()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // A purchase return chosen by its vendor, counted and saved on the way out.
                Choose(session, Pick, PurchaseReturns, 4);
                // A search that finds no vendor leaves the search box to change it.
                Assert.Contains("searchView SearchView", session.Do("submit searchView nothing"));
                session.Do("submit searchView dairy");
                Assert.Contains("== SelectDocumentActivity \"Fresh Dairy Co\"", session.Do("row lookupRecyclerView 0"));
                Open(session, 0, "[0] Butter 250 g");
                Count(session, "5703000101115", "5");
                // Leaving a document with counted, unsaved lines asks to save; up and back both
                // ask, as the sales return shows below.
                Assert.Contains("Save the changes to this document?", session.Do("up"));
                session.Do("button positive");

                // A sales return chosen by its customer, likewise.
                Choose(session, Receive, SalesReturns, 4);
                session.Do("submit searchView cafe");
                Assert.Contains("== SelectDocumentActivity \"Harbour Cafe\"", session.Do("row itemLookupRecyclerView 0"));
                Open(session, 0, "[0] Espresso beans 1 kg | PCS");
                Count(session, "5701000100015", "2");
                Assert.Contains("Save the changes to this document?", session.Do("back"));
                Assert.Contains("== SelectDocumentActivity", session.Do("button positive"));
                session.Do("up");

                // Both saved documents, the purchase return from Pick as well, are listed under
                // the Receive folder's unsent documents.
                session.Do("row menuRecyclerView " + Receive);
                Expect(session, "Unsent documents (2)");
                string unsent = session.Do("row menuRecyclerView " + UnsentReceived);
                Assert.Contains("PR0011 | SR-2001", unsent);
                Assert.Contains("PR0041 | RT-5001", unsent);
                // Send all sends both after one confirmation; the count falls to 0 and each send
                // carries its own quantity.
                session.Do("tap sendAllBtn");
                session.Do("button positive");
                Expect(session, "Unsent documents (0)");
                Assert.Equal(5, Entered(Sent(session, "PR0041"), "10011"));
                Assert.Equal(2, Entered(Sent(session, "PR0011"), "10001"));
            }
        }

        [Fact]
        public void PickSalesOrderByItemListsTheDocumentsHoldingIt()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                // Way row 6 opens the item lookup instead of a document list.
                Assert.Contains("== ItemDocumentActivity", Choose(session, Pick, SalesOrders, 6));
                session.Do("submit ItemLookupSearchView notebook");
                string documents = session.Do("row ItemLoopupRecyclerView 0");
                Assert.Contains("== SelectDocumentActivity \"Notebook A5\"", documents);
                // Only PR0031 holds the notebook, so the list has one row.
                Expect(session, "[0] PR0031 | SO-4001");
                Assert.Contains("rvSelectDocument RecyclerView 1 rows", session.Driver.Screen());
                // On the opened order the notebook is the second line, with 30 expected.
                Open(session, 0, "[1] Notebook A5 | PCS | Expected: 30.0");
            }
        }

        [Fact]
        public void DocumentSearchByNumberOpensItWithQuantitiesOrBlind()
        {
            using (var session = AppSession.Open("101", "1234"))
            {
                session.Do("row menuRecyclerView " + Receive);
                // Find document asks for the document number in a dialog; SR-2001 is that number,
                // not the PR id.
                Assert.Contains("documentIdEditText", session.Do("row menuRecyclerView " + FindDocument));
                session.Do("type documentIdEditText SR-2001");
                session.Do("button positive");
                Expect(session, "[0] Espresso beans 1 kg | PCS | Expected: 2.0 | 0.0");
                // The document screen's title is the number typed in.
                Assert.Contains("== DocumentActivity \"SR-2001\"", session.Driver.Screen());

                session.Do("back");
                session.Do("row menuRecyclerView " + FindDocumentBlind);
                session.Do("type documentIdEditText TO-3001");
                session.Do("button positive");
                // The blind search opens TO-3001 with no items, no lines and no filter spinner.
                string blind = Expect(session, "== DocumentActivity \"TO-3001\"");
                Expect(session, "Items: 0");
                Assert.Contains("documentLineRecyclerView RecyclerView 0 rows", session.Driver.Screen());
                Assert.DoesNotContain("documentFilterSpinner", blind);
            }
        }
    }
}
