/*
 * Hosts LookupDetailFragment and passes the launching intent's extras to it as its arguments. The
 * Up button returns to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.LookupDetailScreen
{
    /// <summary>
    /// Orientation and screen size changes do not recreate this activity.
    /// </summary>
    [Activity(Label = "LookupDetail", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class LookupDetailActivity : InventoryContextMenuActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);

            // After recreation the restored fragment is reused, so a new one is added only on
            // first creation.
            if (bundle == null)
            {
                var fragment = LookupDetailFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    var myIntent = new Intent();
                    myIntent.SetClass(this, typeof(MenuActivity));
                    // ClearTop with SingleTop returns to an existing MenuActivity and closes the
                    // activities above it, instead of stacking a new one.
                    myIntent.AddFlags(ActivityFlags.ClearTop);
                    myIntent.AddFlags(ActivityFlags.SingleTop);
                    StartActivity(myIntent);

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

    }
}
