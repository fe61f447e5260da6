using System;
using System.Linq;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.POS;

namespace GarriZo
{
    /// <summary>Service integration towards NAV.Retail Web replication processes</summary>
    public class WebRepl : Base
    {
        /// <summary>
        /// Stock Item Web Replication
        /// </summary>
        public WebReplItemResponse WebReplicateItems(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateItems";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplItemResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Item Barcode Web Replication
        /// </summary>
        public WebReplBarcodeResponse WebReplicateBarcodes(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateBarcodes";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplBarcodeResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Extended Variation Values Web Replication
        /// </summary>
        public WebReplExtendedVariantValuesResponse WebReplicateExtendedVariantValues(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateExtendedVariantValues";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplExtendedVariantValuesResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item Category Web Replication
        /// </summary>
        public WebReplItemCategoryResponse WebReplicateItemCategories(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateItemCategories";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplItemCategoryResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Product Group Web Replication
        /// </summary>
        public WebReplProductGroupResponse WebReplicateProductGroups(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateProductGroups";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplProductGroupResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Staff Web Replication
        /// </summary>
        public WebReplStaffResponse WebReplicateStaff(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateStaff";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplStaffResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item Unit Of Measure Web Replication
        /// </summary>
        public WebReplUnitOfMeasureResponse WebReplicateUnitOfMeasure(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateUnitOfMeasure";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplUnitOfMeasureResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item Registration Web Replication
        /// </summary>
        public WebReplItemVariantRegistrationResponse WebReplicateItemVariantRegistration(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateItemVariantRegistration";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplItemVariantRegistrationResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item price Web Replication
        /// </summary>
        public WebReplPriceResponse WebReplicatePrice(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicatePrice";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplPriceResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item Currency Web Replication
        /// </summary>
        public WebReplCurrencyResponse WebReplicateCurrency(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateCurrency";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplCurrencyResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Item Currency Exchange Rate Web Replication
        /// </summary>
        public WebReplCurrencyExchRateResponse WebReplicateCurrencyExchRate(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateCurrencyExchRate";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplCurrencyExchRateResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Customer Repl Web Replication
        /// </summary>
        public WebReplCustomerResponse WebReplicateCustomer(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateCustomer";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplCustomerResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stocl Item Discounts Web Replication
        /// </summary>
        public WebReplDiscountResponse WebReplicateDiscounts(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateDiscounts";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplDiscountResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Stock Store Web Replication
        /// </summary>
        public WebReplStoreResponse WebReplicateStores(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateStores";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplStoreResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Tax Setup Web Replication
        /// </summary>
        public WebReplTaxSetupResponse WebReplicateTaxSetup(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateTaxSetup";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplTaxSetupResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Tendertype Web Replication
        /// </summary>
        public WebReplTenderTypeResponse WebReplicateTenderType(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateTenderType";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplTenderTypeResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Store Tender Type Currency Web Replication
        /// </summary>
        public WebReplStoreTenderTypeCurrencyResponse WebReplicateStoreTenderTypeCurrency(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateStoreTenderTypeCurrency";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplStoreTenderTypeCurrencyResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Store Tender Types Web Replication
        /// </summary>
        public WebReplStoreTenderTypeResponse WebReplicateStoreTenderTypes(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateStoreTenderTypes";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplStoreTenderTypeResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// Price look up Web Replication
        /// </summary>
        public WebReplPluResponse WebReplicatePlu(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicatePlu";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplPluResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// POS Terminals Repl Web Replication
        /// </summary>
        public WebReplTerminalResponse WebReplicateTerminals(string storeId, string appId, string appType, int batchSize, int restorePoint)
        {
            // Set method name
            string requestMethod = "WebReplicateTerminals";
            // Build request object
            var requestBody = new { StoreId = storeId, AppId = appId, AppType = appType, BatchSize = batchSize, RestorePoint = restorePoint };
            // Send and receive
            return PostData<WebReplTerminalResponse>(requestBody, requestMethod);
        }

        /// <summary>
        /// General procedure for replicating from NAV Retail to NAV Web
        /// </summary>
        /// <param name="restorePoint">Submit a restorepointID to start after last</param>
        /// <returns>A new restorepointID</returns>
        public Int32 ReplicateNAVWeb(int restorePoint)
        {
            // Set method name
            string requestMethod = "ReplicateNAVWeb";
            // Build request object
            var requestBody = new { RestorePoint = restorePoint };
            // Send and receive
            return PostData<Int32>(requestBody, requestMethod);
        }
    }
}
