/*
 * Edits the connection settings kept through PreferenceUtils: store id, terminal id, service URL,
 * timeout and a debug flag. OnResume fills the fields from preferences and only then attaches text
 * watchers, so later edits to store, terminal or URL set urlChanged. OnPause detaches the watchers
 * and writes everything back when the timeout parses as an integer. GoBack, called by the hosting
 * activity, offers to rebuild the local database when that flag is set. A test button pings the
 * service at the typed URL, and a long press on it reveals the debug checkbox.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Database;
using Presentation.Activities.Base;
using Presentation.Utils;
using Presentation.Utils.Utils;
using WsUtils = MelriVik.Omni.Inventory.Infrastructure.Data.WS.Utils.Utils;

namespace Presentation.Activities.Settings
{
    public class SettingsFragment : InventoryFragment, Android.Text.ITextWatcher, View.IOnClickListener, View.IOnLongClickListener
    {
        /// <summary>
        /// Set by OnTextChanged for any of the three watched fields, not only the URL, and reset by
        /// ClearDB.
        /// </summary>
        private bool urlChanged;
        private EditText storeId;
        private EditText terminalId;
        private EditText url;
        private EditText timeout;
        private TextView version;
        private CheckBox debugMenu;

        public static SettingsFragment NewInstance()
        {
            return new SettingsFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_settings, null, true);

            storeId = view.FindViewById<EditText>(Resource.Id.storeId);
            terminalId = view.FindViewById<EditText>(Resource.Id.terminalId);
            url = view.FindViewById<EditText>(Resource.Id.url);
            timeout = view.FindViewById<EditText>(Resource.Id.timeout);
            version = view.FindViewById<TextView>(Resource.Id.version);
            var testbutton = view.FindViewById<Button>(Resource.Id.testButton);
            testbutton.SetOnClickListener(this);
            testbutton.SetOnLongClickListener(this);
            var cleardatabase = view.FindViewById<Button>(Resource.Id.clearDB);
            cleardatabase.SetOnClickListener(this);
            debugMenu = view.FindViewById<CheckBox>(Resource.Id.debugMenu);

            // The debug checkbox stays hidden until a long press on the test button has stored
            // this flag. From then on it is visible on every later visit.
            if (PreferenceUtils.GetBool(Activity, "DebugSettingsEnabled", false))
            {
                debugMenu.Visibility = ViewStates.Visible;
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            var info = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0);
            // Each field falls back to a built-in default when its preference has never been
            // saved.
            storeId.Text = PreferenceUtils.GetString(Activity, "StoreId", "S0001");
            terminalId.Text = PreferenceUtils.GetString(Activity, "TerminalId", "P0032");
            url.Text = PreferenceUtils.GetString(Activity, "Url", "http://inventory.example/InventoryService/json.svc");
            timeout.Text = PreferenceUtils.GetInt(Activity, "Timeout", 60).ToString();
            // The version name and the version code are each formatted into their own string
            // resource and shown on two lines.
            version.Text = string.Format(GetString(Resource.String.versionname), info.VersionName) + System.Environment.NewLine + string.Format(GetString(Resource.String.versionnumber), info.VersionCode);
            debugMenu.Checked = PreferenceUtils.GetBool(Activity, "DebugSettings", false);

            // Watchers are attached after the saved text is loaded, so filling the fields does not
            // count as a change.
            storeId.AddTextChangedListener(this);
            terminalId.AddTextChangedListener(this);
            url.AddTextChangedListener(this);
        }

        public override void OnPause()
        {
            // The watchers are detached here so that the next OnResume does not register them a
            // second time.
            storeId.RemoveTextChangedListener(this);
            terminalId.RemoveTextChangedListener(this);
            url.RemoveTextChangedListener(this);

            int timeoutInt;
            // If the timeout is not a valid integer, for example "abc" or an empty field, TryParse
            // fails and none of the settings are saved on this pause, including store, terminal
            // and URL.
            if (int.TryParse(timeout.Text, out timeoutInt))
            {
                PreferenceUtils.SetString(Activity, "StoreId", storeId.Text);
                PreferenceUtils.SetString(Activity, "TerminalId", terminalId.Text);
                PreferenceUtils.SetString(Activity, "Url", url.Text);
                PreferenceUtils.SetInt(Activity, "Timeout", timeoutInt);
                PreferenceUtils.SetBool(Activity, "DebugSettings", debugMenu.Checked);
                AppData.ClearDebugSettings();
            }
            
            base.OnPause();
        }

        public void AfterTextChanged(Android.Text.IEditable s)
        {
        }

        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count,
            int after)
        {
        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {
            // Any edit counts, even one that restores the original text.
            urlChanged = true;
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.testButton:
                    // The ping uses the URL as typed, not the saved one, with a fixed 10 in place
                    // of the stored timeout.
                    WsUtils.InitWebService(DeviceUtils.GetDeviceId(Activity.ContentResolver), url.Text, 10);
                    var progressDialog = new Android.App.ProgressDialog(Activity);
                    progressDialog.SetCancelable(false);
                    progressDialog.SetTitle(Resources.GetString(Resource.String.progressdialogtitle));
                    progressDialog.SetMessage(Resources.GetString(Resource.String.progressmessage));
                    progressDialog.SetCancelable(false);
                    progressDialog.Show();
                    var ws = new WsUtils();

                    string message = string.Empty;
                    try
                    {
                        // The ping runs on a worker thread. Either its result string or the
                        // exception message becomes the dialog text, so a failed ping still shows
                        // a message.
                        var pingResult = await Task.Run(() => ws.PingServer());
                        message = pingResult;
                    }
                    catch (Exception e)
                    {
                        message = e.Message;
                    }


                    // The progress dialog is dismissed on both the success and the failure path
                    // before the result dialog opens.
                    progressDialog.Dismiss();
                    var securityDialogBuilder = new Android.App.AlertDialog.Builder(Activity);
                    securityDialogBuilder.SetMessage(message).SetPositiveButton(Resource.String.ok, (sender, args) => { });
                    securityDialogBuilder.Show();
                    break;
                case Resource.Id.clearDB:
                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetMessage(Resource.String.cleardbconfirm);
                    builder.SetPositiveButton(Resource.String.yes, async (sender, args) => await ClearDB());
                    builder.SetNegativeButton(Resource.String.no, (sender, args) => { });
                    builder.Show();
                    break;
            }
        }

        public bool OnLongClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.testButton:
                    // The flag is persisted so the checkbox stays visible when the screen is
                    // reopened. Returning true consumes the long press, so no click follows it.
                    PreferenceUtils.SetBool(Activity, "DebugSettingsEnabled", true);
                    debugMenu.Visibility = ViewStates.Visible;
                    return true;
            }

            return false;
        }

        private async Task ClearDB()
        {
            var clearDatabaseProgressDialog = new Android.App.ProgressDialog(Activity);
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.SetTitle(Resources.GetString(Resource.String.clearingdbtitle));
            clearDatabaseProgressDialog.SetMessage(Resources.GetString(Resource.String.clearingdbmsg));
            clearDatabaseProgressDialog.SetCancelable(false);
            clearDatabaseProgressDialog.Show();

            // Delete and create run together off the UI thread while the non-cancelable dialog
            // blocks input.
            await Task.Run(() =>
            {
                DB.DeleteDatabase();
                DB.CreateDatabase();
            });

            // After the rebuild, the stored replication markers are reset to match the empty
            // database, and urlChanged is cleared so GoBack will not offer the rebuild again.
            AppData.InitialReplicationDone = false;
            PreferenceUtils.SetLong(Activity, "LastReplication", 0);
            PreferenceUtils.SetBool(Activity, "FullReplication", true);
            urlChanged = false;
            clearDatabaseProgressDialog.Dismiss();
        }

        public void GoBack()
        {
            // With no edits the activity just finishes. Otherwise both answers finish it, and
            // "yes" first awaits ClearDB.
            if (urlChanged)
            {
                var builder = new AlertDialog.Builder(Activity);
                builder.SetMessage(Resource.String.settingsChanged);
                builder.SetPositiveButton(Resource.String.yes, async (sender, args) =>
                {
                    await ClearDB();
                    Activity.Finish();
                });
                builder.SetNegativeButton(Resource.String.no, (sender, args) =>
                {
                    Activity.Finish();
                });
                builder.Show();
            }
            else
            {
                Activity.Finish();
            }
        }
    }
}
