
namespace Presentation.Utils
{
    public static class AppEnums
    {
        /// <summary>
        /// Sent as an int to the lookup detail screen, which reads it as its own LookupType; the
        /// two keep the same order.
        /// </summary>
        public enum LookupType
        {
            Item,
            Vendor,
            Customer
        }
    }
}
