using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Xunit;

namespace Tests.Core
{
    public class MaskServiceTests
    {
        /// <summary>
        /// Builds item I1 with base unit PCS (1 per unit) and BOX (12 per unit). When a barcode
        /// unit is given, the item's barcode refers to that unit, which a new line is expected to
        /// take.
        /// </summary>
        static Item Pieces(string barcodeUnit = null)
        {
            var item = new Item("I1") { BaseUOM = new UnitOfMeasure("PCS", 1) };
            item.ItemUOMs.Add(item.BaseUOM);
            item.ItemUOMs.Add(new UnitOfMeasure("BOX", 12));
            if (barcodeUnit != null)
                item.Barcode = new Barcode("B1") { ItemId = "I1", UnitOfMeasureCode = barcodeUnit };
            return item;
        }

        // A worksheet already holding line 4 of item I1 with quantity 4 in area A1, and lines 1 and 2.
        static Mask Worksheet(MaskEntryType entryType)
        {
            // Lines are added out of id order (1, 4, 2). The expected new id 5 therefore matches
            // neither the count plus one (4) nor the last id plus one (3), but the highest id plus
            // one.
            var mask = new Mask("M1") { EntryType = entryType, Journal = new Journal("M1", JournalType.Counting) };
            mask.Journal.JournalLines.Add(new JournalLine("1") { Item = new Item("I2"), Qty = 1, UnitOfMeasure = new UnitOfMeasure("PCS", 1) });
            mask.Journal.JournalLines.Add(new JournalLine("4") { AreaId = "A1", Item = Pieces(), Qty = 4, UnitOfMeasure = new UnitOfMeasure("PCS", 1) });
            mask.Journal.JournalLines.Add(new JournalLine("2") { Item = new Item("I3"), Qty = 1, UnitOfMeasure = new UnitOfMeasure("PCS", 1) });
            return mask;
        }

        [Theory]
        [InlineData(MaskEntryType.AddLine, 4, 4, "5")]
        [InlineData(MaskEntryType.AddToQty, 3, 6, null)]
        [InlineData(MaskEntryType.ChangeQty, 3, 2, null)]
        public async Task Scanning_an_item_again_follows_the_entry_type(MaskEntryType entryType, int lines, int qtyOfLine4, string newLineId)
        {
            var store = new FakeLines();
            var mask = Worksheet(entryType);

            await new MaskService(null, store).WorkSheetAddItemAsync(mask, Pieces(), 2, "A1");

            Assert.Equal(lines, mask.Journal.JournalLines.Count);
            Assert.Equal(qtyOfLine4, mask.Journal.JournalLines.Single(l => l.Id == "4").Qty);
            // Saved only holds lines passed to JournalLineSave. A null here for AddToQty and
            // ChangeQty shows those cases saved no new line.
            Assert.Equal(newLineId, store.Saved.SingleOrDefault()?.Id);
        }

        /// <summary>
        /// Scanning a barcode tied to BOX is expected to give a BOX line with 12 per unit. Without
        /// a barcode, the line falls back to the item's base unit PCS.
        /// </summary>
        [Theory]
        [InlineData("BOX", "BOX", 12)]
        [InlineData(null, "PCS", 1)]
        public async Task New_line_takes_the_unit_of_the_scanned_barcode(string barcodeUnit, string unit, int qtyPerUnit)
        {
            var mask = Worksheet(MaskEntryType.AddLine);

            await new MaskService(null, new FakeLines()).WorkSheetAddItemAsync(mask, Pieces(barcodeUnit), 1, "A1");

            // The new line is read as the last one, so it is expected to be appended at the end of
            // the journal.
            var line = mask.Journal.JournalLines.Last();
            Assert.Equal(unit, line.UnitOfMeasure.Code);
            Assert.Equal(qtyPerUnit, line.UnitOfMeasure.Qty);
        }

        [Fact]
        public async Task Failed_save_adds_no_line_and_tells_why()
        {
            var mask = Worksheet(MaskEntryType.AddLine);

            // A throwing save is expected to surface as InventoryException carrying the
            // journal-line save code. The journal still holding three lines shows the line is not
            // added when the save fails.
            var ex = await Assert.ThrowsAsync<InventoryException>(() => new MaskService(null, new FakeLines { Fails = true }).WorkSheetAddItemAsync(mask, Pieces(), 1, "A1"));

            Assert.Equal(InventoryErrorCode.SqLite_JournalLineSave, ex.ErrorCode);
            Assert.Equal(3, mask.Journal.JournalLines.Count);
        }

        [Fact]
        public async Task Failed_update_keeps_the_old_quantity()
        {
            var mask = Worksheet(MaskEntryType.AddToQty);

            await Assert.ThrowsAsync<InvalidOperationException>(() => new MaskService(null, new FakeLines { Fails = true }).WorkSheetAddItemAsync(mask, Pieces(), 2, "A1"));

            Assert.Equal(4, mask.Journal.JournalLines.Single(l => l.Id == "4").Qty);
        }

        /// <summary>
        /// Only a successful send clears the local lines of mask M1. A send that throws lets the
        /// exception through and leaves them.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public async Task Sent_worksheet_is_cleared_locally_and_a_failed_send_keeps_it(bool sendFails, bool cleared)
        {
            var store = new FakeLines();
            var send = new MaskService(null, store).WorksheetSendAsync(Worksheet(MaskEntryType.AddLine), "S1", "T1", "ST1", null, new FakeSender { Fails = sendFails });

            if (sendFails)
                await Assert.ThrowsAsync<InvalidOperationException>(() => send);
            else
                await send;
            Assert.Equal(cleared, store.Cleared.Contains("M1"));
        }

        /// <summary>
        /// Save and update throw when Fails is set. Saved lines and cleared mask ids are recorded
        /// for the tests to inspect, and lookups return nothing.
        /// </summary>
        class FakeLines : IJournalLineRepository
        {
            public bool Fails;
            public List<JournalLine> Saved = new List<JournalLine>();
            public List<string> Cleared = new List<string>();
            public List<JournalLine> JournalLinesGetByMaskId(string maskId) { return new List<JournalLine>(); }
            public int JournalLinesGetCount(string maskId) { return 0; }
            public void JournalLineSave(JournalLine journalLine, string maskId)
            {
                if (Fails) throw new InvalidOperationException("disk full");
                Saved.Add(journalLine);
            }
            public void JournalLineUpdate(JournalLine journalLine, string maskId)
            {
                if (Fails) throw new InvalidOperationException("disk full");
            }
            public void JournalLineDelete(JournalLine journalLine, string maskId) { }
            public void JournalLinesDeleteAll(string maskId) { Cleared.Add(maskId); }
        }

        class FakeSender : IInventoryTransactionServerRepository
        {
            public bool Fails;
            public void TransactionSend(Mask mask, string storeId, string terminalId, string staffId)
            {
                if (Fails) throw new InvalidOperationException("no connection");
            }
        }
    }
}
