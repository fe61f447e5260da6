/*
 * Lists masks whose journal has at least one line, so they can be sent or cleared. LoadMasks runs
 * on every resume and after each successful send or clear; it filters the result of
 * MaskModel.GetMasks and hands it to MaskListAdapter. The overflow button reloads the mask into
 * selectedMask and shows a popup whose choice sends or clears that mask. Tapping a row opens
 * CountingAreaActivity. A send-all button passes the current list to SendWorksheets and finishes
 * the activity when nothing is left.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Activities.Base;
using Presentation.Activities.CountingArea;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.UnsentWorksheets
{
    public class UnsentWorksheetsFragment : InventoryFragment, PopupMenu.IOnMenuItemClickListener, View.IOnClickListener
    {
        private List<Mask> masks;
        /// <summary>
        /// Filled by OverflowClicked and read by the popup handler, which sets it back to null
        /// after use.
        /// </summary>
        private Mask selectedMask;
        private MaskModel maskModel;
        private MaskListAdapter adapter;
        private RecyclerView maskRecyclerView;

        public static UnsentWorksheetsFragment NewInstance()
        {
            return new UnsentWorksheetsFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            maskModel = new MaskModel(Activity);
            var caption = Arguments.GetString("Caption", string.Empty);
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_masklist, null, true);
            
            // Masks
            maskRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.rvMaskList);
            maskRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskRecyclerView.HasFixedSize = true;
            maskRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            adapter = new MaskListAdapter(ItemClicked, OverflowClicked);
            maskRecyclerView.SetAdapter(adapter);

            var sendAllButton = view.FindViewById<Button>(Resource.Id.btnSendAll);
            sendAllButton.SetOnClickListener(this);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadMasks();
        }

        /// <summary>
        /// The popup appears only after MaskGetById returns, so the menu handler works on the
        /// freshly loaded mask rather than the list item.
        /// </summary>
        private async void OverflowClicked(View view, Mask mask)
        {
            selectedMask = await maskModel.MaskGetById(mask.Id);

            var popupMenu = new PopupMenu(Activity, view);
            popupMenu.Inflate(Resource.Menu.worksheetscontextmenu);
            popupMenu.SetOnMenuItemClickListener(this);
            popupMenu.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            Mask mask;
            switch (item.ItemId)
            {
                case Resource.Id.sendworksheet:
                    // SendWorkSheet reads selectedMask synchronously when it passes it to the
                    // model, before its first await, so clearing the field on the next line does
                    // not affect this send.
                    SendWorkSheet();
                    selectedMask = null;
                    return true;
                case Resource.Id.clearworksheet:
                    // Copied to a local because selectedMask is cleared before the user answers
                    // the dialog.
                    mask = selectedMask;
                    selectedMask = null;
                    var builder = new AlertDialog.Builder(Activity);
                    builder.SetMessage(Resource.String.msg_clear_worksheet);
                    builder.SetPositiveButton(Resource.String.yes, async (sender, args) =>
                    {
                        var cleared = await maskModel.ClearWorksheet(mask);
                        // The list reloads only if the model reports that the worksheet was
                        // cleared.
                        if (cleared)
                        {
                            LoadMasks();
                        }

                    });
                    builder.SetNegativeButton(Resource.String.no, (sender, args) => { });
                    builder.Show();
                    break;
            }

            return false;
        }

        private void ItemClicked(Mask mask)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(CountingAreaActivity));
            // The mask id is passed, with its description as the caption, to the counting-area
            // screen.
            intent.PutExtra("MaskId", mask.Id);
            intent.PutExtra("Caption", mask.Description);
            StartActivity(intent);
        }

        private async void LoadMasks()
        {
            var result = await maskModel.GetMasks();
            if (result != null)
            {
                // Masks with no journal lines are dropped; for example, masks with 0, 2 and 5
                // lines show as two rows. A null result leaves the previous list in place.
                var validMasks = result.Where(mask => mask.Journal.NumberOfJournalLines > 0).ToList();
                masks = validMasks;
                adapter.SetMasks(validMasks);
            }
        }

        private async void SendWorkSheet()
        {
            var succeeded = await maskModel.SendWorksheet(selectedMask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
            // The list reloads only on success, so a failed send leaves the row where it is.
            if (succeeded)
            {
                LoadMasks();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.btnSendAll:
                    // masks is only set once LoadMasks has completed, so a tap before that does
                    // nothing.
                    if (masks == null)
                    {
                        break;
                    }
                    await maskModel.SendWorksheets(masks, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
                    // SendWorksheets removes each mask it sends from this list, so the count check
                    // below sees what is left unsent; the reload is not awaited.
                    LoadMasks();
                    if (masks.Count == 0)
                    {
                        Activity.Finish();
                    }

                    break;
            }
        }
    }
}
