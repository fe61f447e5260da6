
namespace Presentation.Utils.Utils
{
    public static class LogUtils
    {
        const string Tag = "Inventory";

        /// <summary>
        /// Writes the message to the device log.
        /// </summary>
        public static void Log(string message)
        {
            Android.Util.Log.Debug(Tag, message ?? string.Empty);
        }
    }
}
