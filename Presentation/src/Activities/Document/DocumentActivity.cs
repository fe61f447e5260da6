/*
 * Hosts a document screen. On first creation it places a DocumentFragment, whose arguments are the
 * launching intent's extras, in the content area under a fixed tag. The up button and the back key
 * both pass their navigation step to GoBack, which lets that fragment decide when to run it. Up
 * leads back to the menu activity.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.Document
{
    using System;
    using Android.App;
    using Android.Content.PM;

    [Activity(
        Label = "Document",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
    )]
    public class DocumentActivity : InventoryActivity
    {
        private const string DocumentFragmengTag = "DocumentFragmengTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.arrow_back);

            // Only on first creation; on restore the fragment manager brings back the existing
            // fragment, and adding another would duplicate it.
            if (bundle == null)
            {
                var documentFragment = DocumentFragment.NewInstance();
                documentFragment.Arguments = Intent.Extras;
                var fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Replace(ContentId, documentFragment, DocumentFragmengTag);
                fragmentTransaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var itemId = item.ItemId;
            if (itemId == Android.Resource.Id.Home)
            {
                GoBack(() =>
                {
                    var intent = new Intent();
                    intent.SetClass(this, typeof (MenuActivity));
                    // ClearTop with SingleTop returns to an existing MenuActivity and closes the
                    // activities above it, instead of stacking a new menu.
                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    StartActivity(intent);
                });

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The back key asks about unsaved changes as the up button does, then goes back.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBack(base.OnBackPressed);
        }

        private void GoBack(Action goBack)
        {
            var fragment = FragmentManager.FindFragmentByTag(DocumentFragmengTag);

            // False when no fragment has the tag or it is another type; then navigation runs at
            // once.
            if (fragment is DocumentFragment)
            {
                (fragment as DocumentFragment).GoBack(goBack);
                return;
            }
            goBack();
        }
    }
}
