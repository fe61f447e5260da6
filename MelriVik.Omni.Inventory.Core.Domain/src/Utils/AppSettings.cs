/*
 * Groups the choices for unit-of-measure source, journal list order and document filtering as
 * enums, with the current selections held in mutable static fields.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Utils
{
    public class AppSettings
    {
        public enum UomMode
        {
            FromBarcode,
            FromMask
        }

        public enum ListDisplayMode
        {
            NormalDirection,
            ReverseDirection
        }

        public enum DocumentUomMode
        {
            FromBarcodeThenBaseUnitOfMeasure,
            FromBarcodeThenPurchaseUnitOfMeasure,
            FromBarcodeThenSalesUnitOfMeasure,
            FromBaseUnitOfMeasure,
            FromPurchaseUnitOfMeasure,
            FromSalesOfMeasure
        }

        public enum DocumentFilter
        {
            All,
            Remaining,
            Difference
        }

        /// <summary>
        /// Static fields are shared across the process, so assigning one at run time changes the
        /// behaviour for every reader.
        /// </summary>
        public static UomMode UnitOfMeasureMaskMode = UomMode.FromMask;

        public static ListDisplayMode JournalListDisplayMode = ListDisplayMode.ReverseDirection;

        public static DocumentUomMode UnitOfMeasureDocumentMode = DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure;

        public static bool HasStockRoomFeatures = true;

        /// <summary>
        /// Const values are copied into calling code at compile time, so changing one requires
        /// recompiling its users.
        /// </summary>
        public const bool ItemCanBeAddedToReceivePO = true;

        public const int MaxQty = 1000000;

        public const int QtyDecimalPointsToShow = 2;
        
        public const int MaxLoopCounter = 500;
    }
}
