// Stand-in for the back-office service's inventory request and response contracts (see Data.cs).
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Documents;

namespace LSOmni.Contracts.Data.Inventory.Requests
{
    public class CustomerLookupRequest
    {
        public string CustomerId { get; set; }
        public string CardView { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
    }

    public class VendorLookupRequest
    {
        public string VendorId { get; set; }
        public string CardView { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
    }

    public class DocumentGetListRequest
    {
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public DocumentValueType ValueType { get; set; }
        public string Value { get; set; }
        public DocumentProcessType ProcessType { get; set; }
        public string LocationNo { get; set; }
        public DocumentType DocumentType { get; set; }
    }

    public class ActiveDocumentValuesGetRequest
    {
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public DocumentValueType ValueType { get; set; }
        public string Value { get; set; }
        public DocumentProcessType ProcessType { get; set; }
        public string LocationNo { get; set; }
        public DocumentType DocumentType { get; set; }
    }

    public class ItemDocumentGetListRequest
    {
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public DocumentValueType DocumentValueType { get; set; }
        public string Value { get; set; }
        public DocumentProcessType ProcessType { get; set; }
        public string LocationNo { get; set; }
        public string ItemNo1 { get; set; }
        public string ItemNo2 { get; set; }
        public string Variant1 { get; set; }
        public string Variant2 { get; set; }
    }

    public class DocumentGetRequest
    {
        public string PrCountingHeaderNo { get; set; }
        public string TerminalId { get; set; }
    }

    public class DocumentExtGetListRequest
    {
        public string DocumentId { get; set; }
        public string TerminalId { get; set; }
        public string RequestType { get; set; }
    }

    public class DocumentSendRequest
    {
        public LSOmni.Contracts.Data.Inventory.Document Document { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public string StaffId { get; set; }
    }

    public class TransactionSendRequest
    {
        public LSOmni.Contracts.Data.Inventory.Mask Mask { get; set; }
        public string StoreId { get; set; }
        public string TerminalId { get; set; }
        public string StaffId { get; set; }
    }
}

namespace LSOmni.Contracts.Data.Inventory.Response
{
    public class DocumentGetListResponse
    {
        public List<LSOmni.Contracts.Data.Inventory.Document> Documents { get; set; }
    }

    public class ItemDocumentGetListResponse
    {
        public List<LSOmni.Contracts.Data.Inventory.Document> Documents { get; set; }
    }

    public class DocumentGetResponse
    {
        public LSOmni.Contracts.Data.Inventory.Document Document { get; set; }
    }

    public class DocumentExtGetListResponse
    {
        public LSOmni.Contracts.Data.Inventory.Document Document { get; set; }
    }

    public class DocumentSendResponse
    {
        public bool Success { get; set; }
    }

    public class ActiveDocumentValuesGetListResponse
    {
        public List<LSOmni.Contracts.Data.Inventory.ActiveDocumentValue> ActiveDocumentValues { get; set; }
    }

    public class TransactionSendResponse
    {
    }
}
