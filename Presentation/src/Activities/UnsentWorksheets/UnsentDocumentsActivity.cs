/*
 * Hosts the unsent-documents list. On first creation it places an UnsentDocumentsFragment in the
 * content area and hands it the launching intent's extras. The toolbar's home button returns to
 * the menu screen.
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
    [Activity(Label = "UnsentDocuments", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class UnsentDocumentsActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);

            // A non-null bundle means the activity is being restored, and the fragment manager
            // brings back the earlier fragment on its own, so adding one again would stack a
            // duplicate.
            if (bundle == null)
            {
                UnsentDocumentsFragment fragment = UnsentDocumentsFragment.NewInstance();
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
                    // ClearTop with SingleTop reuses an existing menu instance and removes the
                    // screens above it instead of opening a new menu on top.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
