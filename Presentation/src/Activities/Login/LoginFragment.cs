/*
 * Drives the inventory app's login screen: it connects to the web service and replicates master
 * data from the server. It also checks the device licence and then signs a user in to the menu.
 * OnResume is the hub: the first run opens settings, and later runs replicate when the last run
 * was over an hour ago, load the terminal and may auto-login from fragment arguments. Replication
 * and the licence check run on background tasks and post their results back to the UI thread.
 * Shared state lives in AppData (Terminal, InitialReplicationDone) and in preferences (StoreId,
 * TerminalId, LastReplication). After a successful menu session, control can pass to the
 * point-of-sale app.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils;
using MelriVik.Omni.Inventory.Infrastructure.Replication.Main;
using Presentation.Activities.Base;
using Presentation.Activities.ErrorLog;
using Presentation.Activities.Menu;
using Presentation.Activities.Settings;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Presentation.Activities.Login
{
    /// <summary>
    /// Fragment that is also the click listener for the login button and the editor-action listener
    /// for the password field, so both routes end in Login.
    /// </summary>
    public class LoginFragment : InventoryFragment, View.IOnClickListener, TextView.IOnEditorActionListener
    {
        /// <summary>
        /// Request code that marks results coming back from MenuActivity; OnActivityResult acts
        /// only on results carrying this code.
        /// </summary>
        private const int MenuActivityRequestcode = 1001;

        /// <summary>
        /// Set only by EnableLogin and DisableLogin on the UI thread after the licence check; Login
        /// returns early while it is false, and it starts true so login works before any check
        /// runs.
        /// </summary>
        private bool canLogin = true;
        private UserModel userModel;
        private TerminalModel terminalModel;
        private DataSyncModel dataSyncModel;

        private EditText userName;
        private EditText password;
        private TextView licence;
        private TextView lastUpdated;
        private Button loginButton;

        /// <summary>
        /// Set to true after a successful replication and carried across state saves under the
        /// "HasInitialized" bundle key.
        /// </summary>
        private bool hasInitialized = false;

        public static LoginFragment NewInstance()
        {
            return new LoginFragment();
        }

        /// <summary>
        /// Builds the view and the three models, which are created from the current Activity, so
        /// they are rebuilt each time the view is recreated.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.RetainInstance = true;//To avoid login fragment replaced on configuration change (to enable rotation).
            // Runs on every view creation, including after rotation, because the retained fragment
            // still recreates its view.
            DB.CreateDatabase();
            
            // Needed for OnCreateOptionsMenu and OnOptionsItemSelected to be called for this
            // fragment.
            SetHasOptionsMenu(true);
            userModel = new UserModel(base.Activity);
            terminalModel = new TerminalModel(base.Activity);
            dataSyncModel = new DataSyncModel(base.Activity);

            // Inflated without a parent, so the caller attaches the returned view.
            View loginView = inflater.Inflate(Resource.Layout.FragmentLogin, null);

            userName = loginView.FindViewById<EditText>(Resource.Id.UserNameEditText);
            password = loginView.FindViewById<EditText>(Resource.Id.PasswordEditText);
            licence = loginView.FindViewById<TextView>(Resource.Id.licenceTextView);
            lastUpdated = loginView.FindViewById<TextView>(Resource.Id.lastUpdatedTextView);

            // Index 0 of GetCompoundDrawables is the left drawable, which is null when the field
            // has no icon.
            Drawable userNameLeftDrawable = userName.GetCompoundDrawables()[0];
            Drawable passwordLeftDrawable = password.GetCompoundDrawables()[0];

            // Wrapping lets DrawableCompat tint the icon white on all API levels, and unwrapping
            // afterwards returns to the original drawable.
            if (userNameLeftDrawable != null)
            {
                Drawable userNameDrawableWarpped = DrawableCompat.Wrap(userNameLeftDrawable);
                DrawableCompat.SetTint(userNameDrawableWarpped, new Color(ContextCompat.GetColor(Activity, Resource.Color.omni_white)));
                DrawableCompat.Unwrap(userNameDrawableWarpped);
            }
            if (passwordLeftDrawable != null)
            {
                Drawable passwordDrawableWarpped = DrawableCompat.Wrap(passwordLeftDrawable);
                DrawableCompat.SetTint(passwordDrawableWarpped, new Color(ContextCompat.GetColor(Activity, Resource.Color.omni_white)));
                DrawableCompat.Unwrap(passwordDrawableWarpped);
            }

            // Lets the keyboard's Done action on the password field trigger Login through
            // OnEditorAction.
            password.SetOnEditorActionListener(this);
            loginButton = loginView.FindViewById<Button>(Resource.Id.loginButton);
            loginButton.SetOnClickListener(this);

            // Restores the flag only when the bundle actually holds the key, so a first creation
            // keeps the default of false.
            if (savedInstanceState != null && savedInstanceState.ContainsKey("HasInitialized"))
            {
                hasInitialized = savedInstanceState.GetBoolean("HasInitialized");
            }

            return loginView;
        }

        public override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutBoolean("HasInitialized", hasInitialized);
        }

        /// <summary>
        /// The method is async void, so the awaited steps below continue after the framework has
        /// already returned from OnResume.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            
            // Both flags are set on every return to the login screen, so document and worksheet
            // numbers are refreshed for the next session.
            AppData.DocumentNumberNeedsUpdate = true;
            AppData.WorksheetNumberNeedsUpdate = true;

            // The service URL and timeout are read and the web service is initialised on every
            // resume, so changes made in SettingsActivity take effect when the user comes back;
            // the timeout defaults to 0 when unset.
            string serviceUrl = Utils.Utils.PreferenceUtils.GetString(this.Activity, "Url",
                "http://omni-service.example/OmniService/json.svc");
            int serviceTimeOut = Utils.Utils.PreferenceUtils.GetInt(this.Activity, "Timeout", 0);
            MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils.Utils.InitWebService(DeviceUtils.GetDeviceId(this.Activity.ContentResolver), serviceUrl,
                serviceTimeOut);

            // On the first run the flag is stored before settings open, so settings are shown only
            // once; replication and login are skipped until the next resume.
            if (!Utils.Utils.PreferenceUtils.GetBool(this.Activity, "SettingsAreShown", false))
            {
                Utils.Utils.PreferenceUtils.SetBool(this.Activity, "SettingsAreShown", true);

                var intent = new Intent();
                intent.SetClass(this.Activity, typeof(SettingsActivity));
                StartActivity(intent);
            }
            else
            {
                // InitialReplicationDone is held in AppData, so this check runs at most once per
                // process unless that flag is cleared elsewhere.
                if (!AppData.InitialReplicationDone)
                {
                    var lastMasterDataReplication = Utils.Utils.PreferenceUtils.GetLong(this.Activity, "LastReplication",
                        0);
                    // LastReplication holds DateTime ticks, and its default of 0 is year 1, so a
                    // fresh install or a ClearDB reset always exceeds 60 minutes; a value stored
                    // 30 minutes ago does not, and replication is skipped.
                    if ((DateTime.Now - new DateTime(lastMasterDataReplication)).TotalMinutes > 60)
                    {
                        DataSync ds = await dataSyncModel.DataSyncGetById(
                            (DataSyncCode) Enum.Parse(typeof(DataSyncCode), DataSyncCode.All.ToString()));
                        // With no All record, or one whose Id equals the LastKey marker, the user
                        // chooses: OK replicates everything, Cancel runs an Update replication.
                        // Any other record leads to a full replication with no prompt.
                        if (ds == null || ds.Id == DataSyncCode.LastKey.ToString())
                        {
                            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                            builder.SetMessage("Replicate master data?");
                            // Show does not block, so OnResume goes on to LoadTerminal and
                            // auto-login before the user answers.
                            builder.SetPositiveButton(Resource.String.text_OK,
                                async (sender, args) => { await InitialReplication(ReplicationType.All); });
                            builder.SetNegativeButton(Resource.String.text_cancel,
                                async (sender, args) => { await InitialReplication(ReplicationType.Update); });
                            builder.Show();
                        }
                        else
                        {
                            await InitialReplication(ReplicationType.All);
                        }
                    }
                }

                // The terminal is loaded only if replication has not already set it.
                if (AppData.Terminal == null)
                {
                    await LoadTerminal();
                }

                // Auto-login takes StaffId and Password from the fragment arguments when the
                // caller set DoLogin.
                if (Arguments != null)
                {
                    if (Arguments.ContainsKey("DoLogin"))
                    {
                        userName.Text = Arguments.GetString("StaffId", string.Empty);
                        password.Text = Arguments.GetString("Password", string.Empty);
                        Login();
                        // The key is removed so a later resume does not log in again; because
                        // Login is async void, this runs as soon as Login reaches its first await.
                        Arguments.Remove("DoLogin");
                    }
                }
            }
        }

        /// <summary>
        /// Runs replication and then the licence check, each in its own try block, so a replication
        /// failure still lets the licence check run. Each failure is logged and shown in a closable
        /// dialog.
        /// </summary>
        private async Task InitialReplication(ReplicationType replicationType)
        {
            try //Replication.
            {
                await ReplicateAsync(replicationType);
            }
            catch (Exception ex)
            {
                BaseModel.LogException(ex);
                AlertDialog.Builder builder = new AlertDialog.Builder(Context);
                builder.SetMessage(Resource.String.string_initialreplicationerror);
                builder.SetPositiveButton(Resource.String.text_close, (sender, args) => { });
                builder.Show();
            }

            // The licence check decides whether the login button is enabled, so it runs even when
            // replication failed.
            try //Licence check.
            {
                await CheckLicence();
            }
            catch (Exception ex)
            {
                BaseModel.LogException(ex);
                AlertDialog.Builder builder = new AlertDialog.Builder(Context);
                builder.SetMessage(Resource.String.string_berror);
                builder.SetPositiveButton(Resource.String.text_close, (sender, args) => { });
                builder.Show();
            }

            // The done flag and the timestamp are recorded whatever the outcome, so a failed
            // attempt is not retried within 60 minutes or within this process.
            AppData.InitialReplicationDone = true;
            Utils.Utils.PreferenceUtils.SetLong(this.Activity, "LastReplication", DateTime.Now.Ticks);
        }


        /// <summary>
        /// Shows when the most recent sync record was created, using the short date and time "g"
        /// format of the current culture; the not-available text is used when there is no record or
        /// it has no CreateDate.
        /// </summary>
        private async Task UpdateTimeStamp()
        {
            DataSync dataSync = await dataSyncModel.DataSyncGetLast();
            if (dataSync != null)
            {
                if (dataSync.CreateDate.HasValue)
                {
                    lastUpdated.Text = string.Format(GetString(Resource.String.string_lastupdated),
                        dataSync.CreateDate.Value.ToString("g"));
                }
                else
                {
                    lastUpdated.Text = string.Format(GetString(Resource.String.string_lastupdated),
                        GetString(Resource.String.string_notavailable));
                }
            }
            else
            {
                lastUpdated.Text = string.Format(GetString(Resource.String.string_lastupdated),
                    GetString(Resource.String.string_notavailable));
            }
        }

        /// <summary>
        /// Posted to the UI thread because callers may run on background tasks; the button state
        /// and canLogin always change together.
        /// </summary>
        private void DisableLogin()
        {
            Activity.RunOnUiThread(() =>
            {
                loginButton.Enabled = false;
                canLogin = false;
            });
        }

        private void EnableLogin()
        {
            Activity.RunOnUiThread(() =>
            {
                loginButton.Enabled = true;
                canLogin = true;
            });
        }

        /// <summary>
        /// Shows a progress dialog while a background task loads the terminal, registers the device
        /// and asks for the licence status. The status is then handled on the UI thread.
        /// </summary>
        private async Task CheckLicence()
        {
            var dialog = new InventoryProgressDialog(this.Activity);
            dialog.SetMessage(GetString(Resource.String.string_licence_connecting));
            dialog.Show();
            // Inside the task, the TerminalId preference is combined with the device to form the
            // unique id that is used for both registration and validation.
            await Task.Run(async () =>
            {
                var terminalId = Utils.Utils.PreferenceUtils.GetString(this.Activity, "TerminalId", "");
                await LoadTerminal();
                // A failed registration is ignored so the validity check below still runs.
                try
                {
                    Licence.RegisterDevice(terminalId, DeviceUtils.GetUniqueId(Activity.ContentResolver, terminalId));
                }
                catch (Exception)
                {
                    // ignored
                }

                Licence.LicenceStatus licenceStatus =
                    Licence.IsValidLicense(DeviceUtils.GetUniqueId(Activity.ContentResolver, terminalId));
                // View changes must happen on the UI thread; RunOnUiThread posts this block and
                // does not wait for it, so the progress dialog below can be dismissed before the
                // block runs.
                this.Activity.RunOnUiThread(async () =>
                {
                    if (licenceStatus == Licence.LicenceStatus.Valid)
                    {
                        EnableLogin();
                        licence.Visibility = ViewStates.Gone;
                    }
                    else if (licenceStatus == Licence.LicenceStatus.Expired)
                    {
                        licence.Text = GetString(Resource.String.string_licence_expired);
                        DisableLogin();
                        licence.Visibility = ViewStates.Visible;
                    }
                    else if (licenceStatus == Licence.LicenceStatus.Blocked)
                    {
                        licence.Text = GetString(Resource.String.string_licence_blocked);
                        DisableLogin();
                        licence.Visibility = ViewStates.Visible;
                    }
                    else // Invalid
                    {
                        // An invalid full licence falls back to the trial check: a valid trial
                        // enables login and shows the days left, otherwise login is disabled and
                        // the invalid-licence text is shown.
                        bool valid = await License.IsValidTrialLicense();
                        if (valid)
                        {
                            DisplayValidTrialLicence();
                            EnableLogin();
                        }
                        else
                        {
                            licence.Text = GetString(Resource.String.string_invalidlicence);
                            DisableLogin();
                        }

                        licence.Visibility = ViewStates.Visible;
                    }
                });
            });
            dialog.Dismiss();
        }

        /// <summary>
        /// Fills the licence text with the number of trial days left; being async void, the text
        /// appears after the await completes.
        /// </summary>
        public async void DisplayValidTrialLicence()
        {
            int days = await License.TrialPeriodDaysLeft();
            licence.Text = string.Format(GetString(Resource.String.string_trial), days);
        }

        /// <summary>
        /// Fire-and-forget wrapper so menu handlers can start replication without awaiting it.
        /// </summary>
        public async void StartReplication(ReplicationType replicationType, bool clearDB = false)
        {
            await ReplicateAsync(replicationType, clearDB);
        }

        /// <summary>
        /// Runs a full replication cycle: it hides the keyboard and, when asked, clears the
        /// database first. It then replicates on a background task while a polled progress dialog
        /// shows counts. Errors are caught inside the task and reported only after the dialog
        /// closes.
        /// </summary>
        public async Task ReplicateAsync(ReplicationType replicationType, bool clearDB = false)
        {
            // The keyboard is hidden through the focused view's window token; with no focused view
            // there is nothing to hide.
            View view = Activity.CurrentFocus;

            if (view != null)
            {
                InputMethodManager imm =
                    (InputMethodManager) (Context.GetSystemService(Context.InputMethodService));
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }

            // An Add replication clears only customer and vendor data, and every other type drops
            // and recreates the whole database.
            if (clearDB)
            {
                await ClearDB(replicationType == ReplicationType.Add);
            }

            string storeId = Utils.Utils.PreferenceUtils.GetString(this.Activity, "StoreId", "");
            string terminalId = Utils.Utils.PreferenceUtils.GetString(this.Activity, "TerminalId", "");
            var dialog = new InventoryProgressDialog(this.Activity);
            dialog.SetMessage(GetString(Resource.String.string_replicatedata));
            dialog.Show();
            
            // The screen is kept on during the long replication and the flag is cleared again
            // after the task.
            Activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            // Starts polling the latest sync record to update the dialog text; polling stops once
            // the dialog is dismissed.
            CheckDBStatus(dialog);

            bool replicationError = false;
            Exception replicationException = null;
            // The error is stored in locals rather than thrown, so the timestamp update, screen
            // flag and dialog cleanup below always run.
            await Task.Run(async () =>
            {
                try
                {
                    new Replication("", "", 10).ReplicateAll(storeId, terminalId, "", replicationType);
                    await LoadTerminal();
                    Utils.Utils.PreferenceUtils.SetBool(Activity, "FullReplication", false);
                    hasInitialized = true;
                }
                catch (Exception e)
                {
                    replicationError = true;
                    replicationException = e;
                }
            });

            // Refreshed after success and after failure alike, so the label reflects whatever was
            // synced.
            await UpdateTimeStamp();

            Activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            
            dialog.Dismiss();

            if (replicationError)
            {
                // The innermost exception is logged and checked, because it carries the actual
                // cause.
                replicationException = BaseModel.GetInnerException(replicationException);
                BaseModel.LogException(replicationException);
                // An InventoryException maps to its own message resource, and any other error
                // shows the generic replication error.
                if (replicationException is InventoryException)
                {
                    int resourceId =
                        BaseModel.GetErrorMessageResource(replicationException as InventoryException);
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetMessage(resourceId);
                    builder.SetPositiveButton(Resource.String.text_close, (sender, args) => { });
                    builder.Show();
                }
                else
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(this.Activity);
                    builder.SetMessage(Resource.String.string_replicationerror);
                    builder.SetPositiveButton(Resource.String.text_close, (sender, args) => { });
                    builder.Show();
                }
            }
        }

        /// <summary>
        /// Reads TerminalId and StoreId from preferences and stores the matching terminal in
        /// AppData.Terminal, which Login checks before it signs anyone in.
        /// </summary>
        private async Task LoadTerminal()
        {
            string terminalId = Utils.Utils.PreferenceUtils.GetString(this.Activity, "TerminalId", "");
            string storeId = Utils.Utils.PreferenceUtils.GetString(this.Activity, "StoreId", "");
            Terminal terminal = await terminalModel.GetTerminal(terminalId, storeId);
            AppData.Terminal = terminal;
        }

        /// <summary>
        /// Polls on a background task: it reads the latest sync record, posts its progress to the
        /// dialog on the UI thread, sleeps 500 ms and starts itself again until the dialog is
        /// dismissed.
        /// </summary>
        private void CheckDBStatus(InventoryProgressDialog dialog)
        {
            Task.Run(async () =>
            {
                DataSync dataSync = await dataSyncModel.DataSyncGetLast();
                if (dataSync != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // The LastKey marker record is not shown; any other record appears as
                        // "<Id> <Count>/<TotalCount>", for example a Count of 120 and a TotalCount
                        // of 500 give "<Id> 120/500".
                        if (dataSync.Id != DataSyncCode.LastKey.ToString())
                        {
                            if (!dialog.IsDismissed) //Thread may finish before initial call to have consistency.
                            {
                                Utils.Utils.LogUtils.Log(dataSync.Id + " " + dataSync.Count + "/" +
                                                         dataSync.TotalCount);
                                dialog.SetMessage(dataSync.Id + " " + dataSync.Count + "/" + dataSync.TotalCount);
                            }
                        }
                    });
                }

                // The sleep blocks a thread-pool thread, not the UI thread, and sets the polling
                // interval.
                Thread.Sleep(500);

                if (!dialog.IsDismissed) //Thread may finish before initial call to have consistency.
                {
                    CheckDBStatus(dialog);
                }
            });
        }

        /// <summary>
        /// Returns false so the event is not consumed and the default handling of the editor action
        /// still takes place.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            int id = v.Id;
            if (id == Resource.Id.PasswordEditText && actionId == ImeAction.Done)
            {
                Login();
            }

            return false;
        }

        public void OnClick(View v)
        {
            int id = v.Id;
            if (id == Resource.Id.loginButton)
            {
                Login();
            }
        }

        /// <summary>
        /// Checks run in order: a missing or unknown terminal or store shows a message even while
        /// login is disabled, and then canLogin silently blocks a disabled login.
        /// </summary>
        private async void Login()
        {
            if (AppData.Terminal == null ||
                AppData.Terminal is UnknownTerminal ||
                AppData.Terminal.Store == null ||
                AppData.Terminal.Store is UnknownStore)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.string_notstoreterminal);
                builder.SetPositiveButton(Resource.String.text_close, (sender, args) => { });
                builder.Show();
                return;
            }

            if (!canLogin)
            {
                return;
            }

            // On success the fields are cleared and focus returns to the user name, so the screen
            // is empty after the menu closes; on failure nothing here changes.
            bool logedIn = await userModel.Login(userName.Text, password.Text);
            if (logedIn)
            {
                userName.RequestFocus();
                userName.Text = string.Empty;
                password.Text = string.Empty;

                var intent = new Intent();
                intent.SetClass(this.Activity, typeof(MenuActivity));
                // Started for a result so OnActivityResult can act when the menu finishes.
                StartActivityForResult(intent, MenuActivityRequestcode);
            }
        }

        /// <summary>
        /// Shows a non-cancellable progress dialog while the deletion runs on a background task.
        /// </summary>
        private async Task ClearDB(bool customerVendorOnly = false)
        {
            var clearDatabaseProgressDialog = new ProgressDialog(Activity);
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.SetTitle(Resources.GetString(Resource.String.string_clearing_title));
            clearDatabaseProgressDialog.SetMessage(Resources.GetString(Resource.String.string_clearing_body));
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.Show();

            await Task.Run(() =>
            {
                if (customerVendorOnly)
                {
                    DB.DeleteCustomerVendor();
                }
                else
                {
                    DB.DeleteDatabase();
                    DB.CreateDatabase();
                }
            });

            // Resetting LastReplication to 0 makes the 60-minute check in OnResume pass the next
            // time it runs.
            Utils.Utils.PreferenceUtils.SetLong(this.Activity, "LastReplication", 0);

            clearDatabaseProgressDialog.Dismiss();
        }

        /// <summary>
        /// The point-of-sale menu entries are added only when that app's package is installed on
        /// the device, and before the common entries.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            if (AppUtils.IsPackageInstalled("melrivik.omni.pos.android", this.Activity))
            {
                inflater.Inflate(Resource.Menu.login_fragment_menu_pos, menu);
            }

            inflater.Inflate(Resource.Menu.login_fragment_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Handled items return true; the error-log case breaks instead, so it also falls through
        /// to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Resource.Id.action_replication_all:
                    // Starts a full replication without clearing the database and returns at once
                    // without waiting for it.
                    StartReplication(ReplicationType.All);
                    return true;
                case Resource.Id.action_replication_settings:
                    var settingsIntent = new Intent();
                    settingsIntent.SetClass(this.Activity, typeof(SettingsActivity));
                    StartActivity(settingsIntent);
                    return true;
                case Resource.Id.action_errorlog:
                    var errorLogIntent = new Intent();
                    errorLogIntent.SetClass(this.Activity, typeof(ErrorLogActivity));
                    StartActivity(errorLogIntent);
                    break;
                case Resource.Id.action_launch_retailpos:
                    PackageManager pm = Activity.PackageManager;
                    try
                    {
                        // GetLaunchIntentForPackage returns null when the package has no launch
                        // activity, and the item is then treated as handled with no other effect.
                        Intent launchPos = pm.GetLaunchIntentForPackage("melrivik.omni.pos.android");
                        if (launchPos == null)
                        {
                            return true;
                        }

                        launchPos.AddFlags(ActivityFlags.ClearTop);
                        launchPos.AddFlags(ActivityFlags.SingleTop);
                        StartActivity(launchPos);
                        // The point-of-sale app is brought forward with ClearTop and SingleTop,
                        // and this activity finishes so the back button does not return to login.
                        Activity.Finish();
                        return true;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// After the menu ends with Ok, the point-of-sale app is launched with the menu's result
        /// extras and this activity finishes; a missing app or a launch exception leaves the login
        /// screen in place.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum]Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok && requestCode == MenuActivityRequestcode)
            {
                PackageManager pm = Activity.PackageManager;
                try
                {
                    Intent intent = pm.GetLaunchIntentForPackage("melrivik.omni.pos.android");
                    if (intent == null)
                    {
                        return;
                    }

                    intent.AddFlags(ActivityFlags.ClearTop);
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.PutExtras(data.Extras);
                    StartActivity(intent);
                    Activity.Finish();
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }
    }
}
