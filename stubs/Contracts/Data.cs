// Stand-in for the back-office service's data contracts (the LSOmni.Contracts.Data.* classes that
// the service client posts and receives as JSON). The real contract library is outside code that no
// registry serves, so this project holds only the types, members and enum values that the code in
// the project uses, written from those callers. The code also names the same contracts under the prefix
// DordaVia.Contracts.Data; those lines point here.
namespace LSOmni.Contracts.Data
{
    /// <summary>
    /// Status code carried by a service fault (FaultCode) and by LSOmniException.
    /// </summary>
    public enum StatusCode
    {
        ItemNotFound = 6,
        Error = 200,
        LicenseExceeded = 1670,
        CentralTransactionError = 5001
    }

    /// <summary>
    /// Key of a host application setting; sent as its number.
    /// </summary>
    public enum AppSettingsKey
    {
    }

    /// <summary>
    /// Requested size of an image.
    /// </summary>
    public enum ImageSize
    {
    }

    public class ActivityLog
    {
    }

    public class Advertisement
    {
    }

    public class Environment
    {
    }

    public class ImageView
    {
    }
}

namespace LSOmni.Contracts.Data.FiscalPrinter
{
    /// <summary>
    /// The client imports this namespace (OAssembly.cs) but uses none of its contracts; this type
    /// only keeps the namespace in the assembly.
    /// </summary>
    internal static class FiscalPrinterNamespace
    {
    }
}
