using Android.Content;
using Android.Provider;

namespace Presentation.Utils.Utils
{
    public static class DeviceUtils
    {
        /// <summary>
        /// The device's id, sent with every service call.
        /// </summary>
        public static string GetDeviceId(ContentResolver contentResolver)
        {
            return Settings.Secure.GetString(contentResolver, Settings.Secure.AndroidId);
        }

        /// <summary>
        /// The id a licence is registered to: this device as the given terminal.
        /// </summary>
        public static string GetUniqueId(ContentResolver contentResolver, string terminalId)
        {
            return GetDeviceId(contentResolver) + "-" + terminalId;
        }
    }
}
