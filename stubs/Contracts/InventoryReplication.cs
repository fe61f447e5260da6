// Stand-in for the back-office service's inventory replication contracts (see Data.cs). The rows
// use the service's short member names (Id, It, Des, ...), and each response carries one page of
// rows with the keys for the next page.
using System.Collections.Generic;

namespace LSOmni.Contracts.Data.Inventory.Replication
{
    /// <summary>
    /// Property bags with no logic for the service's replication rows and replies: each
    /// Repl…Response pairs one list of rows with LastKey, MaxKey and RecordsRemaining, while
    /// ReplMasterDataResponse and ReplStoreSalesPriceResponse carry no members and ItemFilterMethod
    /// has the single value None.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Des { get; set; }
        public string PGC { get; set; }
        public string BUOM { get; set; }
        public string PUOM { get; set; }
        public string SUOM { get; set; }
        public string VId { get; set; }
        public string VIt { get; set; }
        public bool SI { get; set; }
        public bool Del { get; set; }
    }

    public class Barcode
    {
        public string Id { get; set; }
        public string It { get; set; }
        public string Var { get; set; }
        public string Uom { get; set; }
        public string Des { get; set; }
        public bool Del { get; set; }
    }

    public class BarcodeMask
    {
        public int Id { get; set; }
        public string Mask { get; set; }
        public string Description { get; set; }
        public int MaskType { get; set; }
        public string Prefix { get; set; }
        public int Symbology { get; set; }
        public string NumberSeries { get; set; }
        public bool Del { get; set; }
    }

    public class BarcodeMaskSegment
    {
        public int Id { get; set; }
        public int MaskId { get; set; }
        public int Number { get; set; }
        public int Length { get; set; }
        public int SegmentType { get; set; }
        public int Decimals { get; set; }
        public string Char { get; set; }
        public bool Del { get; set; }
    }

    public class Code128Setup
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string DataDescription { get; set; }
        public int DataType { get; set; }
        public int Length { get; set; }
        public int DecimalPoint { get; set; }
    }

    public class ExtendedVariantValue
    {
        public string It { get; set; }
        public string Dim { get; set; }
        public string Co { get; set; }
        public string Val { get; set; }
        public int LO { get; set; }
        public string Fr { get; set; }
    }

    public class ItemUOM
    {
        public string It { get; set; }
        public string Cd { get; set; }
        public decimal Qty { get; set; }
    }

    public class ItemVariantRegistration
    {
        public string ItId { get; set; }
        public string Co { get; set; }
        public string VId { get; set; }
        public string VD1 { get; set; }
        public string VD2 { get; set; }
        public string VD3 { get; set; }
        public string VD4 { get; set; }
        public string VD5 { get; set; }
        public string VD6 { get; set; }
    }

    public enum ItemFilterMethod
    {
        None = 0
    }

    public class POSTerminal
    {
        public ItemFilterMethod ItemFilterMethod { get; set; }
    }

    public class ReplItemResponse
    {
        public List<Item> Items { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplBarcodeResponse
    {
        public List<Barcode> Barcodes { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplBarcodeMaskResponse
    {
        public List<BarcodeMask> BarcodeMasks { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplBarcodeMaskSegmentResponse
    {
        public List<BarcodeMaskSegment> BarcodeMaskSegments { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplCode128SetupResponse
    {
        public List<Code128Setup> CodeSetups { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplExtendedVariantValuesResponse
    {
        public List<ExtendedVariantValue> ExtendedVariantValue { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplItemUOMResponse
    {
        public List<ItemUOM> ItemUOMs { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplItemVariantRegistrationResponse
    {
        public List<ItemVariantRegistration> ItemVariantRegistrations { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class ReplMasterDataResponse
    {
    }

    public class ReplStoreSalesPriceResponse
    {
    }
}
