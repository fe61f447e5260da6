/*
 * Shows the error log on its own screen. The activity only hosts one fragment. That fragment asks
 * LogModel for the last rows without blocking, hands them to an ErrorLogAdapter, and on a row tap
 * builds a dialog from that entry's non-empty fields.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils.Utils;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Presentation.Activities.ErrorLog
{
    /// <summary>
    /// Opened from the login screen, so Up goes back there like Back does.
    /// </summary>
    [Activity(Label = "@string/menu_error_log", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ErrorLogActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The Up arrow turns on here, and OnOptionsItemSelected handles its Home id.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A non-null bundle means the fragment manager is rebuilding the screen and restores
            // the fragment it already held, so adding one again would stack a second copy.
            if (bundle == null)
            {
                ErrorLogFragment fragment = ErrorLogFragment.NewInstance();

                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                // Replace rather than Add keeps exactly one fragment in the content container.
                transaction.Replace(this.ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }

    /// <summary>
    /// Lists the latest error log entries by date, newest first as the log gives them; a tap
    /// shows the entry in full.
    /// </summary>
    public class ErrorLogFragment : InventoryFragment
    {
        LogModel logModel;

        RecyclerView recyclerView;
        ErrorLogAdapter adapter;

        public static ErrorLogFragment NewInstance()
        {
            return new ErrorLogFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A new LogModel is made on every view creation, tied to the current activity.
            logModel = new LogModel(Activity);

            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_recyclerview, null, true);

            recyclerView = parent.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            // The adapter calls ItemClicked with the Log of the tapped row.
            adapter = new ErrorLogAdapter(ItemClicked);
            recyclerView.SetAdapter(adapter);

            // LoadData returns at its first await, so the view is shown empty and the rows appear
            // when the query finishes.
            LoadData();

            return parent;
        }

        private async void LoadData()
        {
            List<Log> logs = await logModel.GetLastRows();
            adapter.SetItems(logs);
        }

        private void ItemClicked(Log log)
        {
            // Null or empty parts are filtered out before joining. For example, an entry with only
            // a message and a source shows two lines and no blank ones.
            var details = new List<string> { log.Message, log.Source, log.Exception, log.StackTrace };

            // The title is the entry's creation time in the current culture's full date and time
            // pattern.
            new AlertDialog.Builder(Activity)
                .SetTitle(log.CreateDate.ToString("F"))
                .SetMessage(string.Join(Environment.NewLine, details.FindAll(text => !string.IsNullOrEmpty(text))))
                .SetPositiveButton(Resource.String.text_close, (sender, args) => { })
                .Show();
        }
    }
}
