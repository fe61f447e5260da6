// Stand-in for the Android host: the HockeyApp crash/usage reporting (it does nothing here) and the ZXing.Mobile
// camera scanner (it returns the barcode the host was given for the next camera scan, or nothing).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;

namespace HockeyApp.Android
{
    public class CrashManager
    {
        public static void Register(global::Android.Content.Context context) { }
    }

    public class Tracking
    {
        public static void StartUsage(global::Android.App.Activity activity) { }

        public static void StopUsage(global::Android.App.Activity activity) { }
    }
}

namespace HockeyApp.Android.Metrics
{
    public class MetricsManager
    {
        public static void Register(global::Android.App.Application application) { }
    }
}

namespace HockeyApp.Android.Utils
{
    public class HockeyLog
    {
        public static int LogLevel { get; set; }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }

    public class MobileBarcodeScanner
    {
        public static void Initialize(global::Android.App.Application app) { }

        /// <summary>The barcode set by the host for the next camera scan (then used up), or null: nothing scanned.</summary>
        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            string text = Device.TakeCameraBarcode();
            BarcodeFormat format = options?.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.CODE_128;
            return Task.FromResult(text == null ? null : new Result(text, null, null, format));
        }
    }
}
