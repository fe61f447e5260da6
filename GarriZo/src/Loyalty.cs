using System;
using System.Collections.Generic;
using System.Linq;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Loyalty;
using LSOmni.Contracts.Data.Loyalty.Menu;
using Environment = LSOmni.Contracts.Data.Environment;
using http = System.Net;

namespace GarriZo
{
    public partial class Loyalty : Base
    {
        /// <summary>
        /// Loyalty
        /// </summary>
        public Loyalty()
        {
            /** do not delete . needed for documentation **/
        }


        #region Single Thread Methods

        /// <summary>
        /// Get global.asax AppSettings
        /// </summary>
        /// <param name="key"></param>
        /// <param name="languageCode"></param>
        /// <returns>string</returns>
        public string AppSettingsGetByKey( AppSettingsKey key, string languageCode)
        {
            // Each call builds a new Shared over the current ConfigSettings, so a settings change
            // made between calls is picked up by the next call.
            return new Shared(ConfigSettings).AppSettingsGetByKey(key, languageCode);
        }


        /// <summary>
        /// Gets Service Version
        /// </summary>
        /// <returns>string</returns>
        public string Version()
        {
            // Returns whatever version string the service reports; nothing is cached, so every
            // call is a round trip.
            return new Shared(ConfigSettings).Version();
        }
        public Environment Environment()
        {
            // The return type is the contracts Environment type, aliased at the top of the file
            // because this method has the same name.
            return new Shared(ConfigSettings).Environment();
        }

        /// <summary>
        /// Ping
        /// </summary>
        /// <param name="timeout">time in ms</param>
        /// <returns>string</returns>
        /// <remarks>Checks the connection to the server</remarks>
        public string Ping(int timeout)
        {
            // The timeout is in milliseconds and is handed on to Shared unchanged.
            return new Shared(ConfigSettings).Ping(timeout);
        }

        /// <summary>
        /// Gets an advertisement by a specific advertisement id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="contactId"></param>
        /// <returns>Advertisement list</returns>
        public List<Advertisement> AdvertisementsGetById(string id, string contactId)
        {
            return new Shared(ConfigSettings).AdvertisementsGetById(id, contactId);
        }

        /// <summary>
        /// Gets an image by a specific image id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imageSize"></param>
        /// <returns>ImageView</returns>
        public ImageView ImageGetById(string id, ImageSize imageSize)
        {
            return new Shared(ConfigSettings).ImageGetById(id, imageSize);
        }

        /// <summary>
        /// Device registration for push notifications goes through Shared rather than PostData, so
        /// it follows Shared's request handling.
        /// </summary>
        public void PushNotificationSave(PushNotificationRequest pushNotificationRequest)
        {
            new Shared(ConfigSettings).PushNotificationSave(pushNotificationRequest);
        }

        /// <summary>
        /// Removes push registration for the given device id; this id is passed in and is not read
        /// from the stored UniqueDeviceId.
        /// </summary>
        public void PushNotificationDelete(string deviceId)
        {
            new Shared(ConfigSettings).PushNotificationDelete(deviceId);
        }

        /// <summary>
        /// Get coupons for a contact
        /// </summary>
        /// <returns>List of Coupon</returns>
        public List<Coupon> CouponsGetByContactId(string contactId, int numberOfCoupons)
        {
            // The method name must match the remote operation name exactly, since it is sent as
            // the call target.
            const string method = "CouponsGetByContactId";
            // The anonymous object's property names become the JSON argument names, so renaming a
            // parameter changes what the service receives.
            var args = new { contactId, numberOfCoupons };
            return PostData<List<Coupon>>(args, method);
        }

        /// <summary>
        /// Get a coupon by id
        /// </summary>
        /// <returns>Coupon</returns>
        public Coupon CouponGetById(string couponId)
        {
            const string method = "CouponGetById";
            var args = new { couponId };
            return PostData<Coupon>(args, method);
        }

        /// <summary>
        /// Get offers for a contact
        /// </summary>
        /// <returns>List of Offer</returns>
        public List<Offer> OffersGetByContactId(string contactId, int numberOfOffers)
        {
            const string method = "OffersGetByContactId";
            var args = new { contactId, numberOfOffers };
            return PostData<List<Offer>>(args, method);
        }

        /// <summary>
        /// Get published offers for a card
        /// </summary>
        /// <returns>List of PublishedOffer</returns>
        public List<PublishedOffer> PublishedOffersGetByCardId(string cardId, string itemId)
        {
            const string method = "PublishedOffersGetByCardId";
            var args = new { cardId, itemId };
            return PostData<List<PublishedOffer>>(args, method);
        }

        /// <summary>
        /// Get an offer by id
        /// </summary>
        /// <returns>Offer</returns>
        public Offer OfferGetById(string offerId)
        {
            const string method = "OfferGetById";
            var args = new { offerId };
            return PostData<Offer>(args, method);
        }

        /// <summary>
        /// Get notifications for a contact
        /// </summary>
        /// <returns>List of Notification</returns>
        public List<Notification> NotificationsGetByContactId(string contactId, int numberOfNotifications)
        {
            const string method = "NotificationsGetByContactId";
            var args = new { contactId, numberOfNotifications };
            return PostData<List<Notification>>(args, method);
        }

        /// <summary>
        /// Get a notification by id
        /// </summary>
        /// <returns>Notification</returns>
        public Notification NotificationGetById(string notificationId)
        {
            const string method = "NotificationGetById";
            var args = new { notificationId };
            return PostData<Notification>(args, method);
        }

        /// <summary>
        /// Update the status of notifications
        /// </summary>
        /// <returns>bool</returns>
        public bool NotificationsUpdateStatus(string contactId, List<string> notificationId, NotificationStatus notificationStatus)
        {
            const string method = "NotificationsUpdateStatus";
            // The list is sent under the singular name notificationId because the JSON key comes
            // from the parameter name.
            var args = new { contactId, notificationId, notificationStatus };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Get the count of unread notifications
        /// </summary>
        /// <returns>NotificationUnread</returns>
        public NotificationUnread NotificationCountGetUnread(string contactId, DateTime lastChecked)
        {
            const string method = "NotificationCountGetUnread";
            // The DateTime is serialized by Newtonsoft.Json with its default date format, so the
            // Kind of lastChecked affects what the service sees.
            var args = new { contactId, lastChecked };
            return PostData<NotificationUnread>(args, method);
        }

        /// <summary>
        /// Get an item by id
        /// </summary>
        /// <returns>Item</returns>
        public Item ItemGetById(string itemId)
        {
            const string method = "ItemGetById";
            var args = new { itemId };
            return PostData<Item>(args, method);
        }

        /// <summary>
        /// Get an item by barcode
        /// </summary>
        /// <returns>Item</returns>
        public Item ItemGetByBarcode(string barcode)
        {
            const string method = "ItemGetByBarcode";
            var args = new { barcode };
            return PostData<Item>(args, method);
        }

        /// <summary>
        /// Search items
        /// </summary>
        /// <returns>List of Item</returns>
        public List<Item> ItemsSearch(string search, int maxNumberOfItems, bool includeDetails)
        {
            const string method = "ItemsSearch";
            var args = new { search, maxNumberOfItems, includeDetails };
            return PostData<List<Item>>(args, method);
        }

        /// <summary>
        /// Get items for a published offer
        /// </summary>
        /// <returns>List of Item</returns>
        public List<Item> ItemsGetByPublishedOfferId(string pubOfferId, int numberOfItems)
        {
            const string method = "ItemsGetByPublishedOfferId";
            var args = new { pubOfferId, numberOfItems };
            return PostData<List<Item>>(args, method);
        }

        /// <summary>
        /// Get a page of items
        /// </summary>
        /// <returns>List of Item</returns>
        public List<Item> ItemsPage(int pageSize, int pageNumber, string itemCategoryId, string productGroupId, string search, bool includeDetails)
        {
            const string method = "ItemsPage";
            // All six values are always sent, including null ids and search text, so the service
            // decides how empty filters behave.
            var args = new { pageSize, pageNumber, itemCategoryId, productGroupId, search, includeDetails };
            return PostData<List<Item>>(args, method);
        }

        /// <summary>
        /// Get all item categories
        /// </summary>
        /// <returns>List of ItemCategory</returns>
        public List<ItemCategory> ItemCategoriesGetAll()
        {
            const string method = "ItemCategoriesGetAll";
            // An empty string is posted as the argument when the operation takes no parameters;
            // PostData handles this form for every argument-less call here.
            var args = "";
            return PostData<List<ItemCategory>>(args, method);
        }

        /// <summary>
        /// Get an item category by id
        /// </summary>
        /// <returns>ItemCategory</returns>
        public ItemCategory ItemCategoriesGetById(string itemCategoryId)
        {
            const string method = "ItemCategoriesGetById";
            var args = new { itemCategoryId };
            return PostData<ItemCategory>(args, method);
        }

        /// <summary>
        /// Get a product group by id
        /// </summary>
        /// <returns>ProductGroup</returns>
        public ProductGroup ProductGroupGetById(string productGroupId, bool includeDetails)
        {
            const string method = "ProductGroupGetById";
            var args = new { productGroupId, includeDetails };
            return PostData<ProductGroup>(args, method);
        }

        /// <summary>
        /// The shopping list calls are delegated to Shared so they follow the same path as the
        /// other Shared calls.
        /// </summary>
        public List<OneList> OneListGetByContactId(string contactId, ListType listType, bool includeLines)
        {
            return new Shared(ConfigSettings).OneListGetByContactId(contactId, listType, includeLines);
        }

        public List<OneList> OneListGetByCardId(string cardId, ListType listType, bool includeLines)
        {
            return new Shared(ConfigSettings).OneListGetByCardId(cardId, listType, includeLines);
        }

        public OneList OneListGetById(string oneListId, ListType listType, bool includeLines)
        {
            return new Shared(ConfigSettings).OneListGetById(oneListId, listType, includeLines);
        }

        public OneList OneListSave(OneList oneList)
        {
            return new Shared(ConfigSettings).OneListSave(oneList);
        }

        /// <summary>
        /// Deletion needs the list type as well as the id, so both must match the stored list.
        /// </summary>
        public void OneListDeleteById(string oneListId, ListType listType)
        {
            new Shared(ConfigSettings).OneListDeleteById(oneListId, listType);
        }

        /// <summary>
        /// Get all stores
        /// </summary>
        /// <returns>List of Store</returns>
        public List<Store> StoresGetAll()
        {
            const string method = "StoresGetAll";
            var args = "";
            return PostData<List<Store>>(args, method);
        }

        /// <summary>
        /// Get a store by id
        /// </summary>
        /// <returns>Store</returns>
        public Store StoreGetById(string storeId)
        {
            const string method = "StoreGetById";
            var args = new { storeId };
            return PostData<Store>(args, method);
        }

        /// <summary>
        /// Get stores near a location
        /// </summary>
        /// <returns>List of Store</returns>
        public List<Store> StoresGetByCoordinates(double latitude, double longitude, double maxDistance, int maxNumberOfStores)
        {
            const string method = "StoresGetByCoordinates";
            // maxDistance is passed as given; the unit is whatever the service expects.
            var args = new { latitude, longitude, maxDistance, maxNumberOfStores };
            return PostData<List<Store>>(args, method);
        }

        /// <summary>
        /// Get stores near a location that have an item in stock
        /// </summary>
        /// <returns>List of Store</returns>
        public List<Store> StoresGetbyItemInStock(string itemId, string variantId, double latitude, double longitude, double maxDistance, int maxNumberOfStores)
        {
            const string method = "StoresGetbyItemInStock";
            var args = new { itemId, variantId, latitude, longitude, maxDistance, maxNumberOfStores };
            return PostData<List<Store>>(args, method);
        }

        /// <summary>
        /// Get transaction headers for a contact
        /// </summary>
        /// <returns>List of Transaction</returns>
        public List<Transaction> TransactionHeadersGetByContactId(string contactId, int maxNumberOfTransactions)
        {
            const string method = "TransactionHeadersGetByContactId";
            var args = new { contactId, maxNumberOfTransactions };
            return PostData<List<Transaction>>(args, method);
        }

        /// <summary>
        /// Get a transaction by id
        /// </summary>
        /// <returns>Transaction</returns>
        public Transaction TransactionGetById(string storeId, string terminalId, string transactionId, bool includeLines)
        {
            const string method = "TransactionGetById";
            // includeLines is sent as the lower-case string "true" or "false", not as a JSON
            // boolean, so the service receives text here.
            var args = new { storeId, terminalId, transactionId, includeLines = includeLines.ToString().ToLower() };
            return PostData<Transaction>(args, method);
        }

        /// <summary>
        /// Search transactions of a contact
        /// </summary>
        /// <returns>List of Transaction</returns>
        public List<Transaction> TransactionsSearch(string contactId, string itemSearch, int maxNumberOfTransactions, bool includeLines)
        {
            const string method = "TransactionsSearch";
            // includeLines is sent as lower-case text, the same as in TransactionGetById.
            var args = new { contactId, itemSearch, maxNumberOfTransactions, includeLines = includeLines.ToString().ToLower() };
            return PostData<List<Transaction>>(args, method);
        }

        /// <summary>
        /// Web login, keeps the security token and device id
        /// </summary>
        /// <returns>Contact</returns>
        public Contact LoginWeb(string userName, string password)
        {
            const string method = "LoginWeb";
            var args = new { userName, password };
            // If the response or its Device is null, the next line throws a NullReferenceException
            // before any token is stored.
            var contact = PostData<Contact>(args, method);
            // A blank or whitespace token is stored as an empty string, so later code never sees
            // null here.
            SecurityToken = string.IsNullOrWhiteSpace(contact.Device.SecurityToken) ? "" : contact.Device.SecurityToken;
            // LoginWeb takes the device id from the response, unlike Login, which keeps the id the
            // caller passed.
            UniqueDeviceId = contact.Device.Id;
            // The values are copied into ConfigStatic so that later calls, including new Shared
            // instances, send the same token and device id.
            ConfigStatic.UniqueDeviceId = UniqueDeviceId;
            ConfigStatic.SecurityToken = SecurityToken;
            return contact;
        }

        /// <summary>
        /// Login, keeps the security token and device id
        /// </summary>
        /// <returns>Contact</returns>
        public Contact Login(string userName, string password, string deviceId)
        {
            const string method = "Login";
            var args = new { userName, password, deviceId };
            var contact = PostData<Contact>(args, method);
            SecurityToken = string.IsNullOrWhiteSpace(contact.Device.SecurityToken) ? "" : contact.Device.SecurityToken;
            // The caller's deviceId is kept, not the one in the response.
            UniqueDeviceId = deviceId;
            ConfigStatic.UniqueDeviceId = deviceId;
            ConfigStatic.SecurityToken = SecurityToken;
            return contact;
        }

        /// <summary>
        /// Logout
        /// </summary>
        /// <returns>bool</returns>
        public bool Logout(string userName, string deviceId)
        {
            const string method = "Logout";
            var args = new { userName, deviceId };
            // Logout does not clear SecurityToken or UniqueDeviceId; the stored values remain
            // until the next login.
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Create a contact, keeps the security token
        /// </summary>
        /// <returns>Contact</returns>
        public Contact ContactCreate(Contact contact)
        {
            const string method = "ContactCreate";
            var args = new { contact };
            // A null Device in the response makes the next line throw.
            var created = PostData<Contact>(args, method);
            // Only ConfigStatic gets the new token; the instance SecurityToken and UniqueDeviceId
            // are left unchanged.
            ConfigStatic.SecurityToken = string.IsNullOrWhiteSpace(created.Device.SecurityToken) ? "" : created.Device.SecurityToken;
            return created;
        }

        /// <summary>
        /// Update a contact
        /// </summary>
        /// <returns>Contact</returns>
        public Contact ContactUpdate(Contact contact)
        {
            const string method = "ContactUpdate";
            var args = new { contact };
            return PostData<Contact>(args, method);
        }

        /// <summary>
        /// Get a contact by id
        /// </summary>
        /// <returns>Contact</returns>
        public Contact ContactGetById(string contactId)
        {
            const string method = "ContactGetById";
            var args = new { contactId };
            return PostData<Contact>(args, method);
        }

        /// <summary>
        /// Get a contact by alternate id
        /// </summary>
        /// <returns>Contact</returns>
        public Contact ContactGetByAlternateId(string alternateId)
        {
            const string method = "ContactGetByAlternateId";
            var args = new { alternateId };
            return PostData<Contact>(args, method);
        }

        /// <summary>
        /// Change password
        /// </summary>
        /// <returns>bool</returns>
        public bool ChangePassword(string userName, string newPassword, string oldPassword)
        {
            const string method = "ChangePassword";
            var args = new { userName, newPassword, oldPassword };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Reset pin
        /// </summary>
        /// <returns>bool</returns>
        public bool ResetPin(string contactId, string newPin)
        {
            const string method = "ResetPin";
            var args = new { contactId, newPin };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Reset password with a reset code
        /// </summary>
        /// <returns>bool</returns>
        public bool ResetPassword(string userNameOrEmail, string resetCode, string newPassword)
        {
            const string method = "ResetPassword";
            var args = new { userNameOrEmail, resetCode, newPassword };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Forgot password
        /// </summary>
        /// <returns>bool</returns>
        public bool ForgotPassword(string userNameOrEmail)
        {
            const string method = "ForgotPassword";
            var args = new { userNameOrEmail };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Forgot password with own reset code and e-mail text
        /// </summary>
        /// <returns>bool</returns>
        public bool ForgotPasswordEx(string userNameOrEmail, string resetCode, string emailSubject, string emailBody)
        {
            const string method = "ForgotPasswordEx";
            var args = new { userNameOrEmail, resetCode, emailSubject, emailBody };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Forgot password for device
        /// </summary>
        /// <returns>bool</returns>
        public bool ForgotPasswordForDevice(string userNameOrEmail)
        {
            const string method = "ForgotPasswordForDevice";
            var args = new { userNameOrEmail };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Add a card to a contact
        /// </summary>
        /// <returns>double</returns>
        public double ContactAddCard(string contactId, string cardId)
        {
            const string method = "ContactAddCard";
            var args = new { contactId, cardId };
            // The service's reply is read as a double.
            return PostData<double>(args, method);
        }

        /// <summary>
        /// Save device information
        /// </summary>
        /// <returns>bool</returns>
        public bool DeviceSave(string deviceId, string deviceFriendlyName, string platform, string osVersion, string manufacturer, string model)
        {
            const string method = "DeviceSave";
            var args = new { deviceId, deviceFriendlyName, platform, osVersion, manufacturer, model };
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Get point balance of a contact
        /// </summary>
        /// <returns>long</returns>
        public long ContactGetPointBalance(string contactId)
        {
            const string method = "ContactGetPointBalance";
            var args = new { contactId };
            return PostData<long>(args, method);
        }

        /// <summary>
        /// Get point rate
        /// </summary>
        /// <returns>decimal</returns>
        public decimal GetPointRate()
        {
            const string method = "GetPointRate";
            // An empty anonymous object serializes to {}, unlike the empty string used by the
            // other argument-less calls.
            var args = new { };
            return PostData<decimal>(args, method);
        }

        /// <summary>
        /// Get all schemes
        /// </summary>
        /// <returns>List of Scheme</returns>
        public List<Scheme> SchemesGetAll()
        {
            const string method = "SchemesGetAll";
            var args = "";
            return PostData<List<Scheme>>(args, method);
        }

        /// <summary>
        /// Get an account by id
        /// </summary>
        /// <returns>Account</returns>
        public Account AccountGetById(string accountId)
        {
            const string method = "AccountGetById";
            var args = new { accountId };
            return PostData<Account>(args, method);
        }

        /// <summary>
        /// ProfileGetAll
        /// </summary>
        /// <returns>Profile list</returns>
        public List<Profile> ProfilesGetAll()
        {
            const string method = "ProfilesGetAll";
            var args = "";
            return PostData<List<Profile>>(args, method);
        }

        /// <summary>
        /// Get a list of profiles for a contact
        /// </summary>
        /// <param name="contactId"></param>
        /// <returns></returns>
        public List<Profile> ProfilesGetByContactId(string contactId)
        {
            const string method = "ProfilesGetByContactId";
            var args = new { contactId };
            return PostData<List<Profile>>(args, method);
        }

        /// <summary>
        /// BasketCalc
        /// </summary>
        /// <returns>BasketCalcResponse</returns>
        public BasketCalcResponse BasketCalc(BasketCalcRequest basketRq)
        {
            const string method = "BasketCalc";
            var args = new { basketRq };
            return PostData<BasketCalcResponse>(args, method);
        }

        /// <summary>
        ///  Send a post sale basket to the NST
        /// </summary>
        /// <returns></returns>
        public BasketPostSaleResponse BasketPostSale(BasketPostSaleRequest basketRq)
        {
            const string method = "BasketPostSale";
            var args = new { basketRq };
            return PostData<BasketPostSaleResponse>(args, method);
        }

        public OrderStatusResponse OrderStatusCheck(string transactionId)
        {
            const string method = "OrderStatusCheck";
            var args = new { transactionId };
            return PostData<OrderStatusResponse>(args, method);
        }

        public string OrderCancel(string transactionId)
        {
            const string method = "OrderCancel";
            var args = new { transactionId };
            return PostData<string>(args, method);
        }
        
        /// <summary>
        /// Search 
        /// </summary>
        /// <returns>SearchRs</returns>
        public SearchRs Search(string contactId, string search, SearchType searchTypes)
        {
            const string method = "Search";
            // The enum is sent as its integer value, so combined flag values go over as one
            // number.
            var args = new { contactId, search, searchTypes = (int)searchTypes };
            return PostData<SearchRs>(args, method);
        }

        /// <summary>
        /// Get mobile menu by specific id and version from the service
        /// </summary>
        /// <returns>MobileMenu</returns>
        public MobileMenu MenusGetAll(string id, string lastVersion)
        {
            const string method = "MenusGetAll";
            var args = new { id, lastVersion };
            // lastVersion is passed so the service can compare it against the current menu
            // version.
            return PostData<MobileMenu>(args, method);
        }

        #endregion Single Thread Methods
    }
}
