/*
 * Exposes backend ecommerce and loyalty operations as typed C# methods. Most methods copy their
 * arguments into an anonymous object and hand it to the inherited PostData<T>, together with a
 * name string that always equals the method's own name, and return whatever comes back as T. Eight
 * methods instead build a fresh Shared from ConfigSettings on each call and forward to it. Login,
 * LoginWeb and ContactCreate are the only methods that change state: they store the returned
 * device security token, and the two login methods also store the device id, on this object and in
 * ConfigStatic. Methods are grouped into order, replication and recommendation regions.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Loyalty;
using LSOmni.Contracts.Data.POS;
using LSOmni.Contracts.Data.Loyalty.Replication;

namespace GarriZo
{
    /// <summary>
    /// Declares no fields of its own, so the per-object state is what Base provides:
    /// ConfigSettings, PostData, SecurityToken and UniqueDeviceId are all inherited. Only the login
    /// methods write to that state.
    /// </summary>
    public class Ecommerce:Base
    {
        /// <summary>
        /// Body is empty, so any setup comes from the implicit call to Base's parameterless
        /// constructor, including whatever ConfigSettings holds when the Shared-backed methods read
        /// it.
        /// </summary>
        public Ecommerce() { }

        #region Order services

   
        /// <summary>
        /// Forwards the key and language code to Shared unchanged, with no check on either here.
        /// </summary>
        public string AppSettingsGetByKey(
            LSOmni.Contracts.Data.AppSettingsKey key, 
            string languageCode)
        {
            // A new Shared is built from the current ConfigSettings on every call and is not
            // cached. If ConfigSettings is replaced between calls, the next call uses the new
            // value. Version, Environment, Ping, ImageGetById and the three OneList methods follow
            // the same pattern.
            var shared = new Shared(this.ConfigSettings);
            
            return  shared.AppSettingsGetByKey(key, languageCode);
        }
        
        
        /// <summary>
        /// Returns Shared's version string as it is.
        /// </summary>
        public string Version()
        {
            var shared = new Shared(this.ConfigSettings);

            return shared.Version();
        }
        
        /// <summary>
        /// The return type is written in full because the System namespace, also imported, has its
        /// own Environment class, so the short name would be ambiguous.
        /// </summary>
        public LSOmni.Contracts.Data.Environment Environment()
        {
            var shared = new Shared(this.ConfigSettings);
             
            return shared.Environment();
           
        }
        
        /// <summary>
        /// The timeout is passed through untouched, and its unit and handling belong to Shared.
        /// </summary>
        public string Ping(int timeout)
        {
            var shared = new Shared(this.ConfigSettings);
            return shared.Ping(timeout);
        }
       
        /// <summary>
        /// Passes the image id and the requested ImageSize enum value straight to Shared.
        /// </summary>
        public  ImageView ImageGetById(
            string id, 
            LSOmni.Contracts.Data.ImageSize imageSize)
        {
            var shared = new Shared(this.ConfigSettings);
            return  shared.ImageGetById(id, imageSize);
        }
       
        /// <summary>
        /// Neither cardId nor itemId is checked here, so null or empty values reach PostData as
        /// they are.
        /// </summary>
        public  List<PublishedOffer> PublishedOffersGetByCardId(
            string cardId, 
            string itemId)
        {
            var methodName = "PublishedOffersGetByCardId"; 
            
            var postData = new
            {
                cardId = cardId,
                itemId = itemId
            };

            return this.PostData<List<PublishedOffer>>(postData, methodName);
        }
        
        
        
        /// <summary>
        /// numberOfNotifications has no range check, so zero or a negative count is passed on
        /// unchanged.
        /// </summary>
        public  List<Notification> NotificationsGetByContactId(
            string contactId, 
            int numberOfNotifications)
        {
            var methodName = "NotificationsGetByContactId"; 
            
            var postData = new
            {
                contactId = contactId,
                numberOfNotifications = numberOfNotifications
            };

            return this.PostData<List<Notification>>(postData, methodName);
        }
        
      
        /// <summary>
        /// The whole list of ids goes under the singular property name notificationId. Keep that
        /// name as it is even though it holds several ids. The status is passed as the
        /// NotificationStatus enum value, not as text.
        /// </summary>
        public  bool NotificationsUpdateStatus(
            string contactId, 
            List<string>notificationId, 
            NotificationStatus notificationStatus)
        {
            var methodName = "NotificationsUpdateStatus"; 
            
            var postData = new
            {
                contactId = contactId,
                notificationId = notificationId,
                notificationStatus = notificationStatus
            };

            return this.PostData<bool>(
                postData,
                methodName);
        }
        
     
        
        
        /// <summary>
        /// Delegates to Shared with all three arguments. Whether lines are included is decided by
        /// the includeLines flag, passed as a plain bool.
        /// </summary>
        public List<OneList> OneListGetByContactId(
            string contactId, 
            ListType listType,
            bool includeLines)
        {
            
            
            var shared = new Shared(this.ConfigSettings);
         
            return shared.OneListGetByContactId(
                contactId,
                listType,
                includeLines);
        }        
        
        
       

        /// <summary>
        /// Hands the list to Shared and returns Shared's result to the caller.
        /// </summary>
        public  OneList OneListSave(OneList oneList)
        {
            var shared = new Shared(this.ConfigSettings);

            return shared.OneListSave(oneList);
        }
        
        /// <summary>
        /// Returns nothing, so a failed delete can only surface as an exception thrown from Shared.
        /// </summary>
        public  void OneListDeleteById(
            string oneListId, 
            ListType listType)
        {
            
            var shared = new Shared(this.ConfigSettings);

            shared.OneListDeleteById(oneListId,listType);
        }

       
        public List<Store> StoresGetAll()
        {
            var methodName = "StoresGetAll";
            
            // The payload is an empty string here, as in SchemesGetAll, ProfilesGetAll,
            // GetShippingAgents and RecommendedActive. GetPointRate sends an empty anonymous
            // object instead. These two forms reach PostData as different values, so keep each one
            // as written.
            var postData = "";

           
            return this.PostData<List<Store>>(postData, methodName);
        }
        
        
        /// <summary>
        /// Sends the single storeId property and returns one Store, not a list.
        /// </summary>
        public  Store StoreGetById(string storeId)
        {
            var methodName = "StoreGetById"; 
            var postData = new
            {
                storeId = storeId
            };

            return this.PostData<Store>(postData, methodName);
        }
        
        
        
        
        /// <summary>
        /// The payload lists latitude before longitude. Neither maxDistance nor maxNumberOfStores
        /// is validated here, so a zero or negative limit is passed on unchanged.
        /// </summary>
        public List<Store> StoresGetByCoordinates(
            double latitude, 
            double longitude, 
            double maxDistance,
            int maxNumberOfStores)
        {
            var methodName = "StoresGetByCoordinates"; 
            
            var postData = new
            {
                latitude = latitude,
                longitude = longitude,
                maxDistance = maxDistance,
                maxNumberOfStores = maxNumberOfStores
            };

            return this.PostData<List<Store>>(postData, methodName);
        }
        
        
        /// <summary>
        /// The lowercase "by" in the name is deliberate: the string below must match it exactly.
        /// This sends the same four location fields as StoresGetByCoordinates, with itemId and
        /// variantId added in front.
        /// </summary>
        public List<Store> StoresGetbyItemInStock(
            string itemId, 
            string variantId, 
            double latitude, 
            double longitude,
            double maxDistance,
            int maxNumberOfStores)
        {
            var methodName = "StoresGetbyItemInStock"; 
            
            var postData = new
            {
                itemId = itemId,
                variantId = variantId,
                latitude = latitude,
                longitude = longitude,
                maxDistance = maxDistance,
                maxNumberOfStores = maxNumberOfStores
            };

            return this.PostData<List<Store>>(postData, methodName);
        }
        
       
        
        
        
      
        /// <summary>
        /// Sends the contact id and a count limit. The count is passed through without any bounds
        /// check.
        /// </summary>
        public  List<Transaction> TransactionHeadersGetByContactId(
            string contactId, 
            int maxNumberOfTransactions)
        {
            var methodName = "TransactionHeadersGetByContactId"; 
            
            var postData = new
            {
                contactId = contactId,
                maxNumberOfTransactions = maxNumberOfTransactions
            };

            return this.PostData<List<Transaction>>(postData, methodName);
        }
        
        
        
        
        
        /// <summary>
        /// Identifies one transaction by the combination of store, terminal and transaction id,
        /// with all three sent together.
        /// </summary>
        public  Transaction TransactionGetById(
 
            string storeId, 
            string terminalId, 
            string transactionId,
            bool includeLines ) 
        {
            var methodName = "TransactionGetById"; 
            
            // Unlike every other bool parameter in this class, includeLines is turned into
            // lowercase text first. For true, ToString gives "True" and ToLower makes it "true";
            // false becomes "false". The payload therefore carries a string, not a bool.
            var postData = new
            {
                storeId = storeId,
                terminalId = terminalId,
                transactionId = transactionId,
                includeLines = includeLines.ToString().ToLower()
            };

            return this.PostData<Transaction>(postData, methodName);
        }
        
       
        /// <summary>
        /// Web login with no caller-supplied device id. The device identity is taken from the
        /// response instead.
        /// </summary>
        public  Contact LoginWeb(string userName, string password)
        {
            var methodName = "LoginWeb"; 
            
            var postData = new
            {
                userName = userName,
                password = password
            };

            // The response must be non-null and carry a Device. Otherwise the next statement
            // throws NullReferenceException before any state has changed.
            var contact= this.PostData<Contact>(postData, methodName);

            // A null, empty or whitespace-only token, such as "   ", is stored as "", so
            // SecurityToken is never null after this line.
            SecurityToken = (String.IsNullOrWhiteSpace(contact.Device.SecurityToken)) ? "" : contact.Device.SecurityToken;

            // The device id comes from the response here. Login, by contrast, keeps the id the
            // caller passed in.
            UniqueDeviceId= contact.Device.Id;

            // Both values are also copied to ConfigStatic, after the instance fields are set. Code
            // that reads ConfigStatic instead of this object then sees the same login.
            ConfigStatic.UniqueDeviceId = UniqueDeviceId;
            ConfigStatic.SecurityToken = SecurityToken;
  
            return contact;

        }
        
        /// <summary>
        /// Same flow as LoginWeb, except that the caller names the device being logged in.
        /// </summary>
        public  Contact Login(
            string userName, 
            string password,
            string deviceId)
        {
            var methodName = "Login"; 
            var postData = new
            {
                userName = userName,
                password = password,
                deviceId = deviceId
            };

            // As in LoginWeb, a response without a Device makes the token read below throw before
            // anything is stored.
            var contact= this.PostData<Contact>(postData, methodName);

            // Uses the same blank-to-empty rule as LoginWeb, so a whitespace token becomes "".
            SecurityToken = (String.IsNullOrWhiteSpace(contact.Device.SecurityToken)) ? "" : contact.Device.SecurityToken;

            // Stores the caller's deviceId, not contact.Device.Id. If the two differ, the id sent
            // in the request is the one kept.
            UniqueDeviceId= deviceId;

            // ConfigStatic receives deviceId directly, which is the same value just assigned to
            // UniqueDeviceId.
            ConfigStatic.UniqueDeviceId = deviceId;
            ConfigStatic.SecurityToken = SecurityToken;

            return contact;
        }
        
        /// <summary>
        /// SecurityToken, UniqueDeviceId and their ConfigStatic copies are left untouched. Any
        /// clearing after a successful logout has to be done by the caller.
        /// </summary>
        public bool Logout(string userName, string deviceId)
        {
            var methodName = "Logout"; 
            var postData = new
            {
                userName = userName,
                deviceId = deviceId

            };

            return this.PostData<bool>(postData, methodName);
        }
        
        /// <summary>
        /// The new contact is nested under a property named contact rather than sent as the root
        /// object. ContactUpdate does the same.
        /// </summary>
        public Contact ContactCreate(Contact contact)
        {
            var methodName = "ContactCreate"; 
            
            var postData = new
            {
                contact = contact

            };

           // The returned contact must carry a Device, or the token read on the next statement
           // throws.
           var newContact = this.PostData<Contact>(postData, methodName);

            // Only ConfigStatic.SecurityToken is set, using the same blank-to-empty rule as login.
            // The instance SecurityToken and both device id values keep their earlier contents.
            ConfigStatic.SecurityToken = (String.IsNullOrWhiteSpace(newContact.Device.SecurityToken)) ? "" : newContact.Device.SecurityToken;

            return newContact;
        
        }
        
        /// <summary>
        /// Returns the contact produced by PostData. No login state is touched, even if the
        /// contact's device data changed.
        /// </summary>
        public Contact ContactUpdate(Contact contact)
        {
            var methodName = "ContactUpdate"; 
            
            var postData = new
            {
                contact = contact
            };

            return this.PostData<Contact>(postData, methodName);
        }
        
       
        
        /// <summary>
        /// Looks a contact up by its primary id, sent as the single contactId property.
        /// </summary>
        public Contact ContactGetById(string contactId)
        {
            var methodName = "ContactGetById"; 
            
            var postData = new
            {
                contactId = contactId
            };

            return this.PostData<Contact>(postData, methodName);
        }
        
        
        /// <summary>
        /// Same lookup shape as ContactGetById, but keyed by alternateId.
        /// </summary>
        public Contact ContactGetByAlternateId(string alternateId)
        {
            var methodName = "ContactGetByAlternateId"; 
            var postData = new
            {
                alternateId = alternateId
            };

            return this.PostData<Contact>(postData, methodName);
        }
        
        
        /// <summary>
        /// The parameter order is userName, newPassword, oldPassword, so positional callers must
        /// pass the new password before the old one.
        /// </summary>
        public bool ChangePassword(
            string userName, 
            string newPassword, 
            string oldPassword)
        {
            var methodName = "ChangePassword"; 
            
            var postData = new
            {
                userName = userName,
                newPassword = newPassword,
                oldPassword = oldPassword
            };

            return this.PostData<bool>(postData, methodName);
        }
        
        
        /// <summary>
        /// Sends the user name or email, the reset code and the new password together. The bool
        /// result is passed through from PostData as it is.
        /// </summary>
        public bool ResetPassword(
            string userNameOrEmail, 
            string resetCode, 
            string newPassword)
        {
            var methodName = "ResetPassword"; 
            var postData = new
            {
                userNameOrEmail = userNameOrEmail,
                resetCode = resetCode,
                newPassword = newPassword
            };

            return this.PostData<bool>(postData, methodName);
        }
        
        
        /// <summary>
        /// Sends only the user name or email. The overload below also takes a reset code and email
        /// text.
        /// </summary>
        public bool ForgotPassword(string userNameOrEmail)
        {
            var methodName = "ForgotPassword"; 
            
            var postData = new
            {
                userNameOrEmail = userNameOrEmail
            };

            return this.PostData<bool>(postData, methodName);
        }
        
        
        /// <summary>
        /// Extends ForgotPassword with a caller-supplied reset code plus the subject and body text.
        /// All four are forwarded without any check.
        /// </summary>
        public bool ForgotPasswordEx(
            string userNameOrEmail, 
            string resetCode, 
            string emailSubject, 
            string emailBody)
        {
            var methodName = "ForgotPasswordEx"; 
            
            var postData = new
            {
                userNameOrEmail = userNameOrEmail,
                resetCode = resetCode,
                emailSubject = emailSubject,
                emailBody = emailBody
            };
            
            return this.PostData<bool>(postData, methodName);
            
            
        }
        
        
        
       
        
        
        
        /// <summary>
        /// The balance comes back as a long, so point amounts are whole numbers in this API.
        /// </summary>
        public  long ContactGetPointBalance(string contactId)
        {
            var methodName = "ContactGetPointBalance"; 
            var postData = new
            {
                contactId = contactId
            };

            return this.PostData<long>(postData, methodName);
           
        }
        
        /// <summary>
        /// The payload is an empty anonymous object, not the empty string the other argument-free
        /// calls use. The rate is returned as a decimal.
        /// </summary>
        public  decimal GetPointRate()
        {
            var methodName = "GetPointRate"; 
            
            var postData = new
            {
            };

            return this.PostData<decimal>(postData, methodName);
        }
        
        
        /// <summary>
        /// Takes no arguments and sends an empty string as the payload.
        /// </summary>
        public List<Scheme> SchemesGetAll()
        {
            var methodName = "SchemesGetAll";

            var postData = "";

            return this.PostData<List<Scheme>>(postData, methodName);

        }
        
        
        /// <summary>
        /// Sends the single accountId property, written on one line.
        /// </summary>
        public Account AccountGetById(string accountId)
        {
            var methodName = "AccountGetById";

            var postData = new {  accountId= accountId};

            return this.PostData<Account>(postData, methodName);

        }
        
        
        
        
        /// <summary>
        /// Same empty-string payload pattern as SchemesGetAll.
        /// </summary>
        public List<Profile> ProfilesGetAll()
        {
            var methodName = "ProfilesGetAll";

            var postData = "";

            return this.PostData<List<Profile>>(postData, methodName);
        }
        
        /// <summary>
        /// Returns the profiles linked to one contact, sent under contactId.
        /// </summary>
        public List<Profile> ProfilesGetByContactId(string contactId)
        {
            var methodName = "ProfilesGetByContactId";
            var postData = new { contactId = contactId };
            
            return this.PostData<List<Profile>>(postData, methodName);
        }
        
        
        /// <summary>
        /// The request is nested under a property named basketRq rather than sent as the root
        /// object. BasketPostSale reuses that same property name for its own request type.
        /// </summary>
        public BasketCalcResponse BasketCalc(BasketCalcRequest basketRq)
        {
            var methodName = "BasketCalc"; 
            var postData = new
            {
                basketRq = basketRq
                
            };

            return this.PostData<BasketCalcResponse>(postData, methodName);
        }
        
      
        
        /// <summary>
        /// Same wrapping as BasketCalc, but it posts a BasketPostSaleRequest and expects a
        /// BasketPostSaleResponse.
        /// </summary>
        public BasketPostSaleResponse BasketPostSale(BasketPostSaleRequest basketRq)
        {
            var methodName = "BasketPostSale"; 
            
            var postData = new
            {
                basketRq = basketRq
                
            };

            return this.PostData<BasketPostSaleResponse>(postData, methodName);
        }
        
        
        /// <summary>
        /// Sends only the transaction id and returns the status object as PostData yields it.
        /// </summary>
        public OrderStatusResponse OrderStatusCheck(
            string transactionId)
        {
            var methodName = "OrderStatusCheck"; 
            var postData = new
            {
                transactionId = transactionId
                
            };

            return this.PostData<OrderStatusResponse>(postData, methodName);
        }
        
        
        /// <summary>
        /// Returns a plain string, not a bool or a response object, so callers must read the
        /// outcome from that text.
        /// </summary>
        public string OrderCancel(string transactionId)
        {
            var methodName = "OrderCancel"; 
            var postData = new
            {
                transactionId = transactionId
                
            };

            return this.PostData<string>(postData, methodName);
        }       
        
        /// <summary>
        /// Fetches one item by itemId and returns it as an Item.
        /// </summary>
        public Item ItemGetById(string itemId)
        {
            var methodName = "ItemGetById"; 
            var postData = new
            {
                itemId = itemId
            };

            return this.PostData<Item>(postData, methodName);
        }
        
        /// <summary>
        /// Both the method and its name string carry the Response suffix. The string must stay
        /// exactly ItemPriceCheckResponse for the two to match.
        /// </summary>
        public ItemPriceCheckResponse ItemPriceCheckResponse(
            ItemPriceCheckRequest itemPriceCheckRequest)
        {
           var methodName = "ItemPriceCheckResponse"; 
            
            var postData = new
            {
                itemPriceCheckRequest = itemPriceCheckRequest
            };

            return this.PostData<ItemPriceCheckResponse>(postData, methodName);
        }
        
        
        
        /// <summary>
        /// Sends store, terminal, item and variant ids, plus a day count given as an int. The day
        /// count is passed through without a range check.
        /// </summary>
        public List<Inventory> ItemsInStockGet(
            string storeId, 
            string terminalId,
            string itemId, 
            string variantId, 
            int arrivingInStockInDays)
        {
            var methodName = "ItemsInStockGet"; 

            var postData = new
            {
                storeId = storeId, 
                terminalId = terminalId,
                itemId = itemId,
                variantId = variantId,
                arrivingInStockInDays = arrivingInStockInDays
            };
            
            
            
            return this.PostData<List<Inventory>>(postData, methodName);
        }
        
        
        
      
        /// <summary>
        /// Wraps the availability request under a property named request. Both order-creation
        /// methods below use that same property name.
        /// </summary>
        public  List<OrderLineAvailability> OrderAvailabilityCheck(
            OrderAvailabilityRequest request)
        {
            
            var methodName = "OrderAvailabilityCheck"; 

            
            var postData = new
            {
                request = request
            };
            
            
            
            return this.PostData<List<OrderLineAvailability>>(postData, methodName);
        }
        
        
        /// <summary>
        /// Reports success only as the bool that PostData returns. No order id or object comes back
        /// from this call.
        /// </summary>
        public bool OrderCreateClickCollect(
            OrderClickCollect request)
        {

            var methodName = "OrderCreateClickCollect";  

            
            var postData = new
            {
                request = request
            };
            
            
            
            return this.PostData<bool>(postData, methodName);
            
  
        }
        
        /// <summary>
        /// The Order type is written in full, so it always refers to the Loyalty Order whatever
        /// else of that name is in scope.
        /// </summary>
        public bool OrderCreate(
            LSOmni.Contracts.Data.Loyalty.Order request)
        {
            var methodName = "OrderCreate";  

            var postData = new
            {
                request = request
            };
            
            return this.PostData<bool>(postData, methodName);
        }
        
        
        
        /// <summary>
        /// Wraps the criteria under searchRequest and returns a list of click-and-collect orders.
        /// </summary>
        public List<OrderClickCollect> OrderSearchClickCollect(
            OrderSearchRequest searchRequest)
        {
            var methodName = "OrderSearchClickCollect"; 
            
            var postData = new
            {
                searchRequest = searchRequest
            };
            
            
            return this.PostData<List<OrderClickCollect>>(postData, methodName);
        }
        
      
        /// <summary>
        /// The id is a Guid rather than a string, unlike the other order calls, and is sent under
        /// the property name id.
        /// </summary>
        public  bool OrderConfirmPayRequest(System.Guid id)
        {
            var methodName = "OrderConfirmPayRequest";  

            
            var postData = new
            {
                id = id
            };
            
            
            
            return this.PostData<bool>(postData, methodName);
        }
      
        /// <summary>
        /// Takes no arguments and sends an empty string, like StoresGetAll.
        /// </summary>
        public  ShippingAgents GetShippingAgents()
        {
            var methodName = "GetShippingAgents";

            var postData = "";

            return this.PostData<ShippingAgents>(postData, methodName);
 
        }
        #endregion
        #region Replication services
        /// <summary>
        /// Every replication method in this region sends the caller's ReplRequest under a property
        /// named replRequest. They differ only in the name string and the response type. No request
        /// or response is kept on this object between calls.
        /// </summary>
        public ReplBarcodeResponse ReplEcommBarcodes(ReplRequest replRequest)
        {
            var methodName = "ReplEcommBarcodes";
            
            var postData = new
            {
               replRequest = replRequest
            };
            
            return this.PostData<ReplBarcodeResponse>(postData, methodName);
  
        }
       
        /// <summary>
        /// Same replRequest wrapping, returning extended variant data.
        /// </summary>
        public ReplExtendedVariantResponse ReplEcommExtendedVariants(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommExtendedVariants";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplExtendedVariantResponse>(postData, methodName);

        }
        
        /// <summary>
        /// Same wrapping, returning item category data.
        /// </summary>
        public ReplItemCategoryResponse ReplEcommItemCategories(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommItemCategories";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplItemCategoryResponse>(postData, methodName);

        }
        
        /// <summary>
        /// Same wrapping, returning item replication data as a ReplItemResponse.
        /// </summary>
        public ReplItemResponse ReplEcommItems(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommItems";

            var postData = new
            {
                replRequest = replRequest
            };
            
            return this.PostData<ReplItemResponse>(postData, methodName);

  
        }
        
        /// <summary>
        /// Same wrapping, returning product group data.
        /// </summary>
        public ReplProductGroupResponse ReplEcommProductGroups(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommProductGroups";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplProductGroupResponse>(postData, methodName);


        }
        
        /// <summary>
        /// Store replication. This is separate from the StoresGetAll and StoreGetById lookups
        /// above.
        /// </summary>
        public ReplStoreResponse ReplEcommStores(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommStores";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplStoreResponse>(postData, methodName);

  
        }
        
        /// <summary>
        /// Returns units of measure tied to items. ReplEcommUnitOfMeasures below returns the units
        /// themselves.
        /// </summary>
        public ReplItemUOMResponse ReplEcommItemUnitOfMeasures(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommItemUnitOfMeasures";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplItemUOMResponse>(postData, methodName);


 

  
        }
        
        
        /// <summary>
        /// Returns the unit of measure definitions, with the same wrapping as the other replication
        /// calls.
        /// </summary>
        public ReplUnitOfMeasureResponse ReplEcommUnitOfMeasures(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommUnitOfMeasures";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplUnitOfMeasureResponse>(postData, methodName);


  
        }
        
        
        /// <summary>
        /// Returns currencies. Their rates come from ReplEcommCurrencyRate below.
        /// </summary>
        public ReplCurrencyResponse ReplEcommCurrency(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommCurrency";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplCurrencyResponse>(postData, methodName);


        }
        
        /// <summary>
        /// Returns currency rates, using the same ReplRequest shape.
        /// </summary>
        public ReplCurrencyRateResponse ReplEcommCurrencyRate(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommCurrencyRate";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplCurrencyRateResponse>(postData, methodName);

  
        }

         /// <summary>
         /// Same wrapping, returning item variant registrations.
         /// </summary>
         public ReplItemVariantRegistrationResponse ReplEcommItemVariantRegistrations(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommItemVariantRegistrations";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplItemVariantRegistrationResponse>(postData, methodName);

  
        }

        /// <summary>
        /// Same wrapping, returning replicated price data as a ReplPriceResponse.
        /// </summary>
        public ReplPriceResponse ReplEcommPrices(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommPrices";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplPriceResponse>(postData, methodName);
        }       
        
        /// <summary>
        /// Returns image records. The links between images and other records come from
        /// ReplEcommImageLinks.
        /// </summary>
        public ReplImageResponse ReplEcommImages(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommImages";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplImageResponse>(postData, methodName);

  
        }
        
        /// <summary>
        /// Returns image link records, with the same replRequest property.
        /// </summary>
        public ReplImageLinkResponse ReplEcommImageLinks(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommImageLinks";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplImageLinkResponse>(postData, methodName);
        }
        
        /// <summary>
        /// Same wrapping, returning vendor data.
        /// </summary>
        public ReplVendorResponse ReplEcommVendor(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommVendor";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplVendorResponse>(postData, methodName);

        
        }

        /// <summary>
        /// Returns vendor-to-item mappings, with the same replRequest wrapping.
        /// </summary>
        public ReplVendorItemMappingResponse ReplEcommVendorItemMapping(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommVendorItemMapping";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplVendorItemMappingResponse>(postData, methodName);

  
        }

        /// <summary>
        /// Returns attribute definitions. The two methods that follow return attribute values and
        /// option values.
        /// </summary>
        public ReplAttributeResponse ReplEcommAttribute(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommAttribute";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplAttributeResponse>(postData, methodName);
        }
        
        /// <summary>
        /// Same wrapping, returning attribute values.
        /// </summary>
        public ReplAttributeValueResponse ReplEcommAttributeValue(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommAttributeValue";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplAttributeValueResponse>(postData, methodName);

        }
        
        /// <summary>
        /// Same wrapping, returning attribute option values.
        /// </summary>
        public ReplAttributeOptionValueResponse ReplEcommAttributeOptionValue(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommAttributeOptionValue";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplAttributeOptionValueResponse>(postData, methodName);
        }

        /// <summary>
        /// Last replication call. Same wrapping, returning data translations.
        /// </summary>
        public ReplDataTranslationResponse ReplEcommDataTranslation(
            ReplRequest replRequest)
        {
            var methodName = "ReplEcommDataTranslation";

            var postData = new
            {
                replRequest = replRequest
            };

            return this.PostData<ReplDataTranslationResponse>(postData, methodName);

        }
        #endregion

        #region Recommendations
        /// <summary>
        /// Sends an empty string and returns whatever bool PostData yields.
        /// </summary>
        public bool RecommendedActive()
        {
            var methodName = "RecommendedActive";

            var postData = "";
            
            return this.PostData<bool>(postData, methodName);
        }
        
        
        /// <summary>
        /// Sends whole Item objects in a list, together with a user id and a maximum count that is
        /// not validated here.
        /// </summary>
        public List<RecommendedItem> RecommendedItemsGetByUserId(
            string userId, 
            List<Item> items, 
            int maxNumberOfItems)
        {
            var methodName = "RecommendedItemsGetByUserId";

            var postData = new { userId = userId, items = items, maxNumberOfItems =  maxNumberOfItems};
            
            return this.PostData<List<RecommendedItem>>(postData, methodName);
        }
        
        
        /// <summary>
        /// Here items is a single string, unlike the List&lt;Item&gt; above. Its format is left to
        /// the caller, and storeId is sent alongside the user id.
        /// </summary>
        public List<RecommendedItem> RecommendedItemsGet(
            string userId, 
            string storeId,
            string items)
        {
  
            
            var methodName = "RecommendedItemsGet"; 
            var postData = new
            {
                userId = userId,
                storeId = storeId,
                items = items
            };

            return this.PostData<List<RecommendedItem>>(postData, methodName);
            
        }
        
        #endregion
    }
}
