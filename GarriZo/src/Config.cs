using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading;
using System.Net.Http.Headers;

namespace GarriZo
{
    /// <summary>
    /// OmniService configuration class
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Configuration for service access.
        /// </summary>
        private string defaultVersion;
        private string url;
        private string uniqueDeviceId;
        private int timeout;
        private string languageCode;
        private string securityToken;
        private string authUser;
        private string authPassword;

        /// <summary>
        /// Gets/sets the service url.
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// Gets/sets the device id
        /// </summary>
        public string UniqueDeviceId
        {
            get { return uniqueDeviceId; }
            set { uniqueDeviceId = value; }
		}

      /// <summary>
      /// Gets/sets the default language code
      /// </summary>
      public string LanguageCode
      {
         get { return languageCode; }
         set { languageCode = value; }
      }

		/// <summary>
		/// Gets the default version
		/// </summary>
		public string Version
		{
			get { return defaultVersion; }
		}

		/// <summary>
		/// Gets/sets the service timeout
		/// </summary>
		public int Timeout
		{
			get { return timeout; }
			// Any int is stored as given. Zero and negative values are not rejected.
			set { timeout = value; }
        }

        /// <summary>
        /// Gets/sets the authentication user
        /// </summary>
        public string AuthUser
        {
            get { return authUser; }
            set { authUser = value; }
        }

        /// <summary>
        /// Gets/sets the authentication password
        /// </summary>
        public string AuthPassword
        {
            get { return authPassword; }
            set { authPassword = value; }
        }

        /// <summary>
        /// Gets/sets the security token
        /// </summary>
        public string SecurityToken
        {
            get { return securityToken; }
            set { securityToken = value; }
        }		

        /// <summary>
        /// Constructor
        /// </summary>
        public Config()
        {
            // The version is copied from ConfigStatic once, here. Version has no setter, so it
            // stays fixed for the life of this instance.
            defaultVersion = ConfigStatic.Version;
            // Every string starts empty rather than null. The setters still accept null, so reads
            // are null-free only until a caller assigns one.
            url = string.Empty;
            uniqueDeviceId = string.Empty;
            // This is only a starting value from ConfigStatic. The Timeout setter overwrites it.
            timeout = ConfigStatic.Timeout;
            languageCode = string.Empty;
            securityToken = string.Empty;
            authUser = string.Empty;
            authPassword = string.Empty;
        }
    }
}
