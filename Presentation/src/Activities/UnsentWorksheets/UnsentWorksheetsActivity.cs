/*
 * Hosts UnsentWorksheetsFragment, passing the launching intent's extras on as its arguments on
 * first creation. The toolbar up arrow goes straight to MenuActivity rather than back to the
 * previous screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.UnsentWorksheets
{
    [Activity(Label = "UnsentWorksheets", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class UnsentWorksheetsActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.arrow_back_white);
            
            // Only a fresh start adds the fragment. On recreation the fragment manager restores
            // it, so adding it here again would create a duplicate.
            if (bundle == null)
            {
                var fragment = UnsentWorksheetsFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                // ClearTop and SingleTop together return to an existing MenuActivity and close the
                // screens stacked above it.
                var intent = new Intent();
                intent.SetClass(this, typeof(MenuActivity));
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
