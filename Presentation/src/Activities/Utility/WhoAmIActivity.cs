/*
 * Hosts the who-am-I screen. On first creation it adds a WhoAmIFragment with the intent's extras
 * as arguments, and the home button returns to the menu.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Utils;

namespace Presentation.Activities.Utility
{
    [Activity(Label = "WhoAmI", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class WhoAmIActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);

            // The fragment is added only on a fresh start, because a restored activity gets its
            // earlier fragment back from the fragment manager and a second add would duplicate it.
            if (bundle == null)
            {
                WhoAmIFragment fragment = WhoAmIFragment.NewInstance();
                fragment.Arguments = this.Intent.Extras;

                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                transaction.Replace(this.ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Intent intent = new Intent();
                    intent.SetClass(this, typeof(MenuActivity));
                    // These flags reuse a running menu and close the screens above it rather than
                    // opening another menu.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
