/*
 * Hosts the data-sync listing. On first creation it places a DataRetrievalFragment in the content
 * area with the intent's extras as its arguments, and the home button goes back to the menu.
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
    [Activity(Label = "DataRetrievalActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class DataRetrievalActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);

            // The fragment is added only on a fresh start; when restored from a saved bundle, the
            // fragment manager re-creates the previous fragment, so adding another would duplicate
            // it.
            if (bundle == null)
            {
                DataRetrievalFragment fragment = DataRetrievalFragment.NewInstance();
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
                    // Brings an existing menu to the front and drops the screens above it rather
                    // than starting a second menu.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
