/*
 * Lists the masks of the terminal's store for one mask type and optional group. From the list the
 * user can open a mask's counting areas or send or clear its worksheet. The activity hosts the
 * fragment, passes its intent extras as arguments, and sends Up to the menu. The fragment reads
 * Caption, MaskType and MaskGroup once when its view is built, and reloads the list on every
 * resume, so the results of sending, clearing or counting show up on return. The overflow menu
 * works through the selectedMask field, which is fetched before the popup opens and read, then
 * cleared, when an action is picked.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.CountingArea;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using Presentation.Models;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using static Android.Support.V7.Widget.PopupMenu;

namespace Presentation.Activities.MaskList
{
    /// <summary>
    /// Listing orientation and screen size here keeps rotation from recreating the activity.
    /// </summary>
    [Activity(Label = "MaskList", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MaskListActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.arrow_back);

            // Runs only on first creation; a restored activity already has its fragment.
            if (bundle == null)
            {
                var fragment = MaskListFragment.NewInstance();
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
                // Up returns to an existing menu instance and finishes the activities above it.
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

    public class MaskListFragment : InventoryFragment, IOnMenuItemClickListener
    {
        private MaskType maskType;
        private string maskGroup;
        /// <summary>
        /// Mask chosen through the overflow menu. It is fetched fresh in OverflowClicked and
        /// cleared once a menu action is picked.
        /// </summary>
        private Mask selectedMask;

        private MaskModel maskModel;
        private MaskListAdapter adapter;
        private RecyclerView maskRecyclerView;

        public static MaskListFragment NewInstance()
        {
            var fragment = new MaskListFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            maskModel = new MaskModel(Activity);
            var title = Arguments.GetString("Caption");
            // Bundle.GetInt yields 0 when MaskType is absent, so a missing extra maps to the
            // enum's zero value.
            maskType = (MaskType)Arguments.GetInt("MaskType");
            maskGroup = string.Empty;
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = title;

            // Without a MaskGroup extra the group stays an empty string, and that empty value is
            // what GetMasks receives.
            if (Arguments.ContainsKey("MaskGroup"))
                maskGroup = Arguments.GetString("MaskGroup");

            var view = ViewUtils.Inflate(inflater, Resource.Layout.MaskListFragment, null);

            maskRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.rvItem);
            maskRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskRecyclerView.HasFixedSize = true;
            maskRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new MaskListAdapter(ItemClicked, OverflowClicked);
            maskRecyclerView.SetAdapter(adapter);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Loading here rather than in OnCreateView refreshes the list each time the user comes
            // back from the counting areas or the journal.
            LoadMasks();
        }
        private async void OverflowClicked(View view, Mask mask)
        {
            // The popup opens only after the full mask has been fetched by id, so the menu actions
            // work on that fetched copy rather than on the row's instance.
            selectedMask = await maskModel.MaskGetById(mask.Id);

            PopupMenu menu = new PopupMenu(Activity, view);
            menu.Inflate(Resource.Menu.worksheetMenu);
            menu.SetOnMenuItemClickListener(this);
            menu.Show();
        }
        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_send:
                    // SendWorkSheet reads selectedMask before its first await, so clearing the
                    // field right after still sends the chosen mask.
                    SendWorkSheet();
                    selectedMask = null;
                    return true;
                case Resource.Id.action_clear_worksheet:
                    // Copied to a local first so the dialog's OK callback still has the mask after
                    // the field is cleared.
                    Mask mask = this.selectedMask;
                    selectedMask = null;
                    AlertDialog.Builder alert = new AlertDialog.Builder(this.Activity);
                    alert.SetMessage(Resource.String.Clear_worksheet);
                    alert.SetPositiveButton(Resource.String.Ok, async delegate (object sender, DialogClickEventArgs args)
                    {
                        // The list reloads only when clearing reports success. Cancel just closes
                        // the dialog.
                        bool response = await maskModel.ClearWorksheet(mask);
                        if (response)
                            LoadMasks();
                    });
                    alert.SetNegativeButton(Resource.String.Cancel, delegate { });
                    alert.Show();
                    break;
            }

            return false;
        }

        private void ItemClicked(Mask mask)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(CountingAreaActivity));
            intent.PutExtra("MaskId", mask.Id);
            intent.PutExtra("Caption", mask.Description);
            // Item and variant are passed on only as a pair and carried through to the journal.
            if (Arguments.ContainsKey("ItemId") && Arguments.ContainsKey("VariantId"))
            {
                intent.PutExtra("ItemId", Arguments.GetString("ItemId"));
                intent.PutExtra("VariantId", Arguments.GetString("VariantId"));
            }

            StartActivity(intent);
        }

        private async void SendWorkSheet()
        {
            // Store, terminal and staff ids come from the current terminal in AppData. The list
            // reloads only when sending reports success.
            bool sent = await maskModel.SendWorksheet(selectedMask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
            if (sent)
                LoadMasks();
        }
        
        private async void LoadMasks()
        {
            var masks = await maskModel.GetMasks(AppData.Terminal.Store.Id, maskGroup, maskType);
            // A null result leaves the previously shown masks in the adapter.
            if (masks != null)
                adapter.SetMasks(masks);
        }
    }
}
