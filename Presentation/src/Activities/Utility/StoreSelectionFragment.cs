/*
 * Lets the user pick a store, or type a store id by hand, and edit the terminal id and server URL,
 * then saves all three to preferences and restarts login. Stores come from TerminalModel with one
 * extra entry appended whose id is the WriteStoreIdCode marker, and choosing that entry shows the
 * manual store-id field. The button first shows a yes/no confirmation, and only the Yes path
 * checks input, writes preferences and opens LoginActivity.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using Presentation.Activities.Login;
using Presentation.Activities.Base;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using Android.Support.V7.App;
using Android.Content;

namespace Presentation.Activities.Utility
{
    public class StoreSelectionFragment : InventoryFragment, View.IOnClickListener, AdapterView.IOnItemSelectedListener
    {
        /// <summary>
        /// Marker id for the appended manual-entry item; OnItemSelected and OnClick recognise that
        /// item by comparing ids with this value.
        /// </summary>
        private const string WriteStoreIdCode = "WriteStoreIdCode";

        TerminalModel terminalModel;
        /// <summary>
        /// Holds the loaded stores plus the manual-entry item, in the same order as the spinner
        /// rows, so a spinner position indexes straight into this list. It is null until LoadStores
        /// finishes.
        /// </summary>
        List<Store> stores;

        Spinner storeSelectionSpinner;
        TextView storeIdHeader;
        EditText storeId;
        EditText terminal;
        EditText url;

        public static StoreSelectionFragment NewInstance()
        {
            return new StoreSelectionFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            terminalModel = new TerminalModel(Activity);

            string caption = Arguments.GetString("Caption", string.Empty);
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }
            
            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_storeselection, null, true);

            storeSelectionSpinner = parent.FindViewById<Spinner>(Resource.Id.storeSelectionSpinner);
            storeIdHeader = parent.FindViewById<TextView>(Resource.Id.storeIdHeader);
            storeId = parent.FindViewById<EditText>(Resource.Id.storeId);
            terminal = parent.FindViewById<EditText>(Resource.Id.terminal);
            url = parent.FindViewById<EditText>(Resource.Id.url);
            
            storeSelectionSpinner.OnItemSelectedListener = this;
            // The terminal and URL fields start from saved preferences, or empty if none were
            // saved.
            terminal.Text = PreferenceUtils.GetString(Activity, "TerminalId", "");
            url.Text = PreferenceUtils.GetString(Activity, "Url", "");

            parent.FindViewById<Button>(Resource.Id.button).SetOnClickListener(this);

            LoadStores();
            return parent;
        }

        private async void LoadStores()
        {
            stores = await terminalModel.StoresGetAll();

            // Appended last, so the real stores keep their positions and the manual option is
            // always the final row.
            stores.Add(new Store(WriteStoreIdCode) { Name = GetString(Resource.String.write_store_id) });

            ArrayAdapter adapterSelect = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, stores.Select(x => x.Name).ToList());
            adapterSelect.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            storeSelectionSpinner.Adapter = adapterSelect;

            // Preselects the row whose id matches the saved StoreId preference.
            storeSelectionSpinner.SetSelection(stores.IndexOf(stores.FirstOrDefault(x => x.Id == PreferenceUtils.GetString(Activity, "StoreId", ""))));
        }

        #region Spinner

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // The position is a spinner row, matching the index in stores. Choosing the manual
            // entry reveals the store-id field and focuses it; any other store hides it with Gone
            // so it takes no space.
            if (stores[position].Id == WriteStoreIdCode)
            {
                storeIdHeader.Visibility = ViewStates.Visible;
                storeId.Visibility = ViewStates.Visible;
                storeId.RequestFocus();
            }
            else
            {
                storeIdHeader.Visibility = ViewStates.Gone;
                storeId.Visibility = ViewStates.Gone;
            }
        }

        public void OnNothingSelected(AdapterView parent)
        {
        }

        #endregion

        #region Click

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.button:
                    Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                    builder.SetMessage(Resource.String.warning_deletes_data);
                    builder.SetPositiveButton(Resource.String.confirmation_yes, (sender, args) =>
                    {
                        string storeIdValue = string.Empty;
                        // Guards a Yes that comes before LoadStores finishes or while no row is
                        // selected; the dialog just closes with nothing saved.
                        if (stores == null || storeSelectionSpinner.SelectedItemPosition < 0)
                        {
                            return;
                        }
                        if (stores[storeSelectionSpinner.SelectedItemPosition].Id == WriteStoreIdCode)
                        {
                            // Manual entry needs non-empty text; otherwise a warning is shown and
                            // nothing is saved, so the user can fill the field and try again.
                            if (!string.IsNullOrEmpty(storeId.Text))
                            {
                                storeIdValue = storeId.Text;
                            }
                            else
                            {
                                Android.Support.V7.App.AlertDialog.Builder warningBuilder = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                                warningBuilder.SetMessage(Resource.String.empty_storeId);
                                warningBuilder.SetPositiveButton(Resource.String.ok, (o, eventArgs) => { });
                                warningBuilder.Show();
                                return;
                            }
                        }
                        else
                        {
                            storeIdValue = stores[storeSelectionSpinner.SelectedItemPosition].Id;
                        }

                        // All three values are written before LoginActivity starts, and the
                        // terminal and URL are saved as typed, even when empty.
                        PreferenceUtils.SetString(Activity, "StoreId", storeIdValue);
                        PreferenceUtils.SetString(Activity, "TerminalId", terminal.Text);
                        PreferenceUtils.SetString(Activity, "Url", url.Text);

                        Intent intent = new Intent();
                        // The FullReplication extra is set to true for LoginActivity, and ClearTop
                        // with SingleTop reuses an existing login instance and removes the screens
                        // above it.
                        intent.PutExtra("FullReplication", true);
                        intent.SetClass(Activity, typeof(LoginActivity));
                        intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                        StartActivity(intent);
                    });
                    builder.SetNegativeButton(Resource.String.confirmation_no, (sender, args) => { });
                    builder.Show();
                    break;
            }
        }

        #endregion
    }
}
