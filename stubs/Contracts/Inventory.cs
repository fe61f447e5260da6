// Stand-in for the back-office service's inventory data contracts (see Data.cs).
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace LSOmni.Contracts.Data.Inventory
{
    public class Store
    {
        public Store(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class Staff
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public bool InventoryActive { get; set; }
        public string InventoryMainMenuId { get; set; }
        public Store Store { get; set; }
    }

    public class Terminal
    {
        public Terminal(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public string InventoryMainMenuId { get; set; }
        public string LicenseKey { get; set; }
        public bool ShowNumpad { get; set; }
        public Staff Staff { get; set; }
        public Store Store { get; set; }
    }

    public class UnitOfMeasure
    {
        public UnitOfMeasure(string code, decimal qty)
        {
            Code = code;
            Qty = qty;
        }

        public string Code { get; set; }
        public decimal Qty { get; set; }
    }

    public class Barcode
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string ItemId { get; set; }
        public string UnitOfMeasureCode { get; set; }
    }

    /// <summary>
    /// FramworkCode is the contract's own spelling.
    /// </summary>
    public class Variant
    {
        public Variant(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string FramworkCode { get; set; }
        public string VariantDimension1 { get; set; }
        public string VariantDimension2 { get; set; }
        public string VariantDimension3 { get; set; }
        public string VariantDimension4 { get; set; }
        public string VariantDimension5 { get; set; }
        public string VariantDimension6 { get; set; }
    }

    public class Item
    {
        public Item(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public string Description2 { get; set; }
        public string ProductGroupCode { get; set; }
        public string VendorId { get; set; }
        public string VendorItemId { get; set; }
        public bool ScaleItem { get; set; }
        public Barcode Barcode { get; set; }
        public UnitOfMeasure BaseUOM { get; set; }
        public UnitOfMeasure PurchaseUOM { get; set; }
        public UnitOfMeasure SalesUOM { get; set; }
        public List<UnitOfMeasure> ItemUOMs { get; set; }
        public Variant Variant { get; set; }
    }

    public class VendorItem
    {
        public VendorItem(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }

    public class Vendor
    {
        public Vendor(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public VendorItem VendorItem { get; set; }
    }

    /// <summary>
    /// InventorylocationType is the contract's own spelling.
    /// </summary>
    public class InventoryLocation
    {
        public InventoryLocation(Store store, Store location, InventoryLocationType inventorylocationType)
        {
            Store = store;
            Location = location;
            InventorylocationType = inventorylocationType;
        }

        public Store Store { get; set; }
        public Store Location { get; set; }
        public InventoryLocationType InventorylocationType { get; set; }
    }

    /// <summary>
    /// A counting document. DocumentLines exists from construction on.
    /// </summary>
    public class Document
    {
        public Document(string id)
        {
            Id = id;
            DocumentLines = new List<DocumentLine>();
        }

        public string Id { get; set; }
        public string TransactionId { get; set; }
        public string TransactionType { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentMember { get; set; }
        public string DocumentMemberName { get; set; }
        public string DocumentType { get; set; }
        public DateTime? ExpectedDate { get; set; }
        public Terminal Terminal { get; set; }
        public InventoryLocation InventoryLocation { get; set; }
        public decimal TotalQty { get; set; }
        public decimal QtyLeft { get; set; }
        public decimal NumberOfLines { get; set; }
        public decimal QuickScanQty { get; set; }
        public int BlindTotalNumberOfRecounts { get; set; }
        public int BlindRecountCounter { get; set; }
        public DocumentInputType InputType { get; set; }
        public DocumentProcessType ProcessType { get; set; }
        public DocumentQuantityMethod QuantityMethod { get; set; }
        public List<DocumentLine> DocumentLines { get; set; }
    }

    public class DocumentLine
    {
        public DocumentLine(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
        public string TransactionId { get; set; }
        public int DisplayOrder { get; set; }
        public Item Item { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
        public Vendor Vendor { get; set; }
        public InventoryLocation InventoryLocation { get; set; }
        public decimal Qty { get; set; }
        public decimal EnteredQty { get; set; }
        public decimal OutstandingQty { get; set; }
        public decimal OutstandingQtyBase { get; set; }
        public decimal QuantityBase { get; set; }
        public bool Voided { get; set; }
        public bool ScanItemOnRecount { get; set; }
        public DocumentLineInputMethod InputMethod { get; set; }
    }

    /// <summary>
    /// ExpectedDate is carried as text.
    /// </summary>
    public class ActiveDocumentValue
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ExpectedDate { get; set; }
    }

    public class MaskGroup
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }

    public class QuantityMethod
    {
        public MaskQuantityMethod Method { get; set; }
        public decimal QuickScanQty { get; set; }
    }

    public class JournalLine
    {
        public string Id { get; set; }
        public string AreaId { get; set; }
        public Item Item { get; set; }
        public decimal Qty { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
        public bool Voided { get; set; }
    }

    /// <summary>
    /// A counting journal. JournalLines exists from construction on.
    /// </summary>
    public class Journal
    {
        public Journal()
        {
            JournalLines = new List<JournalLine>();
        }

        public string Id { get; set; }
        public JournalType JournalType { get; set; }
        public List<JournalLine> JournalLines { get; set; }
    }

    /// <summary>
    /// A worksheet (counting mask) as it is sent with a transaction.
    /// </summary>
    public class Mask
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string TransactionId { get; set; }
        public string ProductGroupFilter { get; set; }
        public MaskType Type { get; set; }
        public MaskUnit Unit { get; set; }
        public MaskEntryType EntryType { get; set; }
        public MaskSearchForItemBy SearchForItemBy { get; set; }
        public bool UseArea { get; set; }
        public MaskGroup Group { get; set; }
        public Terminal Terminal { get; set; }
        public Journal Journal { get; set; }
        public Vendor Vendor { get; set; }
        public QuantityMethod QuantityMethod { get; set; }
    }

    public class Customer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Del { get; set; }
    }

    /// <summary>
    /// Lookup card of a customer: up to twenty label (LeftLineN) and value (RightLineN) pairs.
    /// </summary>
    public class CustomerLookup
    {
        public string CustomerId { get; set; }
        public string Name { get; set; }
        public string LeftLine1 { get; set; }
        public string LeftLine2 { get; set; }
        public string LeftLine3 { get; set; }
        public string LeftLine4 { get; set; }
        public string LeftLine5 { get; set; }
        public string LeftLine6 { get; set; }
        public string LeftLine7 { get; set; }
        public string LeftLine8 { get; set; }
        public string LeftLine9 { get; set; }
        public string LeftLine10 { get; set; }
        public string LeftLine11 { get; set; }
        public string LeftLine12 { get; set; }
        public string LeftLine13 { get; set; }
        public string LeftLine14 { get; set; }
        public string LeftLine15 { get; set; }
        public string LeftLine16 { get; set; }
        public string LeftLine17 { get; set; }
        public string LeftLine18 { get; set; }
        public string LeftLine19 { get; set; }
        public string LeftLine20 { get; set; }
        public string RightLine1 { get; set; }
        public string RightLine2 { get; set; }
        public string RightLine3 { get; set; }
        public string RightLine4 { get; set; }
        public string RightLine5 { get; set; }
        public string RightLine6 { get; set; }
        public string RightLine7 { get; set; }
        public string RightLine8 { get; set; }
        public string RightLine9 { get; set; }
        public string RightLine10 { get; set; }
        public string RightLine11 { get; set; }
        public string RightLine12 { get; set; }
        public string RightLine13 { get; set; }
        public string RightLine14 { get; set; }
        public string RightLine15 { get; set; }
        public string RightLine16 { get; set; }
        public string RightLine17 { get; set; }
        public string RightLine18 { get; set; }
        public string RightLine19 { get; set; }
        public string RightLine20 { get; set; }
    }

    /// <summary>
    /// Lookup card of an item: up to twenty label (LeftLineN) and value (RightLineN) pairs.
    /// </summary>
    public class ItemLookup
    {
        public string ItemId { get; set; }
        public string Description { get; set; }
        public string VariantCode { get; set; }
        public string VariantDescription1 { get; set; }
        public string VariantDescription2 { get; set; }
        public string LeftLine1 { get; set; }
        public string LeftLine2 { get; set; }
        public string LeftLine3 { get; set; }
        public string LeftLine4 { get; set; }
        public string LeftLine5 { get; set; }
        public string LeftLine6 { get; set; }
        public string LeftLine7 { get; set; }
        public string LeftLine8 { get; set; }
        public string LeftLine9 { get; set; }
        public string LeftLine10 { get; set; }
        public string LeftLine11 { get; set; }
        public string LeftLine12 { get; set; }
        public string LeftLine13 { get; set; }
        public string LeftLine14 { get; set; }
        public string LeftLine15 { get; set; }
        public string LeftLine16 { get; set; }
        public string LeftLine17 { get; set; }
        public string LeftLine18 { get; set; }
        public string LeftLine19 { get; set; }
        public string LeftLine20 { get; set; }
        public string RightLine1 { get; set; }
        public string RightLine2 { get; set; }
        public string RightLine3 { get; set; }
        public string RightLine4 { get; set; }
        public string RightLine5 { get; set; }
        public string RightLine6 { get; set; }
        public string RightLine7 { get; set; }
        public string RightLine8 { get; set; }
        public string RightLine9 { get; set; }
        public string RightLine10 { get; set; }
        public string RightLine11 { get; set; }
        public string RightLine12 { get; set; }
        public string RightLine13 { get; set; }
        public string RightLine14 { get; set; }
        public string RightLine15 { get; set; }
        public string RightLine16 { get; set; }
        public string RightLine17 { get; set; }
        public string RightLine18 { get; set; }
        public string RightLine19 { get; set; }
        public string RightLine20 { get; set; }
    }

    /// <summary>
    /// Lookup card of a vendor: up to twenty label (LeftLineN) and value (RightLineN) pairs.
    /// </summary>
    public class VendorLookup
    {
        public string VendorId { get; set; }
        public string Name { get; set; }
        public string LeftLine1 { get; set; }
        public string LeftLine2 { get; set; }
        public string LeftLine3 { get; set; }
        public string LeftLine4 { get; set; }
        public string LeftLine5 { get; set; }
        public string LeftLine6 { get; set; }
        public string LeftLine7 { get; set; }
        public string LeftLine8 { get; set; }
        public string LeftLine9 { get; set; }
        public string LeftLine10 { get; set; }
        public string LeftLine11 { get; set; }
        public string LeftLine12 { get; set; }
        public string LeftLine13 { get; set; }
        public string LeftLine14 { get; set; }
        public string LeftLine15 { get; set; }
        public string LeftLine16 { get; set; }
        public string LeftLine17 { get; set; }
        public string LeftLine18 { get; set; }
        public string LeftLine19 { get; set; }
        public string LeftLine20 { get; set; }
        public string RightLine1 { get; set; }
        public string RightLine2 { get; set; }
        public string RightLine3 { get; set; }
        public string RightLine4 { get; set; }
        public string RightLine5 { get; set; }
        public string RightLine6 { get; set; }
        public string RightLine7 { get; set; }
        public string RightLine8 { get; set; }
        public string RightLine9 { get; set; }
        public string RightLine10 { get; set; }
        public string RightLine11 { get; set; }
        public string RightLine12 { get; set; }
        public string RightLine13 { get; set; }
        public string RightLine14 { get; set; }
        public string RightLine15 { get; set; }
        public string RightLine16 { get; set; }
        public string RightLine17 { get; set; }
        public string RightLine18 { get; set; }
        public string RightLine19 { get; set; }
        public string RightLine20 { get; set; }
    }

    public class ItemLookupRequest
    {
        public string ItemId { get; set; }
        public string Barcode { get; set; }
        public string VariantId { get; set; }
        public string CardView { get; set; }
        public string LocationCode { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
    }
}
