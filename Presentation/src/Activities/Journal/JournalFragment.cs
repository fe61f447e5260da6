/*
 * Shows a mask's journal lines for one area and adds items to that mask's worksheet. Items come
 * from the hardware scanner, the camera scanner, a search box or arguments passed in. Each entry
 * ends in ItemSelected. That step may send the user to the variant screen, add a barcode or
 * quick-scan quantity directly, or open JournalLineDialog, and every add ends in ClearSearch,
 * which redraws the list through ShowMask. The shared fields mask, selectedItem and
 * selectedJournalLine carry state between these asynchronous callbacks, and ShowMask resets
 * selectedJournalLine, so each line action must finish its work before calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Activities.Base;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using Presentation.Models;
using ZXing.Mobile;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.Journal
{
    public class JournalFragment : InventoryFragment, SearchView.IOnQueryTextListener, PopupMenu.IOnMenuItemClickListener, View.IOnClickListener
    {
        /// <summary>
        /// Tags the variant screen's request so that OnActivityResult can recognise its result.
        /// </summary>
        private const int VariantScreenRequestCode = 0;
        
        private ItemModel itemModel;
        private MaskModel maskModel;
        /// <summary>
        /// Holds the last quantity dialog so that it can be dismissed before another one opens.
        /// </summary>
        AlertDialog journalDialog;

        /// <summary>
        /// Stays null until LoadMask finishes, and SendWorkSheet replaces it after a successful
        /// send; ShowMask and every worksheet call read it.
        /// </summary>
        Mask mask;
        string areaId;
        Item selectedItem;
        /// <summary>
        /// Set when a line's overflow menu opens, and cleared by every ShowMask.
        /// </summary>
        JournalLine selectedJournalLine;
        ItemLookupAdapter itemLookupAdapter;
        JournalAdapter maskListAdapter;

        RecyclerView maskListRecyclerView;
        SearchView searchView;
        TextView lineCount;
        TextView itemCount;

        public static JournalFragment NewInstance()
        {
            return new JournalFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Without this, OnCreateOptionsMenu would not be called and the post and clear actions
            // would not appear.
            SetHasOptionsMenu(true);
            itemModel = new ItemModel(Activity);
            maskModel = new MaskModel(Activity);

            string maskId = Arguments.GetString("MaskId");
            areaId = Arguments.GetString("AreaId", string.Empty);

            // Shows the Caption argument as the title only when debug settings are off; otherwise
            // the title is left empty.
            if (AppData.UseDebugSettings(Activity) == false && Arguments.ContainsKey("Caption"))
            {
                Activity.Title = Arguments.GetString("Caption");
            }
            else
                Activity.Title = "";

            var root = ViewUtils.Inflate(inflater, Resource.Layout.Fragment_Journal, null, true);
            lineCount = root.FindViewById<TextView>(Resource.Id.lineCount);
            itemCount = root.FindViewById<TextView>(Resource.Id.itemCount);
            maskListRecyclerView = root.FindViewById<RecyclerView>(Resource.Id.maskListRecyclerView);
            maskListRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            maskListRecyclerView.HasFixedSize = true;
            maskListRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = root.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            itemLookupAdapter = new ItemLookupAdapter(ItemClicked);
            // Both adapters share one RecyclerView: ItemSearch swaps in the lookup adapter, and
            // ShowMask puts the journal adapter back.
            maskListAdapter = new JournalAdapter(OverflowClickedAction);

            maskListRecyclerView.SetAdapter(maskListAdapter);

            var imageViewBarcode = root.FindViewById<ImageView>(Resource.Id.imageViewBarcode);
            var drawable = DrawableCompat.Wrap(imageViewBarcode.Drawable);
            DrawableCompat.SetTint(drawable, new Color(ContextCompat.GetColor(Activity, Resource.Color.ls_purple)));
            DrawableCompat.Unwrap(drawable);

            imageViewBarcode.SetOnClickListener(this);

            // The load is not awaited, so the view is returned before the mask exists, and
            // ShowMask runs once it arrives.
            LoadMask(maskId);

            return root;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Scans are received only while the fragment is resumed, and OnPause removes the same
            // handler.
            AppData.SubscribeToScanner(BarcodeScannerOnBarcodeScanned);
        }

        public override void OnPause()
        {
            AppData.UnsubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            base.OnPause();
        }

        async void LoadMask(string maskId)
        {
            mask = await maskModel.MaskGetById(maskId);
            ShowMask();
        }

        void BarcodeScannerOnBarcodeScanned(string code, BarcodeType type)
        {
            // Other symbologies from the hardware scanner are ignored.
            if (type == BarcodeType.Code128)
            {
                HandleBarcodeScanned(code);
            }
        }

        void OverflowClickedAction(View view, JournalLine journalLine)
        {
            selectedJournalLine = journalLine;

            var menu = new PopupMenu(Activity, view);
            menu.Inflate(Resource.Menu.overflow);
            menu.SetOnMenuItemClickListener(this);
            menu.Show();
        }
        
        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.imageViewBarcode:
                    var opts = new MobileBarcodeScanningOptions { PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats() };
                    // The scanner is initialised with the application before it is built, and it
                    // scans only the formats that CameraBarcodeScannerUtils reports.
                    MobileBarcodeScanner.Initialize(Activity.Application);
                    var scanner = new MobileBarcodeScanner();
                    var barcode = await scanner.Scan(opts);
                    // A scan that is cancelled or empty changes nothing.
                    if (barcode != null && !string.IsNullOrEmpty(barcode.Text))
                    {
                        HandleBarcodeScanned(barcode.Text);
                    }
                    break;
            }
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_edit:
                    // The callback persists the new quantity on the selected line and then
                    // redraws; the redraw must come last because ShowMask clears
                    // selectedJournalLine.
                    new JournalLineDialog(selectedJournalLine, mask, JournalLineDialog.JournalLineMode.Edit, async qty =>
                    {
                        selectedJournalLine.Qty = qty;
                        await maskModel.EditItemInWorksheet(mask.Id, selectedJournalLine);
                        ShowMask();
                    }).Show(Activity);
                    return true;
                case Resource.Id.action_delete:
                    DeleteItemInWorkSheet();
                    return true;
                case Resource.Id.action_items:

                    var uombuilder = new AlertDialog.Builder(Activity);
                    uombuilder.SetTitle(Resource.String.line_changeunit);

                    // Preselects the line's current unit; for example, with units [PCS, BOX] and a
                    // line in BOX the index is 1, and if the unit is not found it is -1.
                    int uomselectedIndex = selectedJournalLine.Item.ItemUOMs.FindIndex(x => x.Code == selectedJournalLine.UnitOfMeasure.Code);

                    uombuilder.SetSingleChoiceItems(selectedJournalLine.Item.ItemUOMs.Select(x => x.Code).ToArray(), uomselectedIndex, (sender, args) =>
                    {
                        uomselectedIndex = args.Which;
                    });

                    uombuilder.SetPositiveButton(Resource.String.ok, async (sender, args) =>
                    {
                        // OK with nothing checked (the line's unit is not in the list) keeps the
                        // line as it is.
                        if (uomselectedIndex < 0) return;
                        selectedJournalLine.UnitOfMeasure = selectedJournalLine.Item.ItemUOMs[uomselectedIndex];
                        await maskModel.EditItemInWorksheet(mask.Id, selectedJournalLine);
                        ShowMask();
                    });

                    // The empty handler only closes the dialog.
                    uombuilder.SetNegativeButton(Resource.String.Cancel, (sender, args) =>
                    {

                    });

                    uombuilder.Show();
                    return true;
                default:
                    return false;
            }
        }

        async void DeleteItemInWorkSheet()
        {
            var result = await maskModel.DeleteItemInWorksheet(mask.Id, selectedJournalLine);
            // The line is removed from the local list only when the delete succeeds, but the list
            // is redrawn either way so the selection is reset.
            if (result)
            {
                mask.Journal.JournalLines.Remove(selectedJournalLine);
            }
            
            ShowMask();
        }

        async void ShowMask()
        {
            // Only lines whose AreaId exactly equals this fragment's areaId are shown.
            maskListAdapter.SetJournalLines(mask.Journal.JournalLines.Where(line => line.AreaId == areaId
            ).ToList());

            // Reattaching the journal adapter replaces any search results that ItemSearch had
            // shown.
            maskListRecyclerView.SetAdapter(maskListAdapter);

            selectedJournalLine = null;

            lineCount.Text = string.Format(GetString(Resource.String.linescountwitharea), mask.Journal.NumberOfJournalLinesWithArea(areaId));
            // The item total is rounded to two decimals; for example, 3.456 is shown as 3.46.
            itemCount.Text = string.Format(GetString(Resource.String.itemscountwitharea), Math.Round(mask.Journal.NumberOfItemsInJournalLinesWithArea(areaId),2));

            // ItemId and VariantId arguments open that item once, as if it had been selected.
            if (Arguments.ContainsKey("ItemId") && Arguments.ContainsKey("VariantId"))
            {
                string itemId = Arguments.GetString("ItemId");
                string variantId = Arguments.GetString("VariantId");
                // They are removed before the awaits below, so later ShowMask calls do not select
                // the item again.
                Arguments.Remove("ItemId");
                Arguments.Remove("VariantId");

                var item = await itemModel.ItemGetByItemId(itemId);
                if (!string.IsNullOrEmpty(variantId))
                {
                    item.Variant = await itemModel.VariantGetById(itemId, variantId);
                }

                ItemSelected(item);
            }
        }
        
        async void ItemClicked(Item item)
        {
            var barcode = item.Barcode;
            // Reloads the full item by Id and keeps the barcode from the lookup row; if the reload
            // finds nothing, the click is ignored.
            item = await itemModel.ItemGetByItemId(item.Id);
            if (item != null && barcode != null)
            {
                item.Barcode = barcode;
            }
            if (item == null) return;
            ItemSelected(item);
        }

        async void ItemSelected(Item item, decimal barcodeQty = 0m)
        {
            selectedItem = item;
            // An item with variants but no variant chosen goes to VariantActivity first; the flow
            // resumes in OnActivityResult.
            if (item.HasVariants && item.Variant == null)
            {
                Intent variantIntent = new Intent();
                variantIntent.SetClass(Activity, typeof(VariantActivity));
                variantIntent.PutExtra("ItemId", item.Id);
                StartActivityForResult(variantIntent, VariantScreenRequestCode);
            }
            else if (barcodeQty > 0)
            {
                // A positive quantity from a barcode lookup is added directly, without the dialog.
                await maskModel.AddItemToWorksheet(mask, selectedItem, barcodeQty, areaId);
                ClearSearch();
            }
            else
            {
                ShowJournalLineDialog();
            }
        }

        public override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && resultCode == Android.App.Result.Ok)
            {
                // After a variant is chosen, the flow continues through ShowJournalLineDialog, so
                // a barcode quantity from before the variant screen is not used.
                string variantId = data.Extras.GetString("VariantId");
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                ShowJournalLineDialog();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        async void ShowJournalLineDialog()
        {
            // QuickScan mode skips the dialog and adds the mask's quick-scan quantity.
            if (mask.QuantityMethod.MaskQuantityMethod == MaskQuantityMethod.QuickScan)
            {
                await maskModel.AddItemToWorksheet(mask, selectedItem, mask.QuantityMethod.QuickScanQty, areaId);
                ClearSearch();
            }
            else
            {
                var mode = JournalLineDialog.JournalLineMode.New;
                // With ChangeQty (one line per item), a matching item and variant opens the dialog in edit
                // mode; a line with no variant matches any variant of that item.
                if (mask.EntryType == MaskEntryType.ChangeQty && mask.Journal.JournalLines.FirstOrDefault(x => x.Item.Id == selectedItem.Id && (x.Item.Variant == null || x.Item.Variant.Id == selectedItem.Variant.Id)) != null)
                {
                    mode = JournalLineDialog.JournalLineMode.Edit;
                }

                // Dismissing the previous dialog keeps only one quantity dialog open.
                if (journalDialog != null)
                {
                    journalDialog.Dismiss();
                }
                journalDialog = new JournalLineDialog(selectedItem, mask, areaId, mode, async qty =>
                {
                    await maskModel.AddItemToWorksheet(mask, selectedItem, qty, areaId);
                    ClearSearch();
                }).Show(Activity);
            }
        }

        public void ClearSearch()
        {
            // Clears the text without submitting it, then gives the box focus for the next entry.
            searchView.SetQuery(string.Empty, false);
            searchView.RequestFocus();
            ShowMask();
            selectedItem = null;
        }

        public bool OnQueryTextChange(string newText)
        {
            // An emptied search box shows the journal lines again in place of search results.
            if (string.IsNullOrEmpty(newText))
            {
                ShowMask();
            }

            // Text ending in a newline counts as a complete barcode; for example, "12345\n" is
            // looked up as "12345".
            if (newText.EndsWith("\n"))
            {
                string barcode = newText.TrimEnd('\n');
                HandleBarcodeScanned(barcode);
                return true;
            }
            return false;
        }

        public async void HandleBarcodeScanned(string barcode)
        {
            // The search box is cleared before the result is handled, whether or not the lookup
            // found anything.
            var itemResult = await itemModel.ItemGetByBarcode(barcode, true);
            ClearSearch();
            HandleBarcodeScanned(itemResult);
        }

        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            // A missing or unknown item gives error feedback instead of a selection.
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownItem)
            {
                // We wait here to make sure the searchView is cleared before we popup, otherwise it will be uncleared after use
                await Task.Delay(200);
                var toneGenerator = new ErrorToneGenerator();
                var vibrator = ((Vibrator)Activity.GetSystemService(global::Android.Content.Context.VibratorService));
                // The vibration lasts for both tones plus the gap between them.
                vibrator.Vibrate((toneGenerator.Duration * 2) + toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
            }
            else
            {
                ItemSelected(barcodeLookupResult.Item, barcodeLookupResult.Qty);
            }
        }

        public bool OnQueryTextSubmit(string query)
        {
            ItemSearch(query);
            // Returning false lets SearchView also run its default submit action.
            return false;
        }

        async void ItemSearch(string query)
        {
            // The query is first tried as an exact barcode, and a hit is handled like a scan.
            var barcodeResult = await itemModel.ItemGetByBarcode(query, false);
            if (barcodeResult?.Item != null && !(barcodeResult.Item is UnknownItem))
            {
                HandleBarcodeScanned(barcodeResult);
                return;
            }
            // Searches with the current text of the box, not the query argument, and shows the
            // results in the shared list.
            var items = await itemModel.ItemSearch(searchView.Query, false, true);
            itemLookupAdapter.SetItems(items);
            maskListRecyclerView.SetAdapter(itemLookupAdapter);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.journal, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_post:
                    SendWorkSheet();
                    return true;
                case Resource.Id.action_clear:
                    var alert = new AlertDialog.Builder(Activity);
                    alert.SetMessage(Resource.String.journal_clear_confirmation);
                    alert.SetPositiveButton(Resource.String.yes, async (sender, args) =>
                    {
                        // On a successful clear the activity closes; if the clear fails, the
                        // screen stays open.
                        bool clearSucceeded = await maskModel.ClearWorksheet(mask);
                        if (clearSucceeded)
                        {
                            Activity.Finish();
                        }
                    });
                    alert.SetNegativeButton(Resource.String.no, (sender, args) =>
                    {

                    });
                    alert.Show();
                    break;
            }
            // Both post and clear also pass through to the base handler here.
            return base.OnOptionsItemSelected(item);
        }

        async void SendWorkSheet()
        {
            // Sends the worksheet with the store, terminal and staff ids of the current terminal.
            bool result = await maskModel.SendWorksheet(mask, AppData.Terminal.Store.Id, AppData.Terminal.Id, AppData.Terminal.Staff.Id);
            if (result)
            {
                // After a successful send the mask is reloaded, so the list shows its state after
                // sending.
                mask = await maskModel.MaskGetById(mask.Id);
                ShowMask();
            }
        }
    }
}
