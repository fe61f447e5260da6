using System;

namespace GarriZo
{
    /// <summary>
    /// Process-wide service settings. Every new service object copies them into its own
    /// ConfigSettings (see Base), so a change here is seen by the objects created after it. They
    /// are filled by the configuration call of the web-service layer (InitWebService), and the
    /// login calls write the device id and security token back here.
    /// </summary>
    public static class ConfigStatic
    {
        /// <summary>
        /// Gets/sets the service url. An operation is posted to this url plus "/" plus its name.
        /// </summary>
        public static string Url { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the device id
        /// </summary>
        public static string UniqueDeviceId { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the security token
        /// </summary>
        public static string SecurityToken { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the default language code
        /// </summary>
        public static string LanguageCode { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the authentication user
        /// </summary>
        public static string AuthUser { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the authentication password
        /// </summary>
        public static string AuthPassword { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the default version
        /// </summary>
        public static string Version { get; set; } = string.Empty;

        /// <summary>
        /// Gets/sets the service timeout in seconds. Zero or less sets no time limit.
        /// </summary>
        public static int Timeout { get; set; }
    }
}
