using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Loyalty;

namespace GarriZo
{
    /** <summary>This class contains procedures that are shared across Retail and Web integrations towards NAV</summary> */
    internal class Shared : Base
    {
        /// <summary>
        /// Construct base object and pass base settings for this object
        /// </summary>
        public Shared(Config configSettings)
        {
            // Every request this class sends depends on these settings, so they have to be set
            // before any call is made.
            ConfigSettings = configSettings;
        }

        #region Enviroment
        /// <summary>
        /// Fetch value for a specific key from the HOST AppSetting table
        /// </summary>
        public string AppSettingsGetByKey(AppSettingsKey key, string languageCode)
        {
            // Set request string for this method
            string requestMethod = "AppSettingsGetByKey";
            // Build request object
            var requestBody = new { AppSettingsKey = (Int32)key, LanguageCode = languageCode };
            // Send and receive
            return PostData<string>(requestBody, requestMethod);
        }

        /// <summary>
        /// Fetch SVN Version Number for the Service component
        /// </summary>
        public string Version()
        {
            // Set request string for this method
            string requestMethod = "Version";
            // Build request object
            var requestBody = "";
            // Send and receive
            return PostData<string>(requestBody, requestMethod);
        }

        /// <summary>
        /// Fetch environment setting for the integration layer, including software component versions, update versions, etc.
        /// </summary>
        public LSOmni.Contracts.Data.Environment Environment()
        {
            // Set request string for this method
            string requestMethod = "Environment";
            // Build request object
            var requestBody = "";
            // Send and receive
            return PostData<LSOmni.Contracts.Data.Environment>(requestBody, requestMethod);
        }
        #endregion

        #region Shared
        /// <summary>
        /// Ping to test communication , including parameter test
        /// </summary>
        public string Ping(int timeout)
        {
            // Set request string for this method
            string requestMethod = "Ping";
            // Build request object
            var requestBody = "";
            // Send and receive
            return PostData<string>(requestBody, requestMethod, timeout);
        }

        /// <summary>
        /// Fetches an Image as a Base64 string from the host
        /// </summary>
        public ImageView ImageGetById(string id, ImageSize imageSize)
        {
            // Set request string for this method
            string requestMethod = "ImageGetById";
            // Build request object
            var requestBody = new { Id = id, ImageSize = imageSize };
            // Send and receive
            return PostData<ImageView>(requestBody, requestMethod);
        }

        /// <summary>
        /// Fetches a set set of advertisements from the host
        /// </summary>
        public List<Advertisement> AdvertisementsGetById(string id, string contactId)
        {
            // Set request string for this method
            string requestMethod = "AdvertisementsGetById";
            // Build request object
            var requestBody = new { Id = id, ContactId = contactId };
            // Send and receive
            return PostData<List<Advertisement>>(requestBody, requestMethod);
        }

        /// <summary>
        /// Store the current Notification Registration key in an externel CRM system through the Oauth NAVipaas
        /// </summary>
        public void PushNotificationSave(PushNotificationRequest pushNotificationRequest)
        {
            // Set request string for this method
            string requestMethod = "PushNotificationSave";
            // Build request object
            var requestBody = new { PushNotificationRequest = pushNotificationRequest };
            // Send and receive
            PostData<Boolean>(requestBody, requestMethod);
        }

        /// <summary>
        /// Deletes the push registration for this device id. The Boolean reply is thrown away, so a
        /// failure only becomes visible if PostData throws.
        /// </summary>
        public void PushNotificationDelete(string deviceId)
        {
            // Set request string for this method
            string requestMethod = "PushNotificationDelete";
            // Build request object
            var requestBody = new { DeviceId = deviceId };
            // Send and receive
            PostData<Boolean>(requestBody, requestMethod);
        }

        /// <summary>
        /// Sends the activity log wrapped as ActivityLog and throws away the Boolean reply, so a
        /// failure only becomes visible if PostData throws.
        /// </summary>
        public void ActivityLogSave(LSOmni.Contracts.Data.ActivityLog activityLog)
        {
            // Set request string for this method
            string requestMethod = "ActivityLogSave";
            // Build request object
            var requestBody = new { ActivityLog = activityLog };
            // Send and receive
            PostData<Boolean>(requestBody, requestMethod);
        }

#endregion

        #region One Lists
        /// <summary>
        /// Fetch all One Lists related to a contact person based on the search string delivered. 
        /// </summary>
        public List<OneList> OneListGetByContactId(string contactId, ListType listType, Boolean includeLines)
        {
            // Set request string for this method
            string requestMethod = "OneListGetByContactId";
            // Build request object
            var requestBody = new { ContactId = contactId, ListType = listType, IncludeLines = includeLines };
            // Send and receive
            return PostData<List<OneList>>(requestBody, requestMethod);
        }

        /// <summary>
        /// Fetch all One Lists related to a membership card id. A contactid is a required input for this service call
        /// </summary>
        public List<OneList> OneListGetByCardId(string cardId, ListType listType, Boolean includeLines)
        {
            // Set request string for this method
            string requestMethod = "OneListGetByCardId";
            // Build request object
            var requestBody = new { CardId = cardId, ListType = listType, IncludeLines = includeLines };
            // Send and receive
            return PostData<List<OneList>>(requestBody, requestMethod);
        }

        /// <summary>
        /// Fetch specific one list based on a one list Id. A contactid is a required input for this service call
        /// </summary>
        public OneList OneListGetById(string oneListId, ListType listType, Boolean includeLines)
        {
            // Set request string for this method
            string requestMethod = "OneListGetById";
            // Build request object
            var requestBody = new { OneListId = oneListId, ListType = listType, IncludeLines = includeLines };
            // Send and receive
            return PostData<OneList>(requestBody, requestMethod);
        }

        /// <summary>
        /// Create  a new One List on a contact. A contactid is a required input for this service call
        /// </summary>
        public OneList OneListSave(OneList oneList)
        {
            // Set request string for this method
            string requestMethod = "OneListSave";
            // Build request object
            var requestBody = new { OneList = oneList };
            // Send and receive
            return PostData<OneList>(requestBody, requestMethod);
        }


        /// <summary>
        /// Delete a one list based on a one list Id. A contactid is a required input for this service call
        /// </summary>
        public void OneListDeleteById(string oneListId, ListType listType)
        {
            // Set request string for this method
            string requestMethod = "OneListDeleteById";
            // Build request object
            var requestBody = new { OneListId = oneListId, ListType = listType };
            // Send and receive
            PostData<Boolean>(requestBody, requestMethod);
        }
        #endregion

    }
}
