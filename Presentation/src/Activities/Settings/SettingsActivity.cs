/*
 * Hosts SettingsFragment under a fixed tag. Both the back key and the toolbar up arrow are routed
 * to the fragment's GoBack, which decides whether to ask the user anything before the activity
 * finishes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;

namespace Presentation.Activities.Settings
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SettingsActivity : InventoryActivity
    {
        const string SettingsFragmentTag = "SettingsFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The fragment is added only on first creation; after a recreation the tagged fragment
            // is restored by the fragment manager.
            if (bundle == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, SettingsFragment.NewInstance(), SettingsFragmentTag);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                // Up is handled exactly like back, so both paths go through the fragment's check.
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The base back behaviour is never called; if no fragment is found under the tag, the
            // activity simply finishes.
            var fragment = FragmentManager.FindFragmentByTag(SettingsFragmentTag);
            if (fragment is SettingsFragment)
            {
                (fragment as SettingsFragment).GoBack();
            }
            else
            {
                Finish();
            }
        }
    }
}
