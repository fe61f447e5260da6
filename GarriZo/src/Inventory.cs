/*
 * Exposes inventory service operations as one method per call. Each call returns its result typed
 * for that operation. General calls such as Version, Ping and ImageGetById create a new Shared
 * from the inherited ConfigSettings and return its answer. Every other method packs its arguments
 * into an anonymous object and hands it to the inherited PostData<T> under a fixed contract name.
 * The class keeps no fields of its own, so calls need no particular order. A caller can move from
 * lookups and documents to paged replication batches on the same instance.
 */
using System.Collections.Generic;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Inventory;
using LSOmni.Contracts.Data.Inventory.Replication;
using LSOmni.Contracts.Data.Inventory.Requests;
using LSOmni.Contracts.Data.Inventory.Response;
using DocumentGetListRequest = LSOmni.Contracts.Data.Inventory.Requests.DocumentGetListRequest;

namespace GarriZo
{
    /// <summary>
    /// Derives from Base for ConfigSettings and PostData. The contract name in each method is
    /// chosen separately from the method name: the replication methods send names starting with
    /// ReplInv.
    /// </summary>
    public class Inventory : Base
    {
        /// <summary>
        /// The constructor does no work, so configuration comes entirely from what Base provides.
        /// </summary>
        public Inventory()
        {
        }

        public string AppSettingsGetByKey(AppSettingsKey key, string languageCode)
        {
            // A new Shared is built on each call and not cached, so it always gets the
            // ConfigSettings value current at the moment of the call.
            return new Shared(ConfigSettings).AppSettingsGetByKey(key, languageCode);
        }
 
        public string Version()
        {
            return new Shared(ConfigSettings).Version();
        }

        public LSOmni.Contracts.Data.Environment Environment()
        {
            return new Shared(ConfigSettings).Environment();
        }

        public string Ping(int timeout)
        {
            return new Shared(ConfigSettings).Ping(timeout);
        }

        public List<Advertisement> AdvertisementsGetById(string id, string contactId)
        {
            return new Shared(ConfigSettings).AdvertisementsGetById(id, contactId);
        }

        public ImageView ImageGetById(string id, ImageSize imageSize)
        {
            return new Shared(ConfigSettings).ImageGetById(id, imageSize);
        }

        /// <summary>
        /// Lets you fire off any web request as XML
        /// </summary>
        public string WebRequest(string xmlRequest)
        {
            // The "\r\n" pairs are removed before lone "\n", so "<a>\r\n<b/>" becomes "<a><b/>";
            // reversing the two steps would leave a stray "\r". A null xmlRequest throws at this
            // first Replace.
            xmlRequest = xmlRequest.Replace("\r\n", "");
            xmlRequest = xmlRequest.Replace("\n", "");
            // Every double quote becomes a single quote, so an attribute written x="1" is sent as
            // x='1'. This changes any double quote inside text content as well.
            xmlRequest = xmlRequest.Replace("\"", "'");

            const string contractName = "WebRequest";
            // The anonymous member takes its name from the variable, so renaming the parameter
            // also changes the name PostData receives.
            var parameters = new { xmlRequest };
            return PostData<string>(parameters, contractName);
        }

        public ItemLookup ItemLookupGet(ItemLookupRequest itemLookupRequest)
        {
            const string contractName = "ItemLookupGet";
            // As in every method that posts, the request object goes in whole as one named member.
            // Its name matches the method argument, so the argument name is part of what gets
            // sent.
            var parameters = new { itemLookupRequest };
            return PostData<ItemLookup>(parameters, contractName);
        }

        public CustomerLookup CustomerLookupGet(CustomerLookupRequest customerLookupRequest)
        {
            const string contractName = "CustomerLookupGet";
            var parameters = new { customerLookupRequest };
            return PostData<CustomerLookup>(parameters, contractName);
        }

        public VendorLookup VendorLookupGet(VendorLookupRequest vendorLookupRequest)
        {
            const string contractName = "VendorLookupGet";
            var parameters = new { vendorLookupRequest };
            return PostData<VendorLookup>(parameters, contractName);
        }

        /// <summary>
        /// The parameter type here is the aliased Inventory.Requests DocumentGetListRequest
        /// declared in the using block.
        /// </summary>
        public DocumentGetListResponse DocumentGetList(DocumentGetListRequest documentGetListRequest)
        {
            const string contractName = "DocumentGetList";
            var parameters = new { documentGetListRequest };
            return PostData<DocumentGetListResponse>(parameters, contractName);
        }

        public DocumentGetResponse DocumentGet(DocumentGetRequest documentGetRequest)
        {
            const string contractName = "DocumentGet";
            var parameters = new { documentGetRequest };
            return PostData<DocumentGetResponse>(parameters, contractName);
        }

        /// <summary>
        /// DocumentSend and TransactionSend follow the same shape as the read calls: the request
        /// goes to PostData, and whatever response type it yields is returned unchanged.
        /// </summary>
        public DocumentSendResponse DocumentSend(DocumentSendRequest documentSendRequest)
        {
            const string contractName = "DocumentSend";
            var parameters = new { documentSendRequest };
            return PostData<DocumentSendResponse>(parameters, contractName);
        }

        public ActiveDocumentValuesGetListResponse ActiveDocumentValuesGetList(ActiveDocumentValuesGetRequest activeDocumentValuesGetRequest)
        {
            const string contractName = "ActiveDocumentValuesGetList";
            var parameters = new { activeDocumentValuesGetRequest };
            return PostData<ActiveDocumentValuesGetListResponse>(parameters, contractName);
        }

        public ItemDocumentGetListResponse ItemDocumentGetList(ItemDocumentGetListRequest itemDocumentGetListRequest)
        {
            const string contractName = "ItemDocumentGetList";
            var parameters = new { itemDocumentGetListRequest };
            return PostData<ItemDocumentGetListResponse>(parameters, contractName);
        }

        public DocumentExtGetListResponse DocumentExtGetList(DocumentExtGetListRequest documentExtGetListRequest)
        {
            const string contractName = "DocumentExtGetList";
            var parameters = new { documentExtGetListRequest };
            return PostData<DocumentExtGetListResponse>(parameters, contractName);
        }

        public TransactionSendResponse TransactionSend(TransactionSendRequest transactionSendRequest)
        {
            const string contractName = "TransactionSend";
            var parameters = new { transactionSendRequest };
            return PostData<TransactionSendResponse>(parameters, contractName);
        }

        /// <summary>
        /// Gets inventory master data as serialized XML
        /// </summary>
        public string ReplicateMasterDataXml(string storeId, string terminalId, int batchSize, bool fullReplication, string lastBarcodeKey, string lastItemKey,
            string lastExtendedVariantValueKey, string lastItemUOMKey, string lastItemVariantRegistrationKey)
        {
            // Takes the same arguments as ReplicateMasterData but asks for string instead of
            // ReplMasterDataResponse. It also uses its own contract name, which matches the method
            // name.
            const string contractName = "ReplicateMasterDataXml";

            // bool.ToString yields "True" or "False", and ToLower turns them into "true" or
            // "false". A true argument is therefore posted as the string "true".
            var fullRepl = fullReplication.ToString().ToLower();
            // The explicit fullReplication = fullRepl keeps the member name fullReplication while
            // sending the lowered string in place of the bool. Each last*Key value is passed
            // through unchanged as its own member.
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastBarcodeKey, lastItemKey,
                lastExtendedVariantValueKey, lastItemUOMKey, lastItemVariantRegistrationKey };
            return PostData<string>(parameters, contractName);
        }

        public ReplMasterDataResponse ReplicateMasterData(string storeId, string terminalId, int batchSize, bool fullReplication, string lastBarcodeKey, string lastItemKey,
            string lastExtendedVariantValueKey, string lastItemUOMKey, string lastItemVariantRegistrationKey)
        {
            // The contract name is ReplInvMasterData, not the method name. The payload is built
            // exactly as in ReplicateMasterDataXml, and only the result type differs.
            const string contractName = "ReplInvMasterData";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastBarcodeKey, lastItemKey,
                lastExtendedVariantValueKey, lastItemUOMKey, lastItemVariantRegistrationKey };
            return PostData<ReplMasterDataResponse>(parameters, contractName);
        }

        /// <summary>
        /// This method and the seven after it share one shape: storeId, terminalId, batchSize, the
        /// lowered fullReplication string, lastKey and maxKey. Only the contract name and the
        /// response type change.
        /// </summary>
        public ReplBarcodeResponse ReplicateBarcodes(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvBarcodes";

            // The same bool-to-lowercase conversion appears in every Replicate method. Sending the
            // raw bool instead would change what PostData receives for fullReplication.
            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplBarcodeResponse>(parameters, contractName);
        }

        public ReplBarcodeMaskResponse ReplicateBarcodeMasks(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvBarcodeMasks";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplBarcodeMaskResponse>(parameters, contractName);
        }

        public ReplBarcodeMaskSegmentResponse ReplicateBarcodeMaskSegments(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvBarcodeMaskSegments";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplBarcodeMaskSegmentResponse>(parameters, contractName);
        }

        public ReplItemResponse ReplicateItems(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvItems";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplItemResponse>(parameters, contractName);
        }

        public ReplExtendedVariantValuesResponse ReplicateExtendedVariantValues(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvExtendedVariantValues";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplExtendedVariantValuesResponse>(parameters, contractName);
        }

        /// <summary>
        /// The method is named ReplicateUnitOfMeasure, but it posts under ReplInvItemUOM and
        /// returns ReplItemUOMResponse.
        /// </summary>
        public ReplItemUOMResponse ReplicateUnitOfMeasure(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvItemUOM";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplItemUOMResponse>(parameters, contractName);
        }

        public ReplItemVariantRegistrationResponse ReplicateItemVariantRegistration(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvItemVariantRegistration";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplItemVariantRegistrationResponse>(parameters, contractName);
        }

        public ReplStoreSalesPriceResponse ReplicateStoreSalesPrice(string storeId, string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvStoreSalesPrice";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { storeId, terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplStoreSalesPriceResponse>(parameters, contractName);
        }

        /// <summary>
        /// Unlike the other replication calls, this one takes no storeId, so the anonymous object
        /// carries only the terminal, the batch size, the flag and the two keys.
        /// </summary>
        public ReplCode128SetupResponse ReplicateCode128Setup(string terminalId, int batchSize, bool fullReplication, string lastKey, string maxKey)
        {
            const string contractName = "ReplInvCode128Setup";

            var fullRepl = fullReplication.ToString().ToLower();
            var parameters = new { terminalId, batchSize, fullReplication = fullRepl, lastKey, maxKey };
            return PostData<ReplCode128SetupResponse>(parameters, contractName);
        }

        /// <summary>
        /// The only parameter sent is terminalId, and the result is returned as a POSTerminal.
        /// </summary>
        public POSTerminal POSTerminalGetById(string terminalId)
        {
            const string contractName = "POSTerminalGetById";
            var parameters = new { terminalId };
            return PostData<POSTerminal>(parameters, contractName);
        }

    }
}
