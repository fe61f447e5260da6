/*
 * Hosts a single VendorDocumentFragment and sends the toolbar's up arrow back to the menu screen.
 * On first creation it gives the launching intent's extras to the fragment as its arguments. The
 * up button starts MenuActivity with flags that remove the activities stacked above it.
 */
using Android.App;

using Android.Content.PM;

using Android.OS;
using Android.Views;
using Presentation.Activities.Menu;
using Presentation.Activities.Base;
using Android.Content;

namespace Presentation.Activities.VendorDocument
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "VendorDocument")]
    public class VendorDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);

            // A non-null bundle means the activity is being recreated. The fragment manager then
            // restores the existing fragment, so adding another here would stack a duplicate.
            if (bundle == null)
            {
                VendorDocumentFragment fragment = VendorDocumentFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(ContentId, fragment);
                ft.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Intent intent = new Intent();
                    intent.SetClass(this, typeof(MenuActivity));
                    // ClearTop with SingleTop returns to the MenuActivity already in the task and
                    // drops the screens above it, instead of pushing a new copy.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    StartActivity(intent);

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
