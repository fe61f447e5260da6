/*
 * Hosts the login fragment and relays replication requests to it. On first creation it registers
 * crash reporting and metrics, then places a new login fragment under a fixed tag and passes it
 * the launch intent's extras. Later intents that reach the running activity through OnNewIntent
 * are checked for replication flags, and the first flag set to true starts one replication on the
 * fragment found by that tag.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Presentation.Utils;
using Presentation.Activities.Base;
using MelriVik.Omni.Inventory.Infrastructure.Replication.Main;
using Android.Content.Res;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using HockeyApp.Android.Utils;

namespace Presentation.Activities.Login
{
    /// <summary>
    /// Rotation and screen-size changes are handled without recreating the activity, so OnCreate
    /// does not run again for them.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LoginActivity : InventoryActivity
    {
        const string LoginFragmentTag = "LoginFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            CrashManager.Register(this);
            MetricsManager.Register(this.Application);
            HockeyLog.LogLevel = 2;
            // When a saved state exists, the fragment manager restores the fragment on its own,
            // and replacing it here would throw away the restored instance.
            if (bundle == null) // check it for avoid to override fragment
            {
                Fragment loginFragment = LoginFragment.NewInstance();
                loginFragment.Arguments = Intent.Extras; // return arguments into fragment one more time for avoid to loss them         
                var ft = FragmentManager.BeginTransaction();
                // The tag is what OnNewIntent uses to find this fragment again.
                ft.Replace(ContentId, loginFragment, LoginFragmentTag);
                ft.Commit();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// The intent is ignored if no fragment carries the tag or the intent has no extras.
        /// </summary>
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var fragment = FragmentManager.FindFragmentByTag<LoginFragment>(LoginFragmentTag);
            if (fragment != null && intent != null && intent.Extras != null)
            {
                // The flags are checked in a fixed order, and a key that is present but false
                // falls through to the next check. If both FullReplication and UpdateReplication
                // are true, only the full OneList replication runs. Keys named Full pass true and
                // keys named Update pass false.
                if (intent.Extras.ContainsKey("FullReplication") && intent.Extras.GetBoolean("FullReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.OneList, true);
                }
                else if (intent.Extras.ContainsKey("UpdateReplication") && intent.Extras.GetBoolean("UpdateReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.OneList, false);
                }
                else if (intent.Extras.ContainsKey("CustomerVendorFullReplication") && intent.Extras.GetBoolean("CustomerVendorFullReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.CustomerVendor, true);
                }
                else if (intent.Extras.ContainsKey("CustomerVendorUpdateReplication") && intent.Extras.GetBoolean("CustomerVendorUpdateReplication"))
                {
                    await fragment.ReplicateAsync(ReplicationType.CustomerVendor, false);
                }
            }
        }
    }
}
