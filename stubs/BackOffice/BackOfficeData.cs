// Stand-in for the back-office service: the store world it serves, as read from its data file
// (data.json beside the program). Every reply of the stand-in is computed from these rows and from
// what the app has sent since the start (documents and transactions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LSOmni.Contracts.Data.OmniTask;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BackOffice
{
    /// <summary>
    /// A row that the replication calls page through. Its key is its change number: rows read from
    /// the file are numbered in file order, and rows added later (through BackOfficeServer.Change)
    /// get the next numbers, so a delta run after a given key brings exactly the rows added since.
    /// </summary>
    public abstract class Row
    {
        [JsonIgnore]
        public long Key { get; set; }
    }

    public class StoreRow
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class TerminalRow
    {
        public string Id { get; set; }
        public string Store { get; set; }
        public string Description { get; set; }
        public string Menu { get; set; }
        public bool ShowNumpad { get; set; }
        /// <summary>
        /// 0 = no item distribution filter; any other value is a filter method.
        /// </summary>
        public int ItemFilterMethod { get; set; }
    }

    public class StaffRow
    {
        public string Id { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Store { get; set; }
        public bool Active { get; set; }
        public string Menu { get; set; }
    }

    public class LocationRow
    {
        public string Code { get; set; }
        public string Store { get; set; }
        public int Type { get; set; }
        public string Name { get; set; }
    }

    public class MenuRow
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Bitmap { get; set; }
        public List<MenuLineRow> Lines { get; set; } = new List<MenuLineRow>();
    }

    /// <summary>
    /// A line either opens a submenu (Menu set) or runs an action (Code set).
    /// </summary>
    public class MenuLineRow
    {
        public string Menu { get; set; }
        public string Text { get; set; }
        public string Code { get; set; }
        public string Bitmap { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskType? MaskType { get; set; }
        public string MaskGroup { get; set; }
        public string MaskId { get; set; }
        public string Location { get; set; }
        public string Vendor { get; set; }
        public string Customer { get; set; }
        public string CardView { get; set; }
        public string Item { get; set; }
    }

    public class UnitRow : Row
    {
        public string Code { get; set; }
        public decimal Qty { get; set; }
    }

    public class BarcodeRow : Row
    {
        public string Id { get; set; }
        public string Uom { get; set; }
        public string Variant { get; set; }
        public string Description { get; set; }
    }

    public class VariantRow : Row
    {
        public string Id { get; set; }
        /// <summary>
        /// The value of each dimension, in dimension order.
        /// </summary>
        public List<string> Dims { get; set; } = new List<string>();
    }

    public class VariantValueRow : Row
    {
        public string Dim { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
    }

    public class PriceRow : Row
    {
        public string Store { get; set; }
        public string Variant { get; set; }
        public string Uom { get; set; }
        public decimal Price { get; set; }
    }

    public class ItemRow : Row
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public string BaseUom { get; set; }
        public string PurchaseUom { get; set; }
        public string SalesUom { get; set; }
        public string Vendor { get; set; }
        public string VendorItem { get; set; }
        public bool Scale { get; set; }
        public string Framework { get; set; }
        public List<UnitRow> Units { get; set; } = new List<UnitRow>();
        public List<BarcodeRow> Barcodes { get; set; } = new List<BarcodeRow>();
        public List<VariantValueRow> Values { get; set; } = new List<VariantValueRow>();
        public List<VariantRow> Variants { get; set; } = new List<VariantRow>();
        public List<PriceRow> Prices { get; set; } = new List<PriceRow>();
        /// <summary>
        /// Quantity on hand (base unit) by store id.
        /// </summary>
        public Dictionary<string, decimal> Stock { get; set; } = new Dictionary<string, decimal>();

        public decimal QtyPerUnit(string uom)
        {
            UnitRow unit = Units.FirstOrDefault(u => u.Code == uom);
            return unit != null ? unit.Qty : 1m;
        }
    }

    public class SegmentRow : Row
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public int Type { get; set; }
        public int Decimals { get; set; }
        public string Char { get; set; }
    }

    public class BarcodeMaskRow : Row
    {
        public int Id { get; set; }
        public string Mask { get; set; }
        public string Description { get; set; }
        public int MaskType { get; set; }
        public string Prefix { get; set; }
        public int Symbology { get; set; }
        public string NumberSeries { get; set; }
        public List<SegmentRow> Segments { get; set; } = new List<SegmentRow>();
    }

    public class Code128Row : Row
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string DataDescription { get; set; }
        public int DataType { get; set; }
        public int Length { get; set; }
        public int DecimalPoint { get; set; }
    }

    /// <summary>
    /// A vendor or customer.
    /// </summary>
    public class PartnerRow : Row
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
    }

    public class AreaRow
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CountedBy { get; set; }
    }

    /// <summary>
    /// A worksheet (inventory mask) with its counting areas.
    /// </summary>
    public class MaskRow
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string Store { get; set; }
        public string Location { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskType Type { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskUnit Unit { get; set; }
        public string Vendor { get; set; }
        public string Group { get; set; }
        public bool UseArea { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskEntryType Entry { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskQuantityMethod QuantityMethod { get; set; }
        public int QuickQty { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public MaskSearchForItemBy SearchBy { get; set; }
        public string ProductGroup { get; set; }
        public string ReasonCode { get; set; }
        public List<AreaRow> Areas { get; set; } = new List<AreaRow>();
    }

    public class DocumentLineRow
    {
        public string Item { get; set; }
        public string Variant { get; set; }
        public string Uom { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// An open document: a purchase order or purchase return (member = vendor), a sales order or
    /// sales return (member = customer), or a transfer order (member = the other location).
    /// Kind Document is an order with its lines; kind Create is a document the staff fill.
    /// </summary>
    public class DocumentRow
    {
        public string Id { get; set; }
        public string Number { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public DocumentType Kind { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public DocumentProcessType Process { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public DocumentValueType ValueType { get; set; }
        public string Member { get; set; }
        public string Store { get; set; }
        public string Location { get; set; }
        public string DocType { get; set; }
        public DateTime? Expected { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public DocumentQuantityMethod QuantityMethod { get; set; }
        public decimal QuickQty { get; set; }
        public int Recounts { get; set; }
        public List<DocumentLineRow> Lines { get; set; } = new List<DocumentLineRow>();
    }

    public class BackOfficeData
    {
        public List<StoreRow> Stores { get; set; } = new List<StoreRow>();
        public List<TerminalRow> Terminals { get; set; } = new List<TerminalRow>();
        public List<StaffRow> Staff { get; set; } = new List<StaffRow>();
        public List<LocationRow> Locations { get; set; } = new List<LocationRow>();
        public List<MenuRow> Menus { get; set; } = new List<MenuRow>();
        public List<ItemRow> Items { get; set; } = new List<ItemRow>();
        public List<BarcodeMaskRow> BarcodeMasks { get; set; } = new List<BarcodeMaskRow>();
        public List<Code128Row> Code128Setups { get; set; } = new List<Code128Row>();
        public List<PartnerRow> Vendors { get; set; } = new List<PartnerRow>();
        public List<PartnerRow> Customers { get; set; } = new List<PartnerRow>();
        public List<MaskRow> Masks { get; set; } = new List<MaskRow>();
        public List<DocumentRow> Documents { get; set; } = new List<DocumentRow>();
        public List<OmniTask> Tasks { get; set; } = new List<OmniTask>();

        /// <summary>
        /// Documents the app has sent, as it sent them. A sent document is no longer open.
        /// </summary>
        [JsonIgnore]
        public List<LSOmni.Contracts.Data.Inventory.Requests.DocumentSendRequest> SentDocuments { get; } = new List<LSOmni.Contracts.Data.Inventory.Requests.DocumentSendRequest>();

        /// <summary>
        /// Worksheet transactions the app has sent, as it sent them.
        /// </summary>
        [JsonIgnore]
        public List<LSOmni.Contracts.Data.Inventory.Requests.TransactionSendRequest> Transactions { get; } = new List<LSOmni.Contracts.Data.Inventory.Requests.TransactionSendRequest>();

        [JsonIgnore]
        private long lastKey;

        public static BackOfficeData Load(string path)
        {
            BackOfficeData data = JsonConvert.DeserializeObject<BackOfficeData>(File.ReadAllText(path));
            data.NumberNewRows();
            return data;
        }

        /// <summary>
        /// Gives every row that has no change number yet the next one, in file order.
        /// </summary>
        public void NumberNewRows()
        {
            IEnumerable<Row> rows = Items.Cast<Row>()
                .Concat(Items.SelectMany(i => i.Barcodes))
                .Concat(Items.SelectMany(i => i.Units))
                .Concat(Items.SelectMany(i => i.Variants))
                .Concat(Items.SelectMany(i => i.Values))
                .Concat(Items.SelectMany(i => i.Prices))
                .Concat(BarcodeMasks)
                .Concat(BarcodeMasks.SelectMany(m => m.Segments))
                .Concat(Code128Setups)
                .Concat(Vendors)
                .Concat(Customers);
            foreach (Row row in rows.Where(r => r.Key == 0))
            {
                row.Key = ++lastKey;
            }
        }

        public StoreRow Store(string id)
        {
            return Stores.FirstOrDefault(s => s.Id == id);
        }

        public TerminalRow Terminal(string id)
        {
            return Terminals.FirstOrDefault(t => t.Id == id);
        }

        public ItemRow Item(string id)
        {
            return Items.FirstOrDefault(i => i.Id == id);
        }

        public PartnerRow Vendor(string id)
        {
            return Vendors.FirstOrDefault(v => v.Id == id);
        }

        public PartnerRow Customer(string id)
        {
            return Customers.FirstOrDefault(c => c.Id == id);
        }

        public LocationRow Location(string store, string code)
        {
            return Locations.FirstOrDefault(l => l.Code == code && (store == null || l.Store == store))
                ?? Locations.FirstOrDefault(l => l.Code == code);
        }

        /// <summary>
        /// The name of a document's member: its vendor, customer or location.
        /// </summary>
        public string MemberName(DocumentRow document)
        {
            switch (document.ValueType)
            {
                case DocumentValueType.Vendor:
                    return Vendor(document.Member)?.Name ?? string.Empty;
                case DocumentValueType.Customer:
                    return Customer(document.Member)?.Name ?? string.Empty;
                case DocumentValueType.Location:
                    return Location(document.Store, document.Member)?.Name ?? string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
