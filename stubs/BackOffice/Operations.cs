// Stand-in for the back-office service (see BackOfficeServer.cs): the JSON operations. Each one
// reads its request as the client posts it and computes its reply from BackOfficeData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Inventory;
using LSOmni.Contracts.Data.Inventory.Replication;
using LSOmni.Contracts.Data.Inventory.Requests;
using LSOmni.Contracts.Data.Inventory.Response;
using LSOmni.Contracts.Data.OmniTask;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Newtonsoft.Json.Linq;
using ActiveDocumentValue = LSOmni.Contracts.Data.Inventory.ActiveDocumentValue;
using Barcode = LSOmni.Contracts.Data.Inventory.Barcode;
using Document = LSOmni.Contracts.Data.Inventory.Document;
using DocumentLine = LSOmni.Contracts.Data.Inventory.DocumentLine;
using InventoryLocation = LSOmni.Contracts.Data.Inventory.InventoryLocation;
using Item = LSOmni.Contracts.Data.Inventory.Item;
using OmniTask = LSOmni.Contracts.Data.OmniTask.OmniTask;
using OmniTaskLine = LSOmni.Contracts.Data.OmniTask.OmniTaskLine;
using Price = LSOmni.Contracts.Data.POS.Price;
using ReplBarcode = LSOmni.Contracts.Data.Inventory.Replication.Barcode;
using ReplItem = LSOmni.Contracts.Data.Inventory.Replication.Item;
using ReplPriceResponse = LSOmni.Contracts.Data.POS.ReplPriceResponse;

namespace BackOffice
{
    /// <summary>
    /// Maps each posted operation name to a handler that reads the request JSON and computes its
    /// reply from BackOfficeData, under the server's lock. An unknown operation or a missing named
    /// argument becomes a ServiceFault. Replication operations page rows by change number through
    /// Paged, taking ten rows when no batch size is given. Prices always carry currency EUR and
    /// empty CDG and LSC. DocumentSend and TransactionSend only record what arrives and print it.
    /// DocumentSend also removes the open document with the same id. TaskSave gives a task without
    /// an id the next free TASKnnn. TaskGet returns copies of the stored tasks. RegistrationEx
    /// always returns an empty string, so no licence key is ever handed out.
    /// </summary>
    internal class Operations
    {
        /// <summary>
        /// Rows per page when the caller leaves the page size to the service (batch size 0).
        /// </summary>
        private const int DefaultBatchSize = 10;

        private readonly BackOfficeServer server;
        private readonly Dictionary<string, Func<JObject, object>> table;

        public Operations(BackOfficeServer server)
        {
            this.server = server;
            table = new Dictionary<string, Func<JObject, object>>
            {
                ["Ping"] = r => Ping(),
                ["WebRequest"] = r => new NavXml(Data).Reply((string)r["xmlRequest"]),
                ["ReplInvItems"] = ReplicateItems,
                ["ReplInvBarcodes"] = ReplicateBarcodes,
                ["ReplInvItemUOM"] = ReplicateUnits,
                ["ReplInvItemVariantRegistration"] = ReplicateVariants,
                ["ReplInvExtendedVariantValues"] = ReplicateVariantValues,
                ["ReplInvBarcodeMasks"] = ReplicateBarcodeMasks,
                ["ReplInvBarcodeMaskSegments"] = ReplicateBarcodeMaskSegments,
                ["ReplInvCode128Setup"] = ReplicateCode128Setup,
                ["ReplicatePrice"] = ReplicatePrices,
                ["ItemLookupGet"] = r => ItemLookupGet(Argument<ItemLookupRequest>(r, "itemLookupRequest")),
                ["CustomerLookupGet"] = r => CustomerLookupGet(Argument<CustomerLookupRequest>(r, "customerLookupRequest")),
                ["VendorLookupGet"] = r => VendorLookupGet(Argument<VendorLookupRequest>(r, "vendorLookupRequest")),
                ["DocumentGetList"] = r => DocumentGetList(Argument<DocumentGetListRequest>(r, "documentGetListRequest")),
                ["DocumentGet"] = r => DocumentGet(Argument<DocumentGetRequest>(r, "documentGetRequest")),
                ["DocumentExtGetList"] = r => DocumentExtGetList(Argument<DocumentExtGetListRequest>(r, "documentExtGetListRequest")),
                ["ActiveDocumentValuesGetList"] = r => ActiveDocumentValuesGetList(Argument<ActiveDocumentValuesGetRequest>(r, "activeDocumentValuesGetRequest")),
                ["ItemDocumentGetList"] = r => ItemDocumentGetList(Argument<ItemDocumentGetListRequest>(r, "itemDocumentGetListRequest")),
                ["DocumentSend"] = r => DocumentSend(Argument<DocumentSendRequest>(r, "documentSendRequest")),
                ["TransactionSend"] = r => TransactionSend(Argument<TransactionSendRequest>(r, "transactionSendRequest")),
                ["POSTerminalGetById"] = r => POSTerminalGetById((string)r["terminalId"]),
                ["TaskGet"] = TaskGet,
                ["TaskSave"] = r => TaskSave(Argument<OmniTask>(r, "Task")),
                ["RegistrationEx"] = RegistrationEx
            };
        }

        private BackOfficeData Data
        {
            get { return server.Data; }
        }

        public object Call(string operation, JObject request)
        {
            Func<JObject, object> answer;
            if (!table.TryGetValue(operation, out answer))
            {
                throw new ServiceFault(StatusCode.Error, "Operation " + operation + " is not served");
            }
            return answer(request);
        }

        private static T Argument<T>(JObject request, string name)
        {
            JToken value = request[name];
            if (value == null || value.Type == JTokenType.Null)
            {
                throw new ServiceFault(StatusCode.Error, name + " is missing");
            }
            return value.ToObject<T>();
        }

        private string Ping()
        {
            return string.Format("PONG back office stand-in: {0} stores, {1} items, {2} open documents",
                Data.Stores.Count, Data.Items.Count, Data.Documents.Count);
        }

        #region Replication

        /// <summary>
        /// One page of rows in change-number order after lastKey. RecordsRemaining counts the rows
        /// still to come after the page; MaxKey is the highest change number there is.
        /// </summary>
        private class Page<T>
        {
            public List<T> Rows;
            public string LastKey;
            public string MaxKey;
            public int RecordsRemaining;
        }

        private static Page<T> Paged<T>(JObject request, IEnumerable<Tuple<long, T>> rows)
        {
            long after;
            long.TryParse((string)request["lastKey"], out after);
            int batchSize = (int?)request["batchSize"] ?? 0;
            if (batchSize <= 0)
            {
                batchSize = DefaultBatchSize;
            }

            List<Tuple<long, T>> all = rows.OrderBy(r => r.Item1).ToList();
            List<Tuple<long, T>> pending = all.Where(r => r.Item1 > after).ToList();
            List<Tuple<long, T>> page = pending.Take(batchSize).ToList();
            long maxKey = Math.Max(after, all.Count > 0 ? all[all.Count - 1].Item1 : 0);
            return new Page<T>
            {
                Rows = page.Select(r => r.Item2).ToList(),
                LastKey = page.Count > 0 ? page[page.Count - 1].Item1.ToString(CultureInfo.InvariantCulture) : (string)request["lastKey"] ?? string.Empty,
                MaxKey = maxKey > 0 ? maxKey.ToString(CultureInfo.InvariantCulture) : string.Empty,
                RecordsRemaining = pending.Count - page.Count
            };
        }

        private static Tuple<long, T> Keyed<T>(Row row, T value)
        {
            return Tuple.Create(row.Key, value);
        }

        private object ReplicateItems(JObject request)
        {
            var page = Paged(request, Data.Items.Select(i => Keyed(i, new ReplItem
            {
                Id = i.Id,
                Des = i.Description,
                PGC = i.Group,
                BUOM = i.BaseUom,
                PUOM = i.PurchaseUom,
                SUOM = i.SalesUom,
                VId = i.Vendor,
                VIt = i.VendorItem,
                SI = i.Scale
            })));
            return new ReplItemResponse { Items = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateBarcodes(JObject request)
        {
            var page = Paged(request, Data.Items.SelectMany(i => i.Barcodes.Select(b => Keyed(b, new ReplBarcode
            {
                Id = b.Id,
                It = i.Id,
                Var = b.Variant ?? string.Empty,
                Uom = b.Uom ?? i.BaseUom,
                Des = b.Description ?? i.Description
            }))));
            return new ReplBarcodeResponse { Barcodes = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateUnits(JObject request)
        {
            var page = Paged(request, Data.Items.SelectMany(i => i.Units.Select(u => Keyed(u, new ItemUOM { It = i.Id, Cd = u.Code, Qty = u.Qty }))));
            return new ReplItemUOMResponse { ItemUOMs = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateVariants(JObject request)
        {
            var page = Paged(request, Data.Items.SelectMany(i => i.Variants.Select(v => Keyed(v, new ItemVariantRegistration
            {
                ItId = i.Id,
                Co = i.Framework,
                VId = v.Id,
                VD1 = v.Dims.ElementAtOrDefault(0) ?? string.Empty,
                VD2 = v.Dims.ElementAtOrDefault(1) ?? string.Empty,
                VD3 = v.Dims.ElementAtOrDefault(2) ?? string.Empty,
                VD4 = v.Dims.ElementAtOrDefault(3) ?? string.Empty,
                VD5 = v.Dims.ElementAtOrDefault(4) ?? string.Empty,
                VD6 = v.Dims.ElementAtOrDefault(5) ?? string.Empty
            }))));
            return new ReplItemVariantRegistrationResponse { ItemVariantRegistrations = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateVariantValues(JObject request)
        {
            var page = Paged(request, Data.Items.SelectMany(i => i.Values.Select((v, n) => Keyed(v, new ExtendedVariantValue
            {
                It = i.Id,
                Fr = i.Framework,
                Dim = v.Dim,
                Co = v.Code,
                Val = v.Value,
                LO = i.Values.Where(o => o.Dim == v.Dim).ToList().IndexOf(v) + 1
            }))));
            return new ReplExtendedVariantValuesResponse { ExtendedVariantValue = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateBarcodeMasks(JObject request)
        {
            var page = Paged(request, Data.BarcodeMasks.Select(m => Keyed(m, new BarcodeMask
            {
                Id = m.Id,
                Mask = m.Mask,
                Description = m.Description,
                MaskType = m.MaskType,
                Prefix = m.Prefix,
                Symbology = m.Symbology,
                NumberSeries = m.NumberSeries
            })));
            return new ReplBarcodeMaskResponse { BarcodeMasks = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateBarcodeMaskSegments(JObject request)
        {
            var page = Paged(request, Data.BarcodeMasks.SelectMany(m => m.Segments.Select((s, n) => Keyed(s, new BarcodeMaskSegment
            {
                Id = s.Id,
                MaskId = m.Id,
                Number = n + 1,
                Length = s.Length,
                SegmentType = s.Type,
                Decimals = s.Decimals,
                Char = s.Char
            }))));
            return new ReplBarcodeMaskSegmentResponse { BarcodeMaskSegments = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        private object ReplicateCode128Setup(JObject request)
        {
            var page = Paged(request, Data.Code128Setups.Select(c => Keyed(c, new Code128Setup
            {
                Id = c.Id,
                Description = c.Description,
                DataDescription = c.DataDescription,
                DataType = c.DataType,
                Length = c.Length,
                DecimalPoint = c.DecimalPoint
            })));
            return new ReplCode128SetupResponse { CodeSetups = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        /// <summary>
        /// The prices of the requested store.
        /// </summary>
        private object ReplicatePrices(JObject request)
        {
            string storeId = (string)request["storeId"];
            if (Data.Store(storeId) == null)
            {
                throw new ServiceFault(StatusCode.Error, "Store " + storeId + " does not exist");
            }
            var page = Paged(request, Data.Items.SelectMany(i => i.Prices.Where(p => p.Store == storeId).Select(p => Keyed(p, new Price
            {
                SI = p.Store,
                It = i.Id,
                Vid = p.Variant ?? string.Empty,
                UOMId = p.Uom ?? string.Empty,
                CDG = string.Empty,
                LSC = string.Empty,
                CC = "EUR",
                UP = p.Price
            }))));
            return new ReplPriceResponse { Prices = page.Rows, LastKey = page.LastKey, MaxKey = page.MaxKey, RecordsRemaining = page.RecordsRemaining };
        }

        #endregion

        #region Lookups

        /// <summary>
        /// Puts label and value into the card's LeftLineN and RightLineN.
        /// </summary>
        private static void Line(object card, int n, string label, string value)
        {
            card.GetType().GetProperty("LeftLine" + n).SetValue(card, label);
            card.GetType().GetProperty("RightLine" + n).SetValue(card, value);
        }

        private static string Amount(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Quantity(decimal value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The item by id, or by barcode (which also gives the variant); with its price and stock
        /// in the requested store.
        /// </summary>
        private ItemLookup ItemLookupGet(ItemLookupRequest request)
        {
            ItemRow item = Data.Item(request.ItemId);
            string variantId = request.VariantId;
            BarcodeRow barcode = null;
            if (item == null && !string.IsNullOrEmpty(request.Barcode))
            {
                item = Data.Items.FirstOrDefault(i => i.Barcodes.Any(b => b.Id == request.Barcode));
                if (item != null)
                {
                    barcode = item.Barcodes.First(b => b.Id == request.Barcode);
                    if (string.IsNullOrEmpty(variantId))
                    {
                        variantId = barcode.Variant;
                    }
                }
            }
            if (item == null)
            {
                throw new ServiceFault(StatusCode.ItemNotFound, "Item " + (request.ItemId ?? request.Barcode) + " not found");
            }
            VariantRow variant = item.Variants.FirstOrDefault(v => v.Id == variantId);
            if (!string.IsNullOrEmpty(variantId) && variant == null)
            {
                throw new ServiceFault(StatusCode.ItemNotFound, "Item " + item.Id + " has no variant " + variantId);
            }

            var card = new ItemLookup
            {
                ItemId = item.Id,
                Description = item.Description,
                VariantCode = variant?.Id ?? string.Empty,
                VariantDescription1 = variant?.Dims.ElementAtOrDefault(0) ?? string.Empty,
                VariantDescription2 = variant?.Dims.ElementAtOrDefault(1) ?? string.Empty
            };
            string storeId = request.StoreId;
            decimal stock;
            item.Stock.TryGetValue(storeId ?? string.Empty, out stock);
            int n = 0;
            Line(card, ++n, "Price", Amount(StorePrice(item, storeId, variant?.Id, item.BaseUom)));
            Line(card, ++n, "Inventory", Quantity(stock) + " " + item.BaseUom);
            foreach (var other in item.Stock.Where(s => s.Key != storeId))
            {
                Line(card, ++n, "Inventory " + other.Key, Quantity(other.Value) + " " + item.BaseUom);
            }
            Line(card, ++n, "Base unit", item.BaseUom);
            Line(card, ++n, "Product group", item.Group);
            Line(card, ++n, "Vendor", Data.Vendor(item.Vendor)?.Name ?? item.Vendor);
            Line(card, ++n, "Vendor item", item.VendorItem);
            Line(card, ++n, "Barcode", (barcode ?? item.Barcodes.FirstOrDefault(b => b.Variant == variant?.Id) ?? item.Barcodes.FirstOrDefault())?.Id ?? string.Empty);
            return card;
        }

        /// <summary>
        /// The most specific price: variant and unit, then variant, then unit, then the item.
        /// </summary>
        private static decimal StorePrice(ItemRow item, string storeId, string variantId, string uom)
        {
            var prices = item.Prices.Where(p => p.Store == storeId).ToList();
            PriceRow price = prices.FirstOrDefault(p => p.Variant == variantId && variantId != null && p.Uom == uom)
                ?? prices.FirstOrDefault(p => p.Variant == variantId && variantId != null && string.IsNullOrEmpty(p.Uom))
                ?? prices.FirstOrDefault(p => string.IsNullOrEmpty(p.Variant) && p.Uom == uom)
                ?? prices.FirstOrDefault(p => string.IsNullOrEmpty(p.Variant) && string.IsNullOrEmpty(p.Uom));
            return price != null ? price.Price : 0m;
        }

        private int OpenDocumentsOf(DocumentValueType valueType, string member)
        {
            return Data.Documents.Count(d => d.ValueType == valueType && d.Member == member);
        }

        private CustomerLookup CustomerLookupGet(CustomerLookupRequest request)
        {
            PartnerRow customer = Data.Customer(request.CustomerId);
            if (customer == null)
            {
                throw new ServiceFault(StatusCode.ItemNotFound, "Customer " + request.CustomerId + " not found");
            }
            var card = new CustomerLookup { CustomerId = customer.Id, Name = customer.Name };
            Line(card, 1, "Address", customer.Address);
            Line(card, 2, "City", customer.City);
            Line(card, 3, "Phone", customer.Phone);
            Line(card, 4, "Open documents", OpenDocumentsOf(DocumentValueType.Customer, customer.Id).ToString(CultureInfo.InvariantCulture));
            return card;
        }

        private VendorLookup VendorLookupGet(VendorLookupRequest request)
        {
            PartnerRow vendor = Data.Vendor(request.VendorId);
            if (vendor == null)
            {
                throw new ServiceFault(StatusCode.ItemNotFound, "Vendor " + request.VendorId + " not found");
            }
            var card = new VendorLookup { VendorId = vendor.Id, Name = vendor.Name };
            Line(card, 1, "Address", vendor.Address);
            Line(card, 2, "City", vendor.City);
            Line(card, 3, "Phone", vendor.Phone);
            Line(card, 4, "Open documents", OpenDocumentsOf(DocumentValueType.Vendor, vendor.Id).ToString(CultureInfo.InvariantCulture));
            Line(card, 5, "Items", Data.Items.Count(i => i.Vendor == vendor.Id).ToString(CultureInfo.InvariantCulture));
            return card;
        }

        #endregion

        #region Documents

        /// <summary>
        /// The open documents of a store for a process, narrowed by value type, value (the vendor,
        /// customer or location), the document's location and its kind where these are given.
        /// </summary>
        private IEnumerable<DocumentRow> OpenDocuments(string storeId, DocumentProcessType process, DocumentValueType valueType, string value, string locationNo, DocumentType kind)
        {
            return Data.Documents.Where(d =>
                (string.IsNullOrEmpty(storeId) || d.Store == storeId)
                && d.Process == process
                && (valueType == DocumentValueType.Empty || d.ValueType == valueType)
                && (string.IsNullOrEmpty(value) || d.Member == value)
                && (string.IsNullOrEmpty(locationNo) || d.Location == locationNo)
                && (kind == DocumentType.Empty || d.Kind == kind));
        }

        private DocumentGetListResponse DocumentGetList(DocumentGetListRequest request)
        {
            return new DocumentGetListResponse
            {
                Documents = OpenDocuments(request.StoreId, request.ProcessType, request.ValueType, request.Value, request.LocationNo, request.DocumentType)
                    .Select(d => ToContract(d, request.TerminalId)).ToList()
            };
        }

        private DocumentGetResponse DocumentGet(DocumentGetRequest request)
        {
            DocumentRow document = Data.Documents.FirstOrDefault(d => d.Id == request.PrCountingHeaderNo);
            if (document == null)
            {
                throw new ServiceFault(StatusCode.Error, "No open document " + request.PrCountingHeaderNo);
            }
            return new DocumentGetResponse { Document = ToContract(document, request.TerminalId) };
        }

        /// <summary>
        /// "By PrimaryDocNo" finds the document by its number (the order number), "By PRDocNo" by
        /// its id (the counting header number).
        /// </summary>
        private DocumentExtGetListResponse DocumentExtGetList(DocumentExtGetListRequest request)
        {
            Func<DocumentRow, bool> match;
            switch (request.RequestType)
            {
                case "By PrimaryDocNo":
                    match = d => string.Equals(d.Number, request.DocumentId, StringComparison.OrdinalIgnoreCase);
                    break;
                case "By PRDocNo":
                    match = d => string.Equals(d.Id, request.DocumentId, StringComparison.OrdinalIgnoreCase);
                    break;
                default:
                    throw new ServiceFault(StatusCode.Error, "Unknown request type " + request.RequestType);
            }
            DocumentRow document = Data.Documents.FirstOrDefault(match);
            if (document == null)
            {
                throw new ServiceFault(StatusCode.Error, "No open document " + request.DocumentId + " (" + request.RequestType + ")");
            }
            return new DocumentExtGetListResponse { Document = ToContract(document, request.TerminalId) };
        }

        /// <summary>
        /// The vendors, customers or locations that have open documents, with their earliest
        /// expected date.
        /// </summary>
        private ActiveDocumentValuesGetListResponse ActiveDocumentValuesGetList(ActiveDocumentValuesGetRequest request)
        {
            return new ActiveDocumentValuesGetListResponse
            {
                ActiveDocumentValues = OpenDocuments(request.StoreId, request.ProcessType, request.ValueType, request.Value, request.LocationNo, request.DocumentType)
                    .GroupBy(d => d.Member)
                    .Select(g => new ActiveDocumentValue
                    {
                        Id = g.Key,
                        Name = Data.MemberName(g.First()),
                        ExpectedDate = g.Min(d => d.Expected)?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? string.Empty
                    }).ToList()
            };
        }

        /// <summary>
        /// The open order documents that hold the first item (and variant), and the second one too
        /// when it is given.
        /// </summary>
        private ItemDocumentGetListResponse ItemDocumentGetList(ItemDocumentGetListRequest request)
        {
            Func<DocumentRow, string, string, bool> holds = (d, item, variant) =>
                string.IsNullOrEmpty(item) || d.Lines.Any(l => l.Item == item && (string.IsNullOrEmpty(variant) || l.Variant == variant));
            return new ItemDocumentGetListResponse
            {
                Documents = OpenDocuments(request.StoreId, request.ProcessType, request.DocumentValueType, request.Value, request.LocationNo, DocumentType.Document)
                    .Where(d => !string.IsNullOrEmpty(request.ItemNo1) && holds(d, request.ItemNo1, request.Variant1) && holds(d, request.ItemNo2, request.Variant2))
                    .Select(d => ToContract(d, request.TerminalId)).ToList()
            };
        }

        /// <summary>
        /// Keeps the document as it was sent; the open document of that id is closed.
        /// </summary>
        private DocumentSendResponse DocumentSend(DocumentSendRequest request)
        {
            if (request.Document == null)
            {
                return new DocumentSendResponse { Success = false };
            }
            Data.SentDocuments.Add(request);
            int closed = Data.Documents.RemoveAll(d => d.Id == request.Document.Id);
            var lines = request.Document.DocumentLines ?? new List<DocumentLine>();
            server.Print(string.Format(CultureInfo.InvariantCulture,
                "DocumentSend {0} ({1}) store {2} terminal {3} staff {4}: {5} lines, {6} entered{7}",
                request.Document.Id, request.Document.DocumentNumber, request.StoreId, request.TerminalId, request.StaffId,
                lines.Count, lines.Sum(l => l.EnteredQty), closed > 0 ? "; document closed" : "; new document"));
            foreach (DocumentLine line in lines)
            {
                server.Print(string.Format(CultureInfo.InvariantCulture, "  {0} {1} {2} {3}: {4} of {5}",
                    line.Id, line.Item?.Id, line.Item?.Variant?.Id, line.UnitOfMeasure?.Code, line.EnteredQty, line.Qty));
            }
            return new DocumentSendResponse { Success = true };
        }

        /// <summary>
        /// Keeps the worksheet transaction as it was sent.
        /// </summary>
        private TransactionSendResponse TransactionSend(TransactionSendRequest request)
        {
            if (request.Mask == null)
            {
                throw new ServiceFault(StatusCode.Error, "The transaction has no worksheet");
            }
            Data.Transactions.Add(request);
            var lines = request.Mask.Journal?.JournalLines ?? new List<JournalLine>();
            server.Print(string.Format(CultureInfo.InvariantCulture,
                "TransactionSend {0} worksheet {1} ({2}) store {3} terminal {4} staff {5}: {6} lines",
                request.Mask.TransactionId, request.Mask.Id, request.Mask.Type, request.StoreId, request.TerminalId, request.StaffId, lines.Count));
            foreach (JournalLine line in lines)
            {
                server.Print(string.Format(CultureInfo.InvariantCulture, "  {0} area {1} {2} {3} {4}{5}",
                    line.Id, line.AreaId, line.Item?.Id, line.Qty, line.UnitOfMeasure?.Code, line.Voided ? " (voided)" : string.Empty));
            }
            return new TransactionSendResponse();
        }

        private Store StoreContract(string storeId)
        {
            return new Store(storeId) { Name = Data.Store(storeId)?.Name ?? string.Empty };
        }

        /// <summary>
        /// The asking terminal; an unknown one is named as asked, in the document's store.
        /// </summary>
        private Terminal TerminalContract(string terminalId, string storeId)
        {
            TerminalRow row = Data.Terminal(terminalId);
            return new Terminal(terminalId ?? string.Empty)
            {
                Description = row?.Description ?? string.Empty,
                InventoryMainMenuId = row?.Menu ?? string.Empty,
                LicenseKey = string.Empty,
                ShowNumpad = row?.ShowNumpad ?? false,
                Store = StoreContract(row?.Store ?? storeId)
            };
        }

        private Item ItemContract(ItemRow item, string variantId, string uom)
        {
            VariantRow variant = item.Variants.FirstOrDefault(v => v.Id == variantId);
            BarcodeRow barcode = item.Barcodes.FirstOrDefault(b => (b.Variant ?? string.Empty) == (variantId ?? string.Empty) && (b.Uom ?? item.BaseUom) == uom)
                ?? item.Barcodes.FirstOrDefault(b => (b.Variant ?? string.Empty) == (variantId ?? string.Empty))
                ?? item.Barcodes.FirstOrDefault();
            Func<string, UnitOfMeasure> unit = code => new UnitOfMeasure(code, item.QtyPerUnit(code));
            return new Item(item.Id)
            {
                Description = item.Description,
                Description2 = string.Empty,
                ProductGroupCode = item.Group,
                VendorId = item.Vendor,
                VendorItemId = item.VendorItem,
                ScaleItem = item.Scale,
                Barcode = barcode == null ? null : new Barcode { Id = barcode.Id, Description = barcode.Description ?? item.Description, ItemId = item.Id, UnitOfMeasureCode = barcode.Uom ?? item.BaseUom },
                BaseUOM = unit(item.BaseUom),
                PurchaseUOM = unit(item.PurchaseUom ?? item.BaseUom),
                SalesUOM = unit(item.SalesUom ?? item.BaseUom),
                ItemUOMs = item.Units.Select(u => new UnitOfMeasure(u.Code, u.Qty)).ToList(),
                Variant = variant == null ? null : new Variant(variant.Id)
                {
                    FramworkCode = item.Framework,
                    VariantDimension1 = variant.Dims.ElementAtOrDefault(0) ?? string.Empty,
                    VariantDimension2 = variant.Dims.ElementAtOrDefault(1) ?? string.Empty,
                    VariantDimension3 = variant.Dims.ElementAtOrDefault(2) ?? string.Empty,
                    VariantDimension4 = variant.Dims.ElementAtOrDefault(3) ?? string.Empty,
                    VariantDimension5 = variant.Dims.ElementAtOrDefault(4) ?? string.Empty,
                    VariantDimension6 = variant.Dims.ElementAtOrDefault(5) ?? string.Empty
                }
            };
        }

        private Document ToContract(DocumentRow row, string terminalId)
        {
            Func<InventoryLocation> location = () => new InventoryLocation(StoreContract(row.Store),
                new Store(row.Location) { Name = Data.Location(row.Store, row.Location)?.Name ?? string.Empty },
                (InventoryLocationType)(int)row.Process);
            var document = new Document(row.Id)
            {
                DocumentNumber = row.Number,
                DocumentMember = row.Member,
                DocumentMemberName = Data.MemberName(row),
                DocumentType = row.DocType,
                ExpectedDate = row.Expected,
                TransactionId = string.Empty,
                TransactionType = string.Empty,
                InputType = DocumentInputType.Undetermined,
                ProcessType = row.Process,
                QuantityMethod = row.QuantityMethod,
                QuickScanQty = row.QuickQty,
                BlindTotalNumberOfRecounts = row.Recounts,
                Terminal = TerminalContract(terminalId, row.Store),
                InventoryLocation = location()
            };
            int n = 0;
            foreach (DocumentLineRow line in row.Lines)
            {
                ItemRow item = Data.Item(line.Item);
                if (item == null)
                {
                    throw new ServiceFault(StatusCode.Error, "Document " + row.Id + " names an unknown item " + line.Item);
                }
                string uom = line.Uom ?? item.BaseUom;
                decimal baseQty = line.Qty * item.QtyPerUnit(uom);
                PartnerRow vendor = Data.Vendor(item.Vendor);
                n++;
                document.DocumentLines.Add(new DocumentLine((n * 10000).ToString(CultureInfo.InvariantCulture))
                {
                    DisplayOrder = n,
                    TransactionId = string.Empty,
                    Item = ItemContract(item, line.Variant, uom),
                    UnitOfMeasure = new UnitOfMeasure(uom, item.QtyPerUnit(uom)),
                    Vendor = new Vendor(item.Vendor ?? string.Empty) { Name = vendor?.Name ?? string.Empty, VendorItem = new VendorItem(item.VendorItem ?? string.Empty) },
                    InventoryLocation = location(),
                    Qty = line.Qty,
                    OutstandingQty = line.Qty,
                    QuantityBase = baseQty,
                    OutstandingQtyBase = baseQty,
                    InputMethod = DocumentLineInputMethod.Scan
                });
            }
            document.NumberOfLines = document.DocumentLines.Count;
            document.TotalQty = document.DocumentLines.Sum(l => l.Qty);
            document.QtyLeft = document.DocumentLines.Sum(l => l.OutstandingQty);
            return document;
        }

        #endregion

        #region Terminal, tasks, registration

        private POSTerminal POSTerminalGetById(string terminalId)
        {
            TerminalRow terminal = Data.Terminal(terminalId);
            if (terminal == null)
            {
                throw new ServiceFault(StatusCode.Error, "Terminal " + terminalId + " does not exist");
            }
            return new POSTerminal { ItemFilterMethod = (ItemFilterMethod)terminal.ItemFilterMethod };
        }

        /// <summary>
        /// Null, empty and default values in the filter set no condition; a status matches any
        /// task that has one of its flags.
        /// </summary>
        private static bool Matches(OmniTask task, OmniTask filter)
        {
            if (filter == null)
            {
                return true;
            }
            Func<string, string, bool> same = (wanted, value) => string.IsNullOrEmpty(wanted) || wanted == value;
            return same(filter.Id, task.Id) && same(filter.Type, task.Type) && same(filter.StoreId, task.StoreId)
                && same(filter.TransactionId, task.TransactionId)
                && same(filter.RequestUser, task.RequestUser) && same(filter.RequestUserName, task.RequestUserName)
                && same(filter.RequestLocation, task.RequestLocation)
                && same(filter.AssignUser, task.AssignUser) && same(filter.AssignUserName, task.AssignUserName)
                && same(filter.AssignLocation, task.AssignLocation)
                && same(filter.ModifyUser, task.ModifyUser) && same(filter.ModifyLocation, task.ModifyLocation)
                && (filter.Status == OmniTaskStatus.None || (task.Status & filter.Status) != 0)
                && (filter.CreateTime == default(DateTime) || filter.CreateTime == task.CreateTime)
                && (filter.ModifyTime == default(DateTime) || filter.ModifyTime == task.ModifyTime);
        }

        /// <summary>
        /// The matching tasks, at most MaxTasks of them (0 = all), with their lines when asked.
        /// </summary>
        private List<OmniTask> TaskGet(JObject request)
        {
            JToken filterToken = request["Filter"];
            OmniTask filter = filterToken == null || filterToken.Type == JTokenType.Null ? null : filterToken.ToObject<OmniTask>();
            bool includeLines = (bool?)request["IncludeLines"] ?? false;
            int maxTasks = (int?)request["MaxTasks"] ?? 0;
            IEnumerable<OmniTask> found = Data.Tasks.Where(t => Matches(t, filter));
            if (maxTasks > 0)
            {
                found = found.Take(maxTasks);
            }
            return found.Select(t =>
            {
                OmniTask copy = JObject.FromObject(t).ToObject<OmniTask>();
                copy.Lines = includeLines ? copy.Lines ?? new List<OmniTaskLine>() : new List<OmniTaskLine>();
                return copy;
            }).ToList();
        }

        /// <summary>
        /// Stores the task (a task without id is new and gets one) and returns it as stored.
        /// </summary>
        private OmniTask TaskSave(OmniTask task)
        {
            DateTime now = DateTime.Now;
            if (string.IsNullOrEmpty(task.Id))
            {
                int number = Data.Tasks.Count + 1;
                while (Data.Tasks.Any(t => t.Id == "TASK" + number.ToString("000", CultureInfo.InvariantCulture)))
                {
                    number++;
                }
                task.Id = "TASK" + number.ToString("000", CultureInfo.InvariantCulture);
                task.CreateTime = now;
            }
            task.ModifyTime = now;
            task.Lines = task.Lines ?? new List<OmniTaskLine>();
            int n = 0;
            foreach (OmniTaskLine line in task.Lines)
            {
                n++;
                line.TaskId = task.Id;
                if (string.IsNullOrEmpty(line.Id))
                {
                    line.Id = task.Id + "-" + n.ToString(CultureInfo.InvariantCulture);
                }
                if (line.LineNumber == 0)
                {
                    line.LineNumber = n * 10000;
                }
            }
            Data.Tasks.RemoveAll(t => t.Id == task.Id);
            Data.Tasks.Add(task);
            server.Print(string.Format(CultureInfo.InvariantCulture, "TaskSave {0} ({1}, {2}) store {3}: {4} lines",
                task.Id, task.Type, task.Status, task.StoreId, task.Lines.Count));
            return task;
        }

        /// <summary>
        /// The licence server: it refuses every device. The empty reply is the one the app reads as
        /// "no licence key" (it removes any stored key and leaves the app to its own trial).
        /// </summary>
        private string RegistrationEx(JObject request)
        {
            server.Print(string.Format("RegistrationEx terminal {0} app {1} device {2}: refused, no licence key",
                (string)request["terminalId"], (string)request["appid"], (string)request["deviceId"]));
            return string.Empty;
        }

        #endregion
    }
}
