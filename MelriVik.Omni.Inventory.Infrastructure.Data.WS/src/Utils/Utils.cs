using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils
{
    /// <summary>
    /// Hands the app's service settings to the service client and tests the connection.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Every service call made after this goes to url, sends deviceId and waits at most
        /// timeout seconds (0 waits without limit).
        /// </summary>
        public static void InitWebService(string deviceId, string url, int timeout)
        {
            ConfigStatic.UniqueDeviceId = deviceId;
            ConfigStatic.Url = url;
            ConfigStatic.Timeout = timeout;
        }

        /// <summary>
        /// Returns the service's reply to Ping. Ping takes its time limit in milliseconds, so the
        /// timeout given to InitWebService is passed in that unit.
        /// </summary>
        public string PingServer()
        {
            return new GarriZo.Inventory().Ping(ConfigStatic.Timeout * 1000);
        }
    }
}
