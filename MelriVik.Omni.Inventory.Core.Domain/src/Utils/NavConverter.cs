namespace MelriVik.Omni.Inventory.Core.Domain.Utils
{
    /// <summary>
    /// Reads values as the back office writes them in its XML replies.
    /// </summary>
    public static class NavConverter
    {
        /// <summary>
        /// "1", "true" and "yes" in any case, with surrounding blanks ignored, are true; anything
        /// else, including null or empty, is false.
        /// </summary>
        public static bool ToBool(string value)
        {
            var text = (value ?? string.Empty).Trim().ToLowerInvariant();
            return text == "1" || text == "true" || text == "yes";
        }
    }
}
