/*
 * Asks the package manager for the package's info to check whether that app is installed; the
 * not-found exception becomes false.
 */
using Android.Content;
using Android.Content.PM;

namespace Presentation.Utils.Utils
{
    public static class AppUtils
    {
        public static bool IsPackageInstalled(string packageName, Context context)
        {
            try
            {
                context.PackageManager.GetPackageInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}
