/*
 * Hosts a single MenuFragment, found again by its tag, and sends Back, Up and new intents to it.
 * When Back is not handled by the fragment, or Up is pressed while the fragment is at its tree
 * root, the user is asked to confirm closing the app. Confirming clears AppData and finishes the
 * activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Utils;
using static Android.Support.V7.Widget.RecyclerView;

namespace Presentation.Activities.Menu
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MenuActivity : InventoryActivity
    {
        const string MenuFragmentTag = "MenuFragmentTag";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Only on first creation; after recreation the fragment manager restores the tagged
            // fragment, and replacing it would throw away its navigation state.
            if (bundle == null)
            {
                var tx = FragmentManager.BeginTransaction();
                tx.Replace(ContentId, MenuFragment.NewInstance(), MenuFragmentTag);
                tx.Commit();
            }
        }

        public override void OnBackPressed()
        {
            var menuFragment = FragmentManager.FindFragmentByTag<MenuFragment>(MenuFragmentTag);
            // GoBack reports whether the fragment handled the step; a missing fragment counts as
            // not handled, so Back falls through to the close prompt.
            var consumed = menuFragment != null && menuFragment.GoBack();

            if (!consumed) Logout();
        }

        /// <summary>
        /// Reached when an existing instance is reused, e.g. by the SingleTop and ClearTop intent
        /// from the Up button in SelectActiveDocumentActivity, and returns the menu to its home
        /// level.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            GoHome();
        }

        void GoHome()
        {
            var fragment = FragmentManager.FindFragmentByTag<MenuFragment>(MenuFragmentTag);
            if (fragment != null)
            {
                fragment.GoHome();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    var menuFragment = FragmentManager.FindFragmentByTag<MenuFragment>(MenuFragmentTag);

                    if (menuFragment != null)
                    {
                        if (menuFragment.IsTreeRoot())
                        {
                            Logout();
                        }
                        else
                        {
                            menuFragment.GoHome();
                        }
                    }

                    // The Up event counts as handled even when no fragment is found.
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only the positive button clears AppData and finishes; the negative button just closes
        /// the dialog.
        /// </summary>
        void Logout()
        {
            var dlgAlert = new Android.Support.V7.App.AlertDialog.Builder(this);
            dlgAlert.SetMessage(GetString(Resource.String.app_close));
            dlgAlert.SetPositiveButton(GetString(Resource.String.yes), (sender, args) =>
            {
                AppData.Clear();
                Finish();
            });
            dlgAlert.SetNegativeButton(GetString(Resource.String.no), (sender, args) => { });
            dlgAlert.Show();
        }
    }
}
