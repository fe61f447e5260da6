/*
 * Wraps backend operations for a point-of-sale client in one POS class derived from Base. Nearly
 * every public method packs its arguments into an anonymous object, pairs it with an action name
 * and returns the typed result of the inherited PostData. The Shared region instead builds a new
 * Shared from ConfigSettings on each call and forwards to it, so nothing is kept here between
 * calls. The replication methods share one paging shape: batchSize, fullReplication sent as
 * lowercase text, lastKey and maxKey, with some adding storeId. Most methods that exchange a
 * TransactionPOS fix decimal text: tender currency factors are rewritten by SafeDecimalString
 * before sending, and string mirror fields in the reply are parsed into decimals by
 * ConvertStringToDecimals.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Globalization;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.POS;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using LSOmni.Contracts.Data.Loyalty;
using LSOmni.Contracts.Data.POS.Menu;


namespace GarriZo
{
	/// <summary>
	/// POS declares no fields of its own. Each method reads only its arguments and the inherited
	/// ConfigSettings, so instances can be reused for any number of calls without being reset.
	/// </summary>
	public class POS : Base
	{
		/// <summary>
		/// The constructor adds no setup. ConfigSettings is read from Base at the moment a
		/// Shared-backed method runs, not captured here.
		/// </summary>
		public POS()
		{
		}

		#region Staff

		/// <summary>
		/// Both credentials go into one anonymous object under the action "LoginStaff", and the
		/// Staff that PostData returns is passed back unchanged. Empty or null credentials are not
		/// checked here.
		/// </summary>
		public Staff LoginStaff(string userName, string password)
		{
			string action = "LoginStaff";
			var inputData = new { userName = userName, password = password };
			return base.PostData<Staff>(inputData, action);
		}
		#endregion

		#region Shared

		/// <summary>
		/// A new Shared is built from this.ConfigSettings on every call in this region. A change to
		/// ConfigSettings between two calls is therefore seen by the second one.
		/// </summary>
		public void ActivityLogSave(ActivityLog activityLog)
		{
			var shared = new Shared(this.ConfigSettings);
			shared.ActivityLogSave(activityLog);
		}

        /// <summary>
        /// The key and languageCode are forwarded unchanged to Shared.AppSettingsGetByKey, and its
        /// string comes back as is. No fallback language is applied here.
        /// </summary>
        public string AppSettingsGetByKey(AppSettingsKey key, string languageCode)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.AppSettingsGetByKey(key, languageCode);
        }

        /// <summary>
        /// Returns Shared.Version's string directly, again from a fresh Shared instance.
        /// </summary>
        public string Version()
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.Version();
        }

        /// <summary>
        /// The return type is fully qualified because the method's own name is Environment and
        /// System.Environment is also reachable through the using of System. The qualified name
        /// keeps the contract type from being confused with either.
        /// </summary>
        public LSOmni.Contracts.Data.Environment Environment()
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.Environment();
        }

        /// <summary>
        /// The timeout is passed to Shared.Ping as given. Its unit and what Ping does when the time
        /// runs out are decided there.
        /// </summary>
        public string Ping(int timeout)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.Ping(timeout);
        }


		#region AdvertisementService

        /// <summary>
        /// Forwards both ids to Shared.AdvertisementsGetById and returns its list without
        /// filtering.
        /// </summary>
        public List<Advertisement> AdvertisementsGetById(string id, string contactId)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.AdvertisementsGetById(id, contactId);
        }
		#endregion


		#region 1.3 - OneList

        /// <summary>
        /// includeLines and listType go straight through to Shared, so whether the lists come back
        /// with lines depends only on the caller's flag.
        /// </summary>
        public List<OneList> OneListGetByContactId(string contactId, ListType listType, bool includeLines)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.OneListGetByContactId(contactId, listType, includeLines);
        }

        /// <summary>
        /// Same lookup as the contact version, but keyed on a card id instead.
        /// </summary>
        public List<OneList> OneListGetByCardId(string cardId, ListType listType, bool includeLines)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.OneListGetByCardId(cardId, listType, includeLines);
        }

        /// <summary>
        /// Fetches one list by its id. listType is passed along with the id rather than derived
        /// from it.
        /// </summary>
        public OneList OneListGetById(string oneListId, ListType listType, bool includeLines)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.OneListGetById(oneListId, listType, includeLines);
        }

        /// <summary>
        /// Returns the OneList that Shared.OneListSave hands back, which may differ from the object
        /// passed in. Callers should keep the returned instance.
        /// </summary>
        public OneList OneListSave(OneList oneList)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.OneListSave(oneList);
        }
        
        /// <summary>
        /// Deletes by id and listType through Shared and returns nothing. Any failure has to
        /// surface from Shared itself.
        /// </summary>
        public void OneListDeleteById(string oneListId, ListType listType)
        {
            var shared = new Shared(this.ConfigSettings);
            shared.OneListDeleteById(oneListId, listType);
        }

        #endregion

		#endregion



        #region 2.6 ReplicationService

        /// <summary>
		/// Replicates items
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplItemResponse ReplicateItems(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Every replication method follows this shape: a fixed action name, an anonymous
			// object with the paging arguments, and PostData typed to that entity's response. The
			// action string, not the C# method name, is what PostData receives.
			string action = "ReplicateItems";
			// fullReplication is sent as text, not as a bool. For example, true becomes "True"
			// from ToString and then "true" after ToLower. lastKey and maxKey pass through
			// untouched, including null.
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			// The response type given to PostData must match the action's reply, or the typed
			// result cannot be formed from it.
			return base.PostData<ReplItemResponse>(inputData, action);
		}

        /// <summary>
		/// ReplicatePLU
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplPluResponse ReplicatePlu(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// PLU replication uses the same five arguments as items, storeId included, under the
			// action "ReplicatePlu".
			string action = "ReplicatePlu";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			// Returns the typed PLU response as PostData yields it, with no post-processing.
			return base.PostData<ReplPluResponse>(inputData, action);
		}

        /// <summary>
		/// ReplicateBarcodes
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplBarcodeResponse ReplicateBarcodes(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Barcode replication is store-scoped like items, with fullReplication lowercased the
			// same way.
			string action = "ReplicateBarcodes";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			// The barcode batch comes back unchanged from PostData.
			return base.PostData<ReplBarcodeResponse>(inputData, action);
		}

		/// <summary>
		/// Replicates extended variant values
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplExtendedVariantValuesResponse ReplicateExtendedVariantValues(string storeId,
						int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Extended variant values are also requested per store, using the same batch and key
			// paging.
			string action = "ReplicateExtendedVariantValues";
			var inputData = new
			{
				storeId = storeId,
				batchSize = batchSize,
				fullReplication = fullReplication.ToString().ToLower(),
				lastKey = lastKey,
				maxKey = maxKey
			};
			return base.PostData<ReplExtendedVariantValuesResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates item categories
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplItemCategoryResponse ReplicateItemCategories(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Item categories are paged per store with the same batch and key arguments.
			string action = "ReplicateItemCategories";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplItemCategoryResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates productgroups
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplProductGroupResponse ReplicateProductGroups(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Product groups follow the store-scoped paging shape under "ReplicateProductGroups".
			string action = "ReplicateProductGroups";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplProductGroupResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates Staff
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplStaffResponse ReplicateStaff(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Staff replication is requested per store. This differs from LoginStaff, which sends
			// credentials instead.
			string action = "ReplicateStaff";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplStaffResponse>(inputData, action);
		}



        /// <summary>
		/// Replicates system settings
		/// </summary>
		/// <returns></returns>
		public ReplSystemSettingsResponse ReplicateSystemSettings()
        {
            // This SO web method has problems, always crashes, so until then;
            try
            {
                // The action is fixed, and unlike the other replication calls there are no paging
                // arguments.
                string action = "ReplicateSystemSettings";
                // The input is an empty string, not an anonymous object, so PostData receives no
                // named fields for this action.
                var inputData = "";
                // If PostData returns normally, its response is passed back as is and the catch
                // block below is skipped.
                return base.PostData<ReplSystemSettingsResponse>(inputData, action);
            }
            catch (Exception)
            {
                // Any exception from PostData, whatever its type, is swallowed and replaced by a
                // synthetic response. The caller cannot see what failed.
                ReplSystemSettingsResponse resp = new ReplSystemSettingsResponse();
                SystemSettings ss = new SystemSettings();
                // The sentinel id lets callers tell the placeholder apart from real settings. For
                // example, a check that SystemSettings[0].Id equals "NOTSUPPORTED" identifies the
                // fallback.
                ss.Id = "NOTSUPPORTED";
                ss.Val = "ReplicateSystemSettings not supported in backend ?";
                // The list holds exactly one entry, the sentinel, so code that iterates
                // SystemSettings still finds one element rather than null.
                resp.SystemSettings = new List<SystemSettings>();
                resp.SystemSettings.Add(ss);
                // RecordsRemaining is set to 0 on the fallback, so it never reports further
                // batches.
                resp.RecordsRemaining = 0;

                return resp;
            }
        }


        /// <summary>
		/// Replicates unit of measure
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplUnitOfMeasureResponse ReplicateUnitOfMeasure(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Unit of measure replication sends no storeId. Only the four paging arguments are
			// included.
			string action = "ReplicateUnitOfMeasure";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplUnitOfMeasureResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates item variant registration
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplItemVariantRegistrationResponse ReplicateItemVariantRegistration(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Variant registrations are paged per store with the full five-argument shape.
			string action = "ReplicateItemVariantRegistration";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplItemVariantRegistrationResponse>(inputData, action);
		}


        /// <summary>
		/// Replicate prices
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplPriceResponse ReplicatePrice(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Prices are replicated per store. The action name is "ReplicatePrice" in the
			// singular.
			string action = "ReplicatePrice";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplPriceResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates currency
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplCurrencyResponse ReplicateCurrency(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Currencies are not store-scoped here: only batchSize, the lowercased flag and the
			// two keys are sent.
			string action = "ReplicateCurrency";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplCurrencyResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates currency exchange rate
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplCurrencyExchRateResponse ReplicateCurrencyExchRate(int batchSize,
                        bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Exchange rates use the same storeless shape as currencies.
			string action = "ReplicateCurrencyExchRate";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplCurrencyExchRateResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates customers
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplCustomerResponse ReplicateCustomer(int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Customers are replicated without a storeId, using the four paging arguments.
			string action = "ReplicateCustomer";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplCustomerResponse>(inputData, action);
		}


        /// <summary>
		/// Replicates discounts
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplDiscountResponse ReplicateDiscounts(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Discounts are requested per store, so each storeId is paged on its own.
			string action = "ReplicateDiscounts";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplDiscountResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates stores
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplStoreResponse ReplicateStores(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Store replication naturally has no storeId parameter; only the paging arguments go
			// out.
			string action = "ReplicateStores";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplStoreResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates tax setup
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplTaxSetupResponse ReplicateTaxSetup(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Tax setup replication is storeless, with the same four paging fields.
			string action = "ReplicateTaxSetup";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplTaxSetupResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates terminals
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplTerminalResponse ReplicateTerminals(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Terminals are paged per store under "ReplicateTerminals".
			string action = "ReplicateTerminals";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplTerminalResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates tender type
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplTenderTypeResponse ReplicateTenderType(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Tender types are storeless, while the store tender type call below adds storeId.
			string action = "ReplicateTenderType";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplTenderTypeResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates store tender type
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplStoreTenderTypeResponse ReplicateStoreTenderTypes(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Store-specific tender types carry storeId alongside the paging arguments.
			string action = "ReplicateStoreTenderTypes";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplStoreTenderTypeResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates store tender type currency
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplStoreTenderTypeCurrencyResponse ReplicateStoreTenderTypeCurrency(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Tender type currencies are also paged per store, with the same anonymous object
			// shape.
			string action = "ReplicateStoreTenderTypeCurrency";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplStoreTenderTypeCurrencyResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality action
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospActionResponse ReplicateHospAction(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// This and the following hospitality replication calls send only the four paging
			// arguments, with no store.
			string action = "ReplicateHospAction";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospActionResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality dining table main status
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospDiningTblMainStatusResponse ReplicateHospDiningTblMainStatus(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Dining table main status rows are paged without a store filter.
			string action = "ReplicateHospDiningTblMainStatus";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospDiningTblMainStatusResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality standard text
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospStandardTextResponse ReplicateHospStandardText(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Hospitality standard texts use the storeless paging shape.
			string action = "ReplicateHospStandardText";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospStandardTextResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality status action setline
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospStatusActionSetlineResponse ReplicateHospStatusActionSetline(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Status action set lines come from their own action, separate from the set headers
			// below.
			string action = "ReplicateHospStatusActionSetline";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospStatusActionSetlineResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality status action set
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospStatusActionSetResponse ReplicateHospStatusActionSet(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Status action set headers are replicated separately from their lines above.
			string action = "ReplicateHospStatusActionSet";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospStatusActionSetResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality status color setline
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospStatusColorSetlineResponse ReplicateHospStatusColorSetline(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Status colour set lines are paged on their own action.
			string action = "ReplicateHospStatusColorSetline";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospStatusColorSetlineResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality status color set
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospStatusColorSetResponse ReplicateHospStatusColorSet(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Status colour set headers are paged separately from their lines.
			string action = "ReplicateHospStatusColorSet";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospStatusColorSetResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates hospitality type
		/// </summary>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplHospTypeResponse ReplicateHospType(int batchSize,
						bool fullReplication,
						string lastKey,
						string maxKey)
		{
			// Hospitality types use the storeless four-argument shape.
			string action = "ReplicateHospType";
			var inputData = new
			{
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplHospTypeResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates restaurant meny type
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplRestaurantMenuTypeResponse ReplicateRestaurantMenuType(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Restaurant menu types are one of the few hospitality replications scoped by storeId.
			string action = "ReplicateRestaurantMenuType";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplRestaurantMenuTypeResponse>(inputData, action);
		}

        /// <summary>
		/// Replicates staff store link
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="batchSize"></param>
		/// <param name="fullReplication"></param>
		/// <param name="lastKey"></param>
		/// <param name="maxKey"></param>
		/// <returns></returns>
		public ReplStaffStoreLinkResponse ReplicateStaffStoreLink(string storeId,
                        int batchSize,
						bool fullReplication,
                        string lastKey,
						string maxKey)
		{
			// Staff-to-store links are paged per store, complementing the staff replication above.
			string action = "ReplicateStaffStoreLink";
			var inputData = new
			{
				storeId = storeId,
                batchSize = batchSize,
                fullReplication = fullReplication.ToString().ToLower(),
                lastKey = lastKey,
                maxKey = maxKey
            };
			return base.PostData<ReplStaffStoreLinkResponse>(inputData, action);
		}
		#endregion


        #region 14.1 TransactionService

        /// <summary>
        /// Turns decimal text in either comma or dot style into a decimal. Null, empty or
        /// whitespace gives 0 without parsing. Other text is first rewritten by SafeDecimalString
        /// and then parsed with the invariant culture, so the result does not depend on the
        /// device's regional settings.
        /// </summary>
        decimal SafeDecimal(string val)
        {
            if (string.IsNullOrWhiteSpace(val)) return 0;

            // Normalising first means the invariant parse only ever sees a dot as the decimal
            // mark. For example, "1.234,56" becomes "1234.56" before parsing.
            val = SafeDecimalString(val);
            // Convert.ToDecimal throws FormatException on text that is still not numeric after
            // normalising, for example "abc". That exception propagates to the caller of
            // ConvertStringToDecimals.
            return Convert.ToDecimal(val, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rewrites number text so that the only decimal mark is a dot and grouping separators are
        /// removed. The style is chosen by comparing the first comma with the first dot. Null or
        /// whitespace gives "0", and text with no comma is returned unchanged.
        /// </summary>
        string SafeDecimalString(string val)
        {
            if (string.IsNullOrWhiteSpace(val)) return "0";

            // Here a comma comes before the first dot, so commas are read as thousands separators
            // and dropped. For example, "1,234.56" becomes "1234.56", and "1,234,567.89" becomes
            // "1234567.89".
            if (val.Contains(",") && val.Contains(".") && val.IndexOf(",") < val.IndexOf("."))
                val = val.Replace(",", "");

            else if (val.Contains(",") && val.Contains(".") && val.IndexOf(",") > val.IndexOf(".") )
            {
                // Here the first dot comes before the comma, so dots are read as grouping and
                // removed first. For example, "1.234.567,89" becomes "1234567,89".
                val = val.Replace(".", ""); 
                // The remaining comma is then the decimal mark and becomes a dot, giving
                // "1234567.89". The order matters: replacing the comma first would leave two dots.
                val = val.Replace(",", ".");
            }
            else if (val.Contains(",") && !val.Contains("."))
                val = val.Replace(",", ".");

            // A comma with no dot is always treated as a decimal mark, so "12,5" becomes "12.5"
            // and "1,234" becomes "1.234". Text with only dots passes through unchanged.
            return val;


        }

        /// <summary>
        /// Rewrites each tender line's CurrencyFactor string in place on the caller's object before
        /// it is sent. A null or blank factor therefore becomes "0" after the call. trans must not
        /// be null, because TenderLines is read without a check on tpos.
        /// </summary>
        private void TenderLineCurrencyFactorDecimals(TransactionPOS tpos)
        {
            // A transaction without tender lines is left untouched, and the method returns without
            // error.
            if (tpos.TenderLines != null)
            {
                foreach (TenderLine tl in tpos.TenderLines)
                {
                    // The result is stored back as a string. The factor stays text on the object,
                    // just in dot-decimal form.
                    tl.CurrencyFactor = SafeDecimalString(tl.CurrencyFactor);
                }
            }
        }

        /// <summary>
        /// Fills the decimal properties of a returned transaction from their string mirrors (the _s
        /// fields), walking the header, tender lines, transaction lines, line discounts, deal line
        /// items and modifier lines in that order. Each decimal is overwritten only when its mirror
        /// is non-null and non-empty. Otherwise the value already on the object is kept.
        /// </summary>
        private void ConvertStringToDecimals(TransactionPOS tpos)
        {
            // A null reply from PostData is returned to the caller as null without any conversion.
            if (tpos == null) return;
            // If TransactionLines is null the method stops before the header and tender fields as
            // well. Those then keep whatever decimals they already held.
            if (tpos.TransactionLines == null) return;

            #region convt transaction header decimals
            // The Length check lets a whitespace-only mirror through, and SafeDecimal maps it to
            // 0. For example, "  " sets the value to 0, while "" leaves it unchanged.
            if (tpos._sManualTotalDiscPercent != null && tpos._sManualTotalDiscPercent.Length > 0)
                tpos.ManualTotalDiscPercent = SafeDecimal(tpos._sManualTotalDiscPercent);
            if (tpos._sManualTotalDiscAmount != null && tpos._sManualTotalDiscAmount.Length > 0)
                tpos.ManualTotalDiscAmount = SafeDecimal(tpos._sManualTotalDiscAmount);
            if (tpos._sNetAmountRO != null && tpos._sNetAmountRO.Length > 0)
                tpos.NetAmountRO = SafeDecimal(tpos._sNetAmountRO);
            if (tpos._sGrossAmountRO != null && tpos._sGrossAmountRO.Length > 0)
                tpos.GrossAmountRO = SafeDecimal(tpos._sGrossAmountRO);
            if (tpos._sPaymentRO != null && tpos._sPaymentRO.Length > 0)
                tpos.PaymentRO = SafeDecimal(tpos._sPaymentRO);
            if (tpos._sLineDiscountRO != null && tpos._sLineDiscountRO.Length > 0)
                tpos.LineDiscountRO = SafeDecimal(tpos._sLineDiscountRO);
            if (tpos._sTotalDiscountRO != null && tpos._sTotalDiscountRO.Length > 0)
                tpos.TotalDiscountRO = SafeDecimal(tpos._sTotalDiscountRO);
            // Tender amounts are converted here, while tender currency factors stay strings and
            // are handled by TenderLineCurrencyFactorDecimals instead.
            if (tpos.TenderLines != null)
            {
                foreach (TenderLine tpos_tl in tpos.TenderLines)
                {
                    if (tpos_tl._sAmount != null && tpos_tl._sAmount.Length > 0)
                        tpos_tl.Amount = SafeDecimal(tpos_tl._sAmount);
                }
            }
            #endregion

            // Every transaction line is converted, and each nested collection below is guarded by
            // its own null check, so a line without discounts, deals or modifiers is simply
            // skipped.
            foreach (TransactionPOSLine tl in tpos.TransactionLines)
            {

                #region convt transaction line decimals
                // Line-level discount, price, net and tax fields use the same mirror rule as the
                // header.
                if (tl._sDiscountAmount != null && tl._sDiscountAmount.Length > 0)
                    tl.DiscountAmount = SafeDecimal(tl._sDiscountAmount);
                if (tl._sDiscountPercent != null && tl._sDiscountPercent.Length > 0)
                    tl.DiscountPercent = SafeDecimal(tl._sDiscountPercent);
                if (tl._sManualPrice != null && tl._sManualPrice.Length > 0)
                    tl.ManualPrice = SafeDecimal(tl._sManualPrice);
                if (tl._sManualDiscountPercent != null && tl._sManualDiscountPercent.Length > 0)
                    tl.ManualDiscountPercent = SafeDecimal(tl._sManualDiscountPercent);
                if (tl._sManualDiscountAmount != null && tl._sManualDiscountAmount.Length > 0)
                    tl.ManualDiscountAmount = SafeDecimal(tl._sManualDiscountAmount);
                if (tl._sNetPrice != null && tl._sNetPrice.Length > 0)
                    tl.NetPrice = SafeDecimal(tl._sNetPrice);
                if (tl._sPrice != null && tl._sPrice.Length > 0)
                    tl.Price = SafeDecimal(tl._sPrice);
                if (tl._sNetAmount != null && tl._sNetAmount.Length > 0)
                    tl.NetAmount = SafeDecimal(tl._sNetAmount);
                if (tl._sTAXAmount != null && tl._sTAXAmount.Length > 0)
                    tl.TAXAmount = SafeDecimal(tl._sTAXAmount);
                #endregion

                // Per-line discount entries only carry amount and percent mirrors.
                if (tl.TransactionLineDiscounts != null)
                {
                    #region line discounts
                    foreach (TransactionPOSLineDisc tld in tl.TransactionLineDiscounts)
                    {
                        if (tld._sDiscountAmount != null && tld._sDiscountAmount.Length > 0)
                            tld.DiscountAmount = SafeDecimal(tld._sDiscountAmount);
                        if (tld._sDiscountPercent != null && tld._sDiscountPercent.Length > 0)
                            tld.DiscountPercent = SafeDecimal(tld._sDiscountPercent);
                    }
                    #endregion
                }
                // Deals are two levels deep: each deal line holds its own item list, and a null
                // item list is skipped without affecting other deal lines.
                if (tl.DealLines != null)
                {
                    #region deal line items

                    foreach (DealLine dl in tl.DealLines)
                    {
                        // Deal line items also carry a price adjustment mirror in addition to the
                        // price, net, tax and discount fields.
                        if (dl.DealLineItems != null)
                        {
                            foreach (DealLineItem dli in dl.DealLineItems)
                            {


                                if (dli._sNetAmount != null && dli._sNetAmount.Length > 0)
                                    dli.NetAmount = SafeDecimal(dli._sNetAmount);
                                if (dli._sNetPrice != null && dli._sNetPrice.Length > 0)
                                    dli.NetPrice = SafeDecimal(dli._sNetPrice);
                                if (dli._sPrice != null && dli._sPrice.Length > 0)
                                    dli.Price = SafeDecimal(dli._sPrice);
                                if (dli._sTAXAmount != null && dli._sTAXAmount.Length > 0)
                                    dli.TAXAmount = SafeDecimal(dli._sTAXAmount);
                                if (dli._sDiscountAmount != null && dli._sDiscountAmount.Length > 0)
                                    dli.DiscountAmount = SafeDecimal(dli._sDiscountAmount);
                                if (dli._sDiscountPercent != null && dli._sDiscountPercent.Length > 0)
                                    dli.DiscountPercent = SafeDecimal(dli._sDiscountPercent);
                                if (dli._sPriceAdjustment != null && dli._sPriceAdjustment.Length > 0)
                                    dli.PriceAdjustment = SafeDecimal(dli._sPriceAdjustment);

                            }
                        }
                    }
                    #endregion
                }
                // Modifier lines convert manual discount fields as well as the calculated ones.
                if (tl.ModifierLines != null)
                {
                    #region modifier lines

                    foreach (ModifierLine mdl in tl.ModifierLines)
                    {
                        if (mdl._sNetAmount != null && mdl._sNetAmount.Length > 0)
                            mdl.NetAmount = SafeDecimal(mdl._sNetAmount);
                        if (mdl._sNetPrice != null && mdl._sNetPrice.Length > 0)
                            mdl.NetPrice = SafeDecimal(mdl._sNetPrice);
                        if (mdl._sPrice != null && mdl._sPrice.Length > 0)
                            mdl.Price = SafeDecimal(mdl._sPrice);
                        if (mdl._sTAXAmount != null && mdl._sTAXAmount.Length > 0)
                            mdl.TAXAmount = SafeDecimal(mdl._sTAXAmount);
                        if (mdl._sDiscountAmount != null && mdl._sDiscountAmount.Length > 0)
                            mdl.DiscountAmount = SafeDecimal(mdl._sDiscountAmount);
                        if (mdl._sDiscountPercent != null && mdl._sDiscountPercent.Length > 0)
                            mdl.DiscountPercent = SafeDecimal(mdl._sDiscountPercent);
                        if (mdl._sManualDiscountAmount != null && mdl._sManualDiscountAmount.Length > 0)
                            mdl.ManualDiscountAmount = SafeDecimal(mdl._sManualDiscountAmount);
                        if (mdl._sManualDiscountPercent != null && mdl._sManualDiscountPercent.Length > 0)
                            mdl.ManualDiscountPercent = SafeDecimal(mdl._sManualDiscountPercent);
                    }
                    #endregion
                }

            }

        }

        /// <summary>
        /// Calculates transaction
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        public TransactionPOS TransactionCalc(TransactionPOS trans)
        {
            // Calculates a transaction. Currency factors are normalised on the caller's object
            // before sending, and the reply's decimal mirrors are parsed after receiving.
            string action = "TransactionCalc";

            // This must run before inputData is built, because the anonymous object holds the same
            // trans reference that is then handed to PostData.
            TenderLineCurrencyFactorDecimals(trans);

            var inputData = new
            {
                trans = trans
            };
            
            // The reply is a new TransactionPOS from PostData. Callers should use it instead of
            // the object they passed in.
            var resp = base.PostData<TransactionPOS>(inputData, action);
            // Conversion runs on the reply, not on the input. A null reply passes through as null.
            ConvertStringToDecimals(resp);
            return resp;
        }


        /// <summary>
        /// Posts transaction
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        public TransactionPOS TransactionPost(TransactionPOS trans)
        {
            // Posting follows the same normalise-send-convert sequence as TransactionCalc, under
            // the action "TransactionPost".
            string action = "TransactionPost";
            // The caller's tender currency factors are rewritten in place here before the post.
            TenderLineCurrencyFactorDecimals(trans);
            var inputData = new 
            { 
                trans = trans
            };
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }


        /// <summary>
        /// Transaction post precalc
        /// </summary>
        /// <param name="trans"></param>
        /// <returns></returns>
        public TransactionPOS TransactionPostPreCalc(TransactionPOS trans)
        {
            // The pre-calc post uses the same three steps: normalise the input, call PostData,
            // then convert the reply.
            string action = "TransactionPostPreCalc";

            TenderLineCurrencyFactorDecimals(trans);

            var inputData = new
            {
                trans = trans
            };

            // The reply object is the one converted and returned. The caller's trans is only
            // touched by the earlier normalising step.
            var resp = base.PostData<TransactionPOS>(inputData, action);

            ConvertStringToDecimals(resp);

            return resp;
        }

     
        /// <summary>
		/// Processes current transaction for Split Pay
		/// </summary>
		/// <param name="trans"></param>
		/// <returns></returns>
        public TransactionPOS TransactionSplitPay(TransactionSplit trans)
        {
			// Split pay sends a TransactionSplit, so no currency factor normalising runs on the
			// input. Only the TransactionPOS reply is converted.
			string action = "TransactionSplitPay";
			var inputData = new
			{
                trans = trans
            };
            // The reply type differs from the input type: a TransactionPOS comes back for a
            // TransactionSplit sent.
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }

        /// <summary>
		/// Processes seleted transaction lines for Split Bill
		/// </summary>
		/// <param name="splitType"></param>
		/// <param name="splitAmount"></param>
		/// <param name="trans"></param>
		/// <returns></returns>
        public TransactionPOS TransactionSplitBill(SplitType splitType, decimal splitAmount, TransactionSplit trans)
        {
			// splitType and splitAmount travel beside the split transaction. splitAmount is sent
			// as a decimal, not as text.
			string action = "TransactionSplitBill";
			var inputData = new
			{
                splitType = splitType,
                splitAmount = splitAmount,
                trans = trans
            };
            // As with split pay, only the reply is converted, because the input has no tender
            // lines to normalise here.
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }


        /// <summary>
        /// Suspends transaction
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="searchKey"></param>
        /// <returns></returns>
        public TransactionPOS TransactionSuspend(TransactionPOS trans, string searchKey)
        {
            // Suspending sends searchKey along with the transaction. Currency factors are
            // normalised first and the reply converted afterwards.
            string action = "TransactionSuspend";
            
            // The caller's tender lines are rewritten before the anonymous object is built.
            TenderLineCurrencyFactorDecimals(trans);

            var inputData = new
            {
                trans = trans,
                searchKey = searchKey
            };
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }


        /// <summary>
		/// Returns transaction given the receipt is
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="terminalId"></param>
		/// <param name="receiptNumber"></param>
		/// <returns></returns>
        public Transaction TransactionByReceiptNumber(string storeId, string terminalId, string receiptNumber)
        {
			// Looks up a Transaction, not a TransactionPOS, so no decimal mirror conversion
			// applies to the result.
			string action = "TransactionByReceiptNumber";
			var inputData = new
			{
				storeId = storeId,
				terminalId = terminalId,
                receiptNumber = receiptNumber
            };
			return base.PostData<Transaction>(inputData, action);
        }

        /// <summary>
		/// Returns transaction given the id
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="terminalId"></param>
		/// <param name="transId"></param>
		/// <returns></returns>
        public Transaction TransactionById(string storeId, string terminalId, string transId)
        {
			// Same lookup by store and terminal, keyed on transId instead of a receipt number.
			string action = "TransactionById";
			var inputData = new
			{
				storeId = storeId,
				terminalId = terminalId,
                transId = transId
            };
			return base.PostData<Transaction>(inputData, action);
        }

        /// <summary>
		/// Searches trasaction header
		/// </summary>
		/// <param name="cardId"></param>
		/// <param name="accountId"></param>
		/// <param name="search"></param>
		/// <returns></returns>
        public List<Transaction> TransactionSearch(string cardId, string accountId, string search)
        {
			// All three filters are sent as given, including null or empty ones. The list comes
			// back as PostData yields it.
			string action = "TransactionSearch";
			var inputData = new
			{
				cardId = cardId,
				accountId = accountId,
                search = search,
            };
			return base.PostData<List<Transaction>>(inputData, action);
        }

        /// <summary>
		/// Returns last transaction by query
		/// </summary>
		/// <param name="transRequest"></param>
		/// <returns></returns>
        public TransactionsGetLatestResponse TransactionsGetLatest(TransactionsGetLatestRequest transRequest)
        {
			// The request object is sent under the name "request", not under the parameter name
			// transRequest.
			string action = "TransactionsGetLatest";
			var inputData = new
			{
                request = transRequest
            };
			return base.PostData<TransactionsGetLatestResponse>(inputData, action);
        }

        /// <summary>
		/// returns transaction info
		/// </summary>
		/// <param name="transRequest"></param>
		/// <returns></returns>
        public TransactionGetInfoResponse TransactionGetInfo(TransactionGetInfoRequest transRequest)
        {
			// Like TransactionsGetLatest, the request is wrapped under the name "request".
			string action = "TransactionGetInfo";
			var inputData = new
			{
                request = transRequest
            };
			return base.PostData<TransactionGetInfoResponse>(inputData, action);
        }

        /// <summary>
		/// Executes return items processing
		/// </summary>
		/// <param name="trans"></param>
		/// <returns></returns>
        public TransactionPOS TransactionRefund(TransactionPOS trans)
        {
			// A refund sends and receives a TransactionPOS but runs neither
			// TenderLineCurrencyFactorDecimals nor ConvertStringToDecimals, so the reply's
			// decimals are only what PostData filled.
			string action = "TransactionRefund";
			var inputData = new
			{
                trans = trans
            };
			return base.PostData<TransactionPOS>(inputData, action);
        }

        /// <summary>
		/// Retrieves list of suspended transactions by StoreId
		/// </summary>
		/// <param name="storeId"></param>
		/// <returns></returns>
        public List<SuspendedTransaction> SuspendedTransactionsByStoreId(string storeId)
        {
			// Suspended transactions are listed per store, and the list is returned unconverted.
			string action = "SuspendedTransactionsByStoreId";
			var inputData = new
			{
                storeId = storeId
            };
			return base.PostData<List<SuspendedTransaction>>(inputData, action);
        }

        /// <summary>
		/// Invokes batch replication
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
        public bool ReplicateTransaction(ReplicateTransaction list)
        {
			// Sends the whole ReplicateTransaction object under the name "list" and returns the
			// bool from PostData.
			string action = "ReplicateTransaction";
			var inputData = new
			{
                list = list
            };
			return base.PostData<bool>(inputData, action);
        }

        /// <summary>
		/// Executes filetransfer processing for Print Tender documents
		/// </summary>
		/// <param name="tenderRequest"></param>
		/// <returns></returns>
        public PrinterResponse PrintTender(PrintTenderRequest tenderRequest)
        {
			// Tender printing returns a PrinterResponse for the request sent under the name
			// "tenderRequest".
			string action = "PrintTender";
			var inputData = new
			{
                tenderRequest = tenderRequest
            };
			return base.PostData<PrinterResponse>(inputData, action);
        }

        /// <summary>
		/// Prints settlement
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
        public PrinterResponse PrintSettlement(PrintSettlementRequest request)
        {
			// Settlement printing uses the same PrinterResponse result type as tender and receipt
			// printing.
			string action = "PrintSettlement";
			var inputData = new
			{
                request = request
            };
			return base.PostData<PrinterResponse>(inputData, action);
        }

        /// <summary>
		/// Prints transaction
		/// </summary>
		/// <param name="printRequest"></param>
		/// <returns></returns>
        public PrinterResponse PrintReceipt(PrinterRequest printRequest)
        {
			// The receipt request is sent under the name "printRequest", and the printer response
			// is returned as is.
			string action = "PrintReceipt";
			var inputData = new
			{
                printRequest = printRequest
            };
			return base.PostData<PrinterResponse>(inputData, action);
        }

        /// <summary>
		/// Operates the Print buffer
		/// </summary>
		/// <param name="bufferRequest"></param>
		/// <returns></returns>
        public List<PrintBufferResponse> PrintBuffer(PrintBufferRequest bufferRequest)
        {
			// The print buffer yields a list of responses rather than a single PrinterResponse.
			string action = "PrintBuffer";
			var inputData = new
			{
                bufferRequest = bufferRequest
            };
			return base.PostData<List<PrintBufferResponse>>(inputData, action);
        }

        /// <summary>
		/// Executes the Email receipt
		/// </summary>
		/// <param name="emailRequest"></param>
		/// <returns></returns>
        public bool EmailReceipt(EmailRequest emailRequest)
        {
			// The email request goes out under the name "emailRequest", and success is reported as
			// the bool from PostData.
			string action = "EmailReceipt";
			var inputData = new
			{
                emailRequest = emailRequest
            };
			return base.PostData<bool>(inputData, action);
        }

        /// <summary>
		/// Execute the EOD report
		/// </summary>
		/// <param name="eodReportRequest"></param>
		/// <returns></returns>
        public List<EodReportRepsonse> EodReport(EodReportRequest eodReportRequest)
        {
			// The end-of-day report comes back as a list typed EodReportRepsonse, spelled as the
			// contract type is declared.
			string action = "EodReport";
			var inputData = new
			{
                eodReportRequest = eodReportRequest
            };
			return base.PostData<List<EodReportRepsonse>>(inputData, action);
        }

        /// <summary>
		/// Executes slip saving
		/// </summary>
        /// <param name="slip"></param>
		/// <returns></returns>
        public bool SlipSave(Slip slip)
        {
			// A slip is saved as one object, and the outcome is the bool from PostData.
			string action = "SlipSave";
			var inputData = new
			{
                slip = slip
            };
			return base.PostData<bool>(inputData, action);
        }

        /// <summary>
		/// Processes current transaction for saving
		/// </summary>
		/// <param name="trans"></param>
		/// <returns></returns>
        public TransactionPOS TransactionSave(TransactionPOS trans)
        {
			// Saving follows the normalise-send-convert sequence used by calc, post and suspend.
			string action = "TransactionSave";

            // The caller's currency factors are rewritten before the save call.
            TenderLineCurrencyFactorDecimals(trans);

			var inputData = new
			{
                trans = trans
            };
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }



        /// <summary>
		/// Get saved saved transaction
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
        public TransactionPOS TransactionGetSaved(string id)
        {
            // Fetching a saved transaction sends only its id, so there is nothing to normalise
            // first. The reply is still converted.
            string action = "TransactionGetSaved";
            var inputData = new
            {
                id = id
            };
            var resp = base.PostData<TransactionPOS>(inputData, action);
            // Without this conversion, the decimals of the fetched transaction would hold only
            // what PostData set directly.
            ConvertStringToDecimals(resp);
            return resp;
        }

        /// <summary>
		/// Get suspendd transaction
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
        public TransactionPOS TransactionGetSuspended(string id)
        {
			// Suspended transactions are fetched the same way as saved ones: id in, converted
			// TransactionPOS out.
			string action = "TransactionGetSuspended";
			var inputData = new
			{
                id = id
            };
            var resp = base.PostData<TransactionPOS>(inputData, action);
            ConvertStringToDecimals(resp);
            return resp;
        }

        /// <summary>
        /// Gets last receipt number
        /// </summary>
        /// <param name="terminalId"></param>
        /// <returns></returns>
        public string ReceiptNumberGetLast(string terminalId)
        {
			// Returns the last receipt number as a string for the terminal, with no parsing or
			// increment done here.
			string action = "ReceiptNumberGetLast";
			var inputData = new
			{
                terminalId = terminalId
            };
			return base.PostData<string>(inputData, action);
        }


        #endregion

        #region 14.2 InventoryService


        /// <summary>
		/// Get the items which is in stock on others store or arrivning later.
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="terminalId"></param>
		/// <param name="itemId"></param>
		/// <param name="variantId"></param>
		/// <param name="arrivingInStockInDays"></param>
		/// <returns></returns>
        public List<Inventory> ItemsInStockGet(string storeId, string terminalId, string itemId, string variantId, int arrivingInStockInDays)
        {
			// arrivingInStockInDays is sent as an int beside the store, terminal, item and variant
			// ids. variantId may be passed as null or empty and is sent as is.
			string action = "ItemsInStockGet";
			var inputData = new
			{
                storeId = storeId,
                terminalId = terminalId,
                itemId = itemId,
                variantId = variantId,
                arrivingInStockInDays = arrivingInStockInDays
            };
			return base.PostData<List<Inventory>>(inputData, action);
        }

        #endregion

        #region 14.3 ItemService


        /// <summary>
        /// Check item price
        /// </summary>
        /// <param name="itemPriceCheckRequest"></param>
        /// <returns></returns>
        public ItemPriceCheckResponse ItemPriceCheck(ItemPriceCheckRequest itemPriceCheckRequest)
        {
			// The price check request is wrapped under the name "itemPriceCheckRequest", and the
			// response is returned unchanged.
			string action = "ItemPriceCheck";
			var inputData = new
			{
                itemPriceCheckRequest = itemPriceCheckRequest
            };
			return base.PostData<ItemPriceCheckResponse>(inputData, action);
        }


        #endregion

        #region 14.4 ImageService


        /// <summary>
        /// Returns image logo of printer by StoreId
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="imageSize"></param>
        /// <returns></returns>
        public ImageView ImagePrinterLogoGetByStoreId(string storeId, ImageSize imageSize)
        {
			// Fetches a printer logo for a store at the requested imageSize. The enum value is
			// placed into the anonymous object as is.
			string action = "ImagePrinterLogoGetByStoreId";
			var inputData = new
			{
                storeId = storeId,
                imageSize = imageSize
            };
			return base.PostData<ImageView>(inputData, action);
        }

        /// <summary>
		/// Returns image by id
		/// </summary>
		/// <param name="id"></param>
		/// <param name="imageSize"></param>
		/// <returns></returns>
        public ImageView ImageGetById(string id, ImageSize imageSize)
        {
			// The action name "ImageMPOSGetById" differs from the method name, so renaming the
			// method does not change which action PostData receives.
			string action = "ImageMPOSGetById";
			var inputData = new
			{
                id = id,
                imageSize = imageSize
            };
			return base.PostData<ImageView>(inputData, action);
        }

        /// <summary>
		/// Gets the imageview by itemid
		/// </summary>
		/// <param name="itemId"></param>
		/// <param name="imageSize"></param>
		/// <returns></returns>
        public ImageView ImageGetByItemId(string itemId, ImageSize imageSize)
        {
			// Returns a single ImageView for an item. ImagesGetByItemId below returns all of them.
			string action = "ImageGetByItemId";
			var inputData = new
			{
                itemId = itemId,
                imageSize = imageSize
            };
			return base.PostData<ImageView>(inputData, action);
        }

        /// <summary>
		/// Get all images on one item
		/// </summary>
		/// <param name="itemId"></param>
		/// <param name="imageSize"></param>
		/// <returns></returns>
        public List<ImageView> ImagesGetByItemId(string itemId, ImageSize imageSize)
        {
			// Same arguments as ImageGetByItemId, but the result is a list typed as List of
			// ImageView.
			string action = "ImagesGetByItemId";
			var inputData = new
			{
                itemId = itemId,
                imageSize = imageSize
            };
			return base.PostData<List<ImageView>>(inputData, action);
        }


        /// <summary>
		/// Get the imageview by itemvariant
		/// </summary>
		/// <param name="itemId"></param>
		/// <param name="variantId"></param>
		/// <param name="imageSize"></param>
		/// <param name="imageCount"></param>
		/// <returns></returns>
        public List<ImageView> ImageGetByItemVariant(string itemId, string variantId, ImageSize imageSize, int imageCount)
        {
			// imageCount is forwarded with the item, variant and size. Any limit on the list
			// length comes from the reply, not from this code.
			string action = "ImageGetByItemVariant";
			var inputData = new
			{
                itemId = itemId,
                variantId = variantId,
                imageSize = imageSize,
                imageCount = imageCount
            };
			return base.PostData<List<ImageView>>(inputData, action);
        }

        /// <summary>
		/// Returns image by Key
		/// </summary>
		/// <param name="tablename"></param>
		/// <param name="key1"></param>
		/// <param name="key2"></param>
		/// <param name="key3"></param>
		/// <param name="imageSize"></param>
		/// <param name="imageCount"></param>
		/// <returns></returns>
        public List<ImageView> ImageGetByKey(string tablename, string key1, string key2, string key3, ImageSize imageSize, int imageCount)
        {
			// Sends a table name and up to three keys. Unused keys can be left null or empty and
			// are forwarded unchanged.
			string action = "ImageGetByKey";
			var inputData = new
			{
                tablename = tablename,
                key1 = key1,
                key2 = key2,
                key3 = key3,
                imageSize = imageSize,
                imageCount = imageCount
            };
			return base.PostData<List<ImageView>>(inputData, action);
        }

        #endregion

        #region 14.5 ItemLookupService

        /// <summary>
		/// Returns the list of cross selling items associated to other itemid.
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="itemId"></param>
		/// <returns></returns>
		public List<string> ItemCrossSelling(string storeId, string itemId)
		{
			// Returns only the cross-sell item ids as strings, not full item objects.
			string action = "ItemCrossSelling";
			var inputData = new
			{
                storeId = storeId,
                itemId = itemId
            };
			return base.PostData<List<string>>(inputData, action);
		}

        /// <summary>
		/// Returns items lookup from specified publish offer id
		/// </summary>
		/// <param name="pubOfferId"></param>
		/// <param name="numberOfItems"></param>
		/// <returns></returns>
        public List<Item> ItemsGetByPublishedOfferId(string pubOfferId, int numberOfItems)
		{
			// Like ImageGetById, this uses an action string, "ItemsMPOSGetByPublishedOfferId",
			// that differs from the method name.
			string action = "ItemsMPOSGetByPublishedOfferId";
			var inputData = new
			{
                pubOfferId = pubOfferId,
                numberOfItems = numberOfItems
            };
			return base.PostData<List<Item>>(inputData, action);
		}


		#endregion

        #region 14.7 RegistrationService

        /// <summary>
		/// Executes registration
		/// </summary>
		/// <param name="terminalId"></param>
		/// <param name="deviceId"></param>
		/// <returns></returns>
		public string Registration(string terminalId, string deviceId)
		{
			// Registers a device against a terminal and returns the string result from PostData
			// directly.
			string action = "Registration";
			var inputData = new
			{
				terminalId = terminalId,
				deviceId = deviceId
			};

			return base.PostData<string>(inputData, action);
		}

        /// <summary>
		/// Extended registration - Executes registration from another product
		/// </summary>
		/// <param name="terminalId"></param>
		/// <param name="appid"></param>
		/// <param name="deviceId"></param>
		/// <returns></returns>
		public string RegistrationEx(string terminalId, string appid, string deviceId)
        {
			// Adds appid to the registration fields. Otherwise it is the same call shape as
			// Registration.
			string action = "RegistrationEx";
			var inputData = new
			{
				terminalId = terminalId,
                appid = appid,
				deviceId = deviceId
			};

			return base.PostData<string>(inputData, action);
        }

		#endregion

        #region 14.8 TerminalContactService

        /// <summary>
		/// Creates contact
		/// </summary>
		/// <param name="contact"></param>
		/// <returns></returns>
		public Contact ContactCreate(Contact contact)
		{
			// The action is "ContactMPOSCreate". The created Contact from the reply is returned,
			// not the one passed in.
			string action = "ContactMPOSCreate";
			var inputData = new
			{
				contact = contact
			};
			return base.PostData<Contact>(inputData, action);
		}


		/// <summary>
		/// Gets contact by cardid
		/// </summary>
		/// <param name="cardId"></param>
		/// <returns></returns>
		public Contact ContactGetByCardId(string cardId)
		{
			// Fetches one contact by card id. Unlike ContactSearch, no Card back-filling is done
			// on the result.
			string action = "ContactGetByCardId";
			var inputData = new
			{
				cardId = cardId
			};
			return base.PostData<Contact>(inputData, action);
		}

        /// <summary>
		/// Searches contact and optionally filters result by Search Type and maximum number of rows returned
		/// </summary>
		/// <param name="searchType"></param>
		/// <param name="search"></param>
		/// <param name="maxNumberOfRowsReturned"></param>
		/// <returns></returns>
        public List<Contact> ContactSearch(ContactSearchType searchType, string search, int maxNumberOfRowsReturned = 100)
        {
			// The search type enum is sent as its int value, and maxNumberOfRowsReturned defaults
			// to 100 when the caller omits it.
			string action = "ContactSearch";
			var inputData = new
			{
                searchType = (int)searchType,
                search = search,
                maxNumberOfRowsReturned = maxNumberOfRowsReturned
            };
            // The list from PostData is changed in place before returning.
            var cl = base.PostData<List<Contact>>(inputData, action);
            if (cl != null && cl.Count > 0)
            {
                foreach (Contact c in cl)
                {
                    // When a contact has no Card but has at least one entry in Cards, the first
                    // entry becomes Card. For example, a contact with Card null and two cards gets
                    // Cards[0]. Contacts that already have a Card keep it.
                    if (c.Card == null && c.Cards != null && c.Cards.Count > 0)
                        c.Card = c.Cards[0];
                }
            }

            // A null or empty result is returned as is, skipping the loop.
            return cl;
        }

        /// <summary>
        /// Gets contact point balance
        /// </summary>
        /// <param name="contactId"></param>
        /// <returns></returns>
        public long ContactGetPointBalance(string contactId)
        {
			// The action is "ContactMPOSGetPointBalance", and the balance is returned as a long.
			string action = "ContactMPOSGetPointBalance";
			var inputData = new
			{
				contactId = contactId
            };
			return base.PostData<long>(inputData, action);
        }
        #endregion

		#region TerminalCustomerService

        /// <summary>
        /// Mirrors ContactSearch: the enum is cast to int and the row limit defaults to 100. Unlike
        /// ContactSearch, the customer list is returned without any post-processing.
        /// </summary>
        public List<Customer> CustomerSearch(CustomerSearchType searchType, string search, int maxNumberOfRowsReturned = 100)
        {
			string action = "CustomerSearch";
			var inputData = new
			{
                searchType = (int)searchType,
                search = search,
                maxNumberOfRowsReturned = maxNumberOfRowsReturned
            };
			return base.PostData<List<Customer>>(inputData, action);
        }


		#endregion



        #region 14.10 TerminalCouponService

        /// <summary>
		/// Returns coupon by cardid
		/// </summary>
		/// <param name="cardId"></param>
		/// <returns></returns>
        public List<Coupon> CouponsGetByCardId(string cardId)
        {
			// Returns the coupon list for a card as PostData yields it.
			string action = "CouponsGetByCardId";
			var inputData = new
			{
				cardId = cardId
			};
			return base.PostData<List<Coupon>>(inputData, action);
        }

        /// <summary>
		/// Returnpublished offers by cardid and itemid
		/// </summary>
		/// <param name="cardId"></param>
		/// <param name="itemId"></param>
		/// <returns></returns>
        public List<PublishedOffer> PublishedOffersGetByCardId(string cardId, string itemId)
        {
			// itemId is sent with the card id to narrow the offers. The action name carries the
			// MPOS infix.
			string action = "PublishedOffersMPOSGetByCardId";
			var inputData = new
			{
				cardId = cardId,
                itemId = itemId
            };
			return base.PostData<List<PublishedOffer>>(inputData, action);
        }

        /// <summary>
        /// Validates and returns coupon.
        /// </summary>
        /// <param name="couponId"></param>
        /// <returns></returns>
        public CouponValidation CouponValidate(string couponId)
        {
			// Returns a CouponValidation for the id rather than a bool, so callers read the
			// outcome from that object.
			string action = "CouponValidate";
			var inputData = new
			{
				couponId = couponId
			};
			return base.PostData<CouponValidation>(inputData, action);
        }

        #endregion

        #region 14.11 TerminalHospitalityService



/// <summary>
/// Returns dining table by id.
/// </summary>
/// <param name="request"></param>
/// <returns></returns>
        public List<DiningTable> DiningTablesGetById(DiningTableRequest request)
        {
			// The request is wrapped under the name "request", and a list of dining tables comes
			// back even though the method looks up by id.
			string action = "DiningTablesGetById";
			var inputData = new
			{
				request = request,
			};
			return base.PostData<List<DiningTable>>(inputData, action);
        }

/// <summary>
/// Changes dining table status.
/// </summary>
/// <param name="request"></param>
/// <returns></returns>
        public DiningTable DiningTableChangeAction(DiningTableActionRequest request)
        {
			// Sends a table action request and returns the single DiningTable from the reply.
			string action = "DiningTableChangeAction";
			var inputData = new
			{
				request = request,
			};
			return base.PostData<DiningTable>(inputData, action);
        }


        #endregion
        #region 14.12 TerminalMenuService

        /// <summary>
		/// Returns menu line collection.
		/// </summary>
		/// <param name="storeId"></param>
		/// <param name="hospType"></param>
		/// <param name="terminalId"></param>
		/// <returns></returns>
        public MobilePOSMenu MenusPOSGet(string storeId, string hospType, string terminalId)
        {
			// Fetches the POS menu for one store, hospitality type and terminal. hospType is sent
			// as a string, not as the HospType entity from replication.
			string action = "MenusPOSGet";
			var inputData = new
			{
				storeId = storeId,
				hospType = hospType,
				terminalId = terminalId
			};
			return base.PostData<MobilePOSMenu>(inputData, action);

        }

 
        #endregion

    }
}
