/*
 * Hosts the location document screen: on a fresh start the activity places a
 * LocationDocumentFragment in its content container and hands it the launching intent's extras as
 * arguments, and its Up button returns to MenuActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Adapters;


namespace Presentation.Activities.LocationDocument
{
    [Activity(Label = "LocationDocument", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LocationDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menuButton);

            // Adds the fragment only on first creation. When the system recreates the activity
            // from saved state, its FragmentManager restores the fragment itself, so adding one
            // here would stack a second copy.
            if (bundle == null)
            {
                var fragment = LocationDocumentFragment.NewInstance();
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

                    var intent = new Intent();
                    intent.SetClass(this, typeof(MenuActivity));
                    // ClearTop with SingleTop finishes the activities above an existing
                    // MenuActivity and hands it this intent instead of starting a new instance.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }


}
