/*
 * Fills a freshly created database with two items, their barcodes, units and one colour variant,
 * all through DataImportRepository. It then adds a weight mask, a price mask and one store price
 * through their import repositories. The item lookup tests depend on these exact values, for
 * example the leading-zero barcode of I2 and the mask barcodes made of a prefix plus five item
 * digits.
 */
using System.Collections.Generic;
using LSOmni.Contracts.Data.Inventory.Replication;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.DataImport;
using ExtendedVariant = MelriVik.Omni.Inventory.Core.Domain.Items.ExtendedVariant;

namespace Tests.Sqlite
{
    /// <summary>
    /// Writes a small item catalogue through DataImportRepository, the way replication does.
    /// </summary>
    public static class MasterData
    {
        /// <summary>
        /// Called by the item lookup tests right after the database is recreated.
        /// </summary>
        public static void Import()
        {
            // I1 buys in BOX and sells in PCS and comes from vendor V100. I2 uses KG for every
            // unit and has SI set, which the lookup tests read back as a scale item.
            var items = new List<Item>
            {
                new Item { Id = "I1", Des = "Blue shirt", BUOM = "PCS", PUOM = "BOX", SUOM = "PCS", VId = "V100" },
                new Item { Id = "I2", Des = "Cheese", BUOM = "KG", PUOM = "KG", SUOM = "KG", SI = true }
            };
            // The BOX barcode of I1 carries variant RED. I2's barcode is stored with a leading
            // zero, so a 12-digit scan has to be padded to find it. The last two entries are a
            // mask prefix plus the item digits that a masked scan yields.
            var barcodes = new List<Barcode>
            {
                new Barcode { Id = "5701234567892", It = "I1", Uom = "PCS" },
                new Barcode { Id = "5709999999990", It = "I1", Var = "RED", Uom = "BOX" },
                new Barcode { Id = "0123456789012", It = "I2", Uom = "KG" },
                new Barcode { Id = "2300042", It = "I2", Uom = "KG" },
                new Barcode { Id = "2400077", It = "I1", Uom = "PCS" }
            };
            // Quantities per unit are given as text. The BOX quantity of "12" is what the shirt's
            // PurchaseUOM.Qty reads back as.
            var units = new List<UnitOfMeasureDTO>
            {
                new UnitOfMeasureDTO { ItemId = "I1", UnitOfMeasureCode = "PCS", QtyPerUnitOfMeasure = "1" },
                new UnitOfMeasureDTO { ItemId = "I1", UnitOfMeasureCode = "BOX", QtyPerUnitOfMeasure = "12" },
                new UnitOfMeasureDTO { ItemId = "I2", UnitOfMeasureCode = "KG", QtyPerUnitOfMeasure = "1" }
            };
            // The RED colour registration and its extended value below are what make I1 report
            // HasVariants, while I2 has none.
            var variants = new List<ItemVariantRegistration>
            {
                new ItemVariantRegistration { ItId = "I1", Co = "COLOUR", VId = "RED", VD1 = "Red" }
            };
            var values = new List<ExtendedVariant>
            {
                new ExtendedVariant { ItemId = "I1", FrameworkCode = "COLOUR", Dimension = "1", Code = "RED", Value = "Red", LogicalOrder = 1 }
            };
            // All five catalogue lists go in through one AddMasterData call.
            new DataImportRepository().AddMasterData(items, barcodes, units, variants, values);

            // Weight barcodes: "23", five item digits, five quantity digits with three decimals, a
            // check digit. Price barcodes: "24", five item digits, five price digits with two
            // decimals, a check digit.
            new BarcodeMaskImportRepository().Save(new List<BarcodeMask>
            {
                new BarcodeMask { Id = 1, Description = "Weight", Prefix = "23", MaskType = 1 },
                new BarcodeMask { Id = 2, Description = "Price", Prefix = "24", MaskType = 2 }
            });
            // Within each mask, Number orders the segments. Two prefix digits plus segments of 5,
            // 5 and 1 make 13 digits. Decimals of 3 turn "01500" into 1.500, and decimals of 2
            // turn "01250" into 12.50.
            new BarcodeMaskSegmentImportRepository().Save(new List<BarcodeMaskSegment>
            {
                new BarcodeMaskSegment { Id = 11, MaskId = 1, Number = 1, Length = 5, Char = "I" },
                new BarcodeMaskSegment { Id = 12, MaskId = 1, Number = 2, Length = 5, Char = "Q", Decimals = 3 },
                new BarcodeMaskSegment { Id = 13, MaskId = 1, Number = 3, Length = 1, Char = "C" },
                new BarcodeMaskSegment { Id = 21, MaskId = 2, Number = 1, Length = 5, Char = "I" },
                new BarcodeMaskSegment { Id = 22, MaskId = 2, Number = 2, Length = 5, Char = "P", Decimals = 2 },
                new BarcodeMaskSegment { Id = 23, MaskId = 2, Number = 3, Length = 1, Char = "C" }
            });
            // The store price of I1 for any variant and unit: the empty key parts arrive as null.
            new PriceImportRepository().Save(new List<LSOmni.Contracts.Data.POS.Price>
            {
                new LSOmni.Contracts.Data.POS.Price { SI = "S0001", It = "I1", CC = "EUR", UP = 2.50m }
            });
        }
    }
}
