/*
 * Launcher activity that shows a centered logo, makes sure the camera, storage and phone-state
 * permissions are granted, and then opens the login screen after a two-second pause. The first
 * resume runs the permission check. If any permission is missing, Android is asked for all four at
 * once, and the answer arrives in OnRequestPermissionsResult, which either retries the check or
 * explains the denial in a dialog. The initialized flag stops later resumes from running the check
 * again until the user has been sent to the app settings.
 */
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Presentation.Activities.Login;
using Android.Support.V7.App;
using Android.Support.V4.Content;
using Android.Net;

namespace Presentation.Activities.Base
{
    [Activity(MainLauncher = true, Theme = "@style/ApplicationThemeNoActionBar", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class InventorySplashActivity : InventoryActivity
    {
        /// <summary>
        /// Set on the first resume so resumes caused by the permission dialog don't start a second
        /// check or a second login launch; cleared when the user is sent to the app settings, so
        /// coming back runs the check again.
        /// </summary>
        bool initialized = false;

        protected override void OnCreate(Bundle bundle)
        {
            // The base call sets its own layout and receiver; the view built below replaces that
            // layout.
            base.OnCreate(bundle);

            FrameLayout frameLayout = new FrameLayout(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };
            frameLayout.SetBackgroundResource(Resource.Color.white);

            ImageView imageView = new ImageView(this);

            int imageMargin = Resources.GetDimensionPixelSize(Resource.Dimension.globalSplashMaginHorizontal);
            var layout = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Center
            };
            // The bottom margin is eight times the others, which lifts the centered logo:
            // FrameLayout centers the child and then shifts it by the top margin minus the bottom
            // margin, so with a 16 px margin the logo sits 112 px above center.
            layout.SetMargins(imageMargin, imageMargin, imageMargin, imageMargin * 8);

            imageView.LayoutParameters = layout;
            imageView.SetImageResource(Resource.Drawable.sollevel_logo);

            frameLayout.AddView(imageView);

            SetContentView(frameLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (!initialized)
            {
                initialized = true;

                if (CheckPermissions())
                {
                    GoToLogin(true);
                }
            }
        }

        /// <summary>
        /// Copies any extras this activity was launched with onto the login intent, then finishes
        /// so the splash screen is not left on the back stack.
        /// </summary>
        async void GoToLogin(bool delay)
        {
            if (delay)
            {
                await Task.Delay(2000);
            }

            Intent intent = new Intent();
            intent.SetClass(this, typeof(LoginActivity));

            if (Intent.Extras != null)
            {
                intent.PutExtras(Intent.Extras);
            }

            StartActivity(intent);

            Finish();
        }

        private bool CheckPermissions()
        {
            // A check result of 0 means granted. Any other value for any of the four permissions
            // triggers a request for all of them and returns false, leaving the next step to
            // OnRequestPermissionsResult.
            if ((ContextCompat.CheckSelfPermission(this, Manifest.Permission.Camera) != 0)
                || (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage) != 0)
                || (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadPhoneState) != 0)
                || (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) != 0))
            {
                ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.Camera, Manifest.Permission.ReadExternalStorage, Manifest.Permission.ReadPhoneState, Manifest.Permission.WriteExternalStorage }, 0);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The request code is not checked, and only the first denied permission is handled. If
        /// Android still allows a rationale, the dialog's OK button closes the activity; otherwise
        /// OK opens this app's settings page and clears initialized. If nothing was denied,
        /// including an empty result after a cancelled request, the check runs again and either
        /// asks once more or goes on to login.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            for(int i = 0; i < grantResults.Length; i++)
            {
                if(grantResults[i] == Permission.Denied)
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permissions[i]))
                    {
                        Android.Support.V7.App.AlertDialog.Builder alertDialog = new Android.Support.V7.App.AlertDialog.Builder(this);
                        alertDialog.SetMessage(Resource.String.required_permission);
                        alertDialog.SetPositiveButton(Resource.String.ok, (sender, args) =>
                        {
                            Finish();
                        });
                        alertDialog.Show();
                    }
                    else
                    {
                        Android.Support.V7.App.AlertDialog.Builder alertDialog = new Android.Support.V7.App.AlertDialog.Builder(this);
                        alertDialog.SetMessage(GetString(Resource.String.required_permission) + System.Environment.NewLine + GetString(Resource.String.required_permission_go_to_settings));
                        alertDialog.SetPositiveButton(Resource.String.ok, (sender, args) =>
                        {
                            Intent intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
                            Uri uri = Uri.FromParts("package", PackageName, null);
                            intent.SetData(uri);
                            StartActivityForResult(intent, 1);
                            initialized = false;
                        });
                        alertDialog.Show();
                    }
                    return;
                }
            }

            if (CheckPermissions())
            {
                GoToLogin(true);
            }
        }
    }
}
