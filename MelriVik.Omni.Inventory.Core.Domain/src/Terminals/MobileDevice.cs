namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// The device as the back office knows it in setup data requests.
    /// </summary>
    public class MobileDevice
    {
        public string EncryptedUniqueIdAndMajorVersion { get; set; }
    }
}
