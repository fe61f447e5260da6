/*
 * Hosts the journal fragment and hands it this activity's intent extras as its arguments: MaskId
 * and Caption, plus AreaId, ItemId and VariantId when the counting-area screen supplies them. The
 * fragment is added only on first creation, and the Up button clears back to the menu instead of
 * returning to the previous screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Utils.Utils;

namespace Presentation.Activities.Journal
{
    [Activity(Label = "Journal", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class JournalActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.arrow_back);

            // Skipped when restoring state, because the fragment manager brings back the existing
            // fragment.
            if (bundle == null)
            {
                var fragment = JournalFragment.NewInstance();
                fragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;

            switch (itemId)
            {
                // ClearTop together with SingleTop returns to an existing menu instance and
                // finishes the activities that sit above it.
                case Android.Resource.Id.Home:
                    var intent = new Intent();
                    intent.SetClass(this, typeof(MenuActivity));
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
