/*
 * Hosts the document selection screen. On first creation it places a SelectDocumentFragment in the
 * content area and passes it the launching intent's extras as its arguments. The toolbar up arrow
 * returns to MenuActivity rather than to the previous screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.SelectDocument
{
    [Activity(Label = "SelectDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SelectDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.arrow_back_white);

            // A null bundle means a fresh start. After a recreation the fragment manager restores
            // the existing fragment, so adding another one here would stack a duplicate.
            if (bundle == null)
            {
                var fragment = SelectDocumentFragment.NewInstance();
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
                // ClearTop with SingleTop brings back an existing MenuActivity and drops the
                // screens above it, instead of pushing a new menu on top.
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
