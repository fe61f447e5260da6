namespace MelriVik.Omni.Inventory.Core.Domain.Logger
{
    /// <summary>
    /// Values for Log.LogLevel, which is stored as a number; a new Log starts at level 0.
    /// </summary>
    public static class LogType
    {
        public const int Error = 1;
    }
}
