/*
 * Hosts the store-selection screen. On first creation it adds a StoreSelectionFragment to the
 * content area and passes along the intent's extras as its arguments. The home button returns to
 * the menu.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Activities.Login;
using Presentation.Utils.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;

namespace Presentation.Activities.Utility
{
    [Activity(Label = "StoreSelection", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class StoreSelectionActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);

            // The fragment is added only when there is no saved state; on restore the fragment
            // manager brings back the earlier fragment, so another add would create a duplicate.
            if (bundle == null)
            {
                StoreSelectionFragment fragment = StoreSelectionFragment.NewInstance();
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
                    // The flags bring an existing menu to the front and clear the screens above it
                    // instead of stacking a second menu.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
