/*
 * Fills a read-only info screen with the current terminal's store id and name, terminal id and
 * description, staff name, the saved server URL, a local IP address and the app's version name.
 * Each value is placed into its own format string resource once, when the view is created, so
 * nothing refreshes while the screen stays open.
 */
using System.Net;
using System.Net.Sockets;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Presentation.Activities.Base;
using Presentation.Utils.Utils;
using Presentation.Utils;

namespace Presentation.Activities.Utility
{
    public class WhoAmIFragment : InventoryFragment
    {
        public static WhoAmIFragment NewInstance()
        {
            return new WhoAmIFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }
            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_whoami, null, true);

            PackageManager packageManager = Activity.PackageManager;
            // Flags 0 asks only for basic package info, which is enough for VersionName.
            PackageInfo packageInfo = packageManager.GetPackageInfo(Activity.PackageName, 0);

            TextView storeIdText = parent.FindViewById<TextView>(Resource.Id.storeId);
            TextView storeText = parent.FindViewById<TextView>(Resource.Id.store);
            TextView terminalIdText = parent.FindViewById<TextView>(Resource.Id.terminalId);
            TextView terminalText = parent.FindViewById<TextView>(Resource.Id.terminal);
            TextView staffText = parent.FindViewById<TextView>(Resource.Id.staff);
            TextView urlText = parent.FindViewById<TextView>(Resource.Id.url);
            TextView ipText = parent.FindViewById<TextView>(Resource.Id.IP);
            TextView versionText = parent.FindViewById<TextView>(Resource.Id.version);

            // Store, terminal and staff values come from AppData.Terminal, while the URL below is
            // read from preferences.
            storeIdText.Text = string.Format(GetString(Resource.String.whoami_store_id), AppData.Terminal.Store.Id);
            storeText.Text = string.Format(GetString(Resource.String.whoami_store), AppData.Terminal.Store.Name);
            terminalIdText.Text = string.Format(GetString(Resource.String.whoami_terminal_id), AppData.Terminal.Id);
            terminalText.Text = string.Format(GetString(Resource.String.whoami_terminal), AppData.Terminal.Description);
            // The staff name is the first and last name joined by one space.
            staffText.Text = string.Format(GetString(Resource.String.whoami_staff), AppData.Terminal.Staff.FirstName + " " + AppData.Terminal.Staff.LastName);
            urlText.Text = string.Format(GetString(Resource.String.whoami_url), PreferenceUtils.GetString(Activity, "Url", ""));
            ipText.Text = string.Format(GetString(Resource.String.whoami_ip), GetIPAddress());
            versionText.Text = string.Format(GetString(Resource.String.whoami_version), packageInfo.VersionName);

            return parent;
        }

        /// <summary>
        /// Resolves the device's own host name through Dns and returns the first address as text,
        /// whichever address family it is. Any exception, including the one raised by indexing an
        /// empty result, is swallowed and yields an empty string.
        /// </summary>
        public string GetIPAddress()
        {
            string output = string.Empty;
            try
            {
                IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
                if (addresses != null && addresses[0] != null)
                {
                    output = addresses[0].ToString();
                }
                else
                {
                    output = string.Empty;
                }
            }
            catch (System.Exception) { }

            return output;
        }
    }
}
