/*
 * Shows one inventory document as a list of lines and lets the user count items into it with a
 * hardware scanner, the camera, a typed barcode or a text search. OnCreateView reads the fragment
 * arguments, builds the list, search box and filter spinner, then starts one of three async
 * loaders; each loader ends in LoadDocumentLines and rebuilds the options menu. Every item input
 * goes through HandleBarcodeScanned or ItemLookupItemClicked into ProcessItemVariant, which may
 * detour through VariantActivity, and then ProcessItem finds or creates a line while
 * ProcessItemQty and ChangeLine add the quantity. Each edit sets needsToSave, which GoBack checks
 * before leaving, and the menu saves, sends, clears or deletes the document through DocumentModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using MelriVik.Omni.Inventory.Core.Domain.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.Utils;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using ZXing.Mobile;
using static MelriVik.Omni.Inventory.Core.Domain.Utils.AppSettings;
using static Presentation.Adapters.ItemLookupAdapter;
using static Presentation.Dialogs.InventoryDialog;
using static Presentation.Dialogs.DocumentLineDialog;
using Presentation.Utils.Utils;
using static Presentation.Utils.Utils.BroadcastUtils;
using static Presentation.Utils.Utils.CameraBarcodeScannerUtils;
using static Presentation.Utils.Utils.ImageUtils;
using static Presentation.Utils.Utils.ViewUtils;
using ERR = Presentation.Utils.Utils.ErrorToneGenerator;
using PopupMenu = Android.Support.V7.Widget.PopupMenu;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.Document
{
    using Document = MelriVik.Omni.Inventory.Core.Domain.Documents.Document;

    /// <summary>
    /// The fragment is its own listener for search text, the filter spinner, the row popup menu and
    /// the camera icon. As an IBroadcastObserver registered with InventoryActivity, it also
    /// receives GoBack and BroadcastReceived calls while resumed.
    /// </summary>
    public class DocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener, AdapterView.IOnItemSelectedListener, PopupMenu.IOnMenuItemClickListener, View.IOnClickListener, IBroadcastObserver
    {
        /// <summary>
        /// Passed to StartActivityForResult for the variant picker and checked again in
        /// OnActivityResult to recognise its answer.
        /// </summary>
        private const int VariantScreenRequestCode = 0;

        /// <summary>
        /// Holds the one open line dialog, if any, so it can be dismissed before a new one is shown
        /// and two dialogs never stack.
        /// </summary>
        private AlertDialog documentLineDialog;
        /// <summary>
        /// Set when a row's overflow menu opens and taken, then cleared, by OnMenuItemClick.
        /// </summary>
        private DocumentLine selectedDocumentLine;
        private DocumentInputType inputType;
        private bool isReceivePO;

        /// <summary>
        /// Dirty flag: set by every change to entered quantities or lines, cleared only by a
        /// successful save, and checked by GoBack.
        /// </summary>
        private bool needsToSave = false;
        private Document document;
        private DocumentLineAdapter documentLineAdapter;
        private ItemLookupAdapter itemLookupAdapter;
        private DocumentModel documentModel;
        private ItemModel itemModel;
        /// <summary>
        /// True when the shown document came from local storage; it picks which options menu
        /// OnCreateOptionsMenu inflates.
        /// </summary>
        private bool isLocal;
        /// <summary>
        /// selectedItem and selectedInputMethod carry the item being processed across the round
        /// trip to VariantActivity.
        /// </summary>
        private Item selectedItem;
        private DocumentLineInputMethod selectedInputMethod;

        /// <summary>
        /// Order must match filterNames, because a spinner position is used as an index into this
        /// list.
        /// </summary>
        private List<DocumentFilter> documentFilters = new List<DocumentFilter>
        {
            DocumentFilter.All,
            DocumentFilter.Difference,
            DocumentFilter.Remaining
        };
        private List<string> filterNames;
        /// <summary>
        /// The filter currently applied to List documents; only LoadDocumentLines reads it.
        /// </summary>
        private DocumentFilter filter;

        private RecyclerView documentLineRecyclerView;
        private SearchView searchView;
        private Spinner documentFilterSpinner;
        private View searchViewContainer;
        private View emptyView;
        private TextView lineCount;
        private TextView itemCount;

        public static DocumentFragment NewInstance() => new DocumentFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The models are created per view because they take the current Activity.
            documentModel = new DocumentModel(Activity);
            itemModel = new ItemModel(Activity);

            SetHasOptionsMenu(true);

            // Missing arguments fall back to an empty id, input type value 0 and false for each
            // flag.
            var documentId = Arguments.GetString("DocumentId", string.Empty);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);

            var localOnly = Arguments.GetBoolean("LocalOnly", false);
            var isSearch = Arguments.GetBoolean("IsSearch", false);

            // The caption from the arguments becomes the activity title, except when debug
            // settings are active.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }
            var view = ViewUtils.Inflate(inflater, Resource.Layout.DocumentFragment_Layout, null, true);

            lineCount = view.FindViewById<TextView>(Resource.Id.documentHeaderLinesTextView);
            itemCount = view.FindViewById<TextView>(Resource.Id.documentHeaderItemsTextView);

            documentLineRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.documentLineRecyclerView);
            emptyView = view.FindViewById(Resource.Id.emptyView);

            ImageUtils.TintImage(
                view.FindViewById<ImageView>(Resource.Id.emptyImageView).Drawable,
                new Color(ContextCompat.GetColor(Activity, Resource.Color.info)));

            documentLineRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentLineRecyclerView.HasFixedSize = true;
            documentLineRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchViewContainer = view.FindViewById(Resource.Id.searchViewContainer);
            searchView = view.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            documentFilters = new List<DocumentFilter>
            {
                DocumentFilter.All,
                DocumentFilter.Difference,
                DocumentFilter.Remaining
            };

            // These labels sit at the same positions as documentFilters, so positions 0, 1 and 2
            // select All, Difference and Remaining.
            filterNames = new List<string>
            {
                GetString(Resource.String.lbl_all),
                GetString(Resource.String.lbl_entered),
                GetString(Resource.String.lbl_not_entered)
            };

            documentFilterSpinner = view.FindViewById<Spinner>(Resource.Id.documentFilterSpinner);

            var spinnerArrayAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerItem, filterNames);
            spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            documentFilterSpinner.Adapter = spinnerArrayAdapter;

            // The line adapter reports overflow taps back to DocumentOverflowMenuClicked, and the
            // lookup adapter reports picked search results to ItemLookupItemClicked.
            documentLineAdapter = new DocumentLineAdapter(inputType, DocumentOverflowMenuClicked);
            itemLookupAdapter = new ItemLookupAdapter(ItemLookupItemClicked);

            // Filtering by entered state applies only to List documents, so the spinner is hidden
            // for the other input types.
            if (inputType == DocumentInputType.List)
            {
                documentFilterSpinner.Visibility = ViewStates.Visible;
            }
            else
            {
                documentFilterSpinner.Visibility = ViewStates.Gone;
            }

            var imageView = view.FindViewById<ImageView>(Resource.Id.barcodeCameraImageView);
            // The camera icon is tinted through a wrapped drawable, and the icon itself opens the
            // camera scanner through OnClick.
            var drawable = DrawableCompat.Wrap(imageView.Drawable);
            DrawableCompat.SetTint(drawable, (int)new Color(ContextCompat.GetColor(Activity, Resource.Color.info)));
            DrawableCompat.Unwrap(drawable);
            imageView.SetOnClickListener(this);

            // LocalOnly takes precedence over IsSearch, and without either flag LoadDocument first
            // checks for a saved copy. The loaders are async, so the view is returned before any
            // document has arrived.
            if (localOnly)
            {
                LoadLocalDocument(documentId);
            }
            else if (isSearch)
            {
                DocumentSearch(documentId);
            }
            else
            {
                LoadDocument(documentId);
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Registration here and removal in OnPause mean hardware scans and broadcasts reach
            // this fragment only while it is resumed.
            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).AddObserver(this);
            }

            AppData.SubscribeToScanner(BarcodeScanned);
        }

        public override void OnPause()
        {
            AppData.UnsubscribeToScanner(BarcodeScanned);

            if (Activity is InventoryActivity)
            {
                (Activity as InventoryActivity).RemoveObserver(this);
            }

            base.OnPause();
        }

        /// <summary>
        /// Loads a saved copy without asking the user and marks it local, so the menu offers open
        /// and save actions.
        /// </summary>
        private async void LoadLocalDocument(string documentId)
        {
            var localDocument = await documentModel.GetLocalDocument(documentId);

            LoadDocumentLines(localDocument);

            isLocal = true;

            (Activity as InventoryActivity).SupportInvalidateOptionsMenu();
        }

        /// <summary>
        /// Searches by id for this terminal. When nothing is found it sends the finish broadcast,
        /// which BroadcastReceived turns into closing the activity.
        /// </summary>
        private async void DocumentSearch(string documentId)
        {
            var result = await documentModel.DocumentSearch(documentId, AppData.Terminal.Id);

            if (result == null)
            {
                SendBroadcast(Activity, "Com.Melrivik.Omni.Pos.FinishActivity");
                return;
            }

            LoadDocumentLines(result);

            isLocal = false;

            (Activity as InventoryActivity).SupportInvalidateOptionsMenu();
        }

        /// <summary>
        /// Works in two passes. With checkLocal true, it first makes the GetDocument call whose
        /// last argument is true. If that yields a document, the user chooses between it and a
        /// fresh load, and either "no" or an empty result calls this method again with checkLocal
        /// false. That second pass makes the call with false and closes the activity when nothing
        /// usable comes back.
        /// </summary>
        private async void LoadDocument(string documentId, bool checkLocal = true)
        {
            if (checkLocal)
            {
                var localDocument = await documentModel.GetDocument(documentId, AppData.Terminal.Id, inputType, isReceivePO, true);

                if (localDocument == null || localDocument is UnknownDocument)
                {
                    LoadDocument(documentId, false);
                }
                else
                {
                    var result = await new InventoryDialog(this.Context)
                        .SetMessage(Resource.String.msg_retrieved_saved)
                        .SetPositiveButton(Resource.String.lbl_yes)
                        .SetNegativeButton(Resource.String.lbl_no)
                        .Show();

                    // Only an explicit positive or negative answer acts. Any other dialog result
                    // leaves the screen without a loaded document.
                    if (result == PosDialogResult.Positive)
                    {
                        LoadDocumentLines(localDocument);
                        isLocal = true;

                        (Activity as InventoryActivity).SupportInvalidateOptionsMenu();
                    }
                    else if (result == PosDialogResult.Negative)
                    {
                        LoadDocument(documentId, false);
                    }
                }
            }
            else
            {
                var document = await documentModel.GetDocument(
                    documentId,
                    AppData.Terminal.Id,
                    inputType,
                    isReceivePO,
                    false);

                if (document == null || document is UnknownDocument)
                {
                    SendBroadcast(Activity, "Com.Melrivik.Omni.Pos.FinishActivity");
                }
                else
                {
                    LoadDocumentLines(document);
                    isLocal = false;

                    (Activity as InventoryActivity).SupportInvalidateOptionsMenu();
                }
            }
        }

        /// <summary>
        /// Only 1D barcodes from the hardware scanner are handled; any other BarcodeType is
        /// ignored.
        /// </summary>
        private void BarcodeScanned(string code, BarcodeType type)
        {
            if (type == BarcodeType.Linear1d)
            {
                HandleBarcodeScanned(code);
            }
        }

        /// <summary>
        /// Central refresh after every change: stores the document when one is given, resets the
        /// search box, swaps the document adapter back in, updates the footer and feeds the adapter
        /// the lines for the current input type and filter.
        /// </summary>
        private void LoadDocumentLines(Document document)
        {
            // A null argument keeps the previously stored document in this.document.
            if (document != null)
            {
                this.document = document;
            }

            // Set up only on the first load, when no listener exists yet. The saved filter is
            // selected before this fragment starts listening, so SetFilter does not run during
            // setup.
            if (documentFilterSpinner.OnItemSelectedListener == null)
            {
                documentFilterSpinner.SetSelection(documentFilters.IndexOf(filter));
                documentFilterSpinner.OnItemSelectedListener = this;
            }

            searchView.SetQuery(string.Empty, false);
            searchView.RequestFocus();

            documentLineRecyclerView.SetAdapter(documentLineAdapter);

            // A missing or unknown document hides the list and search box and shows the empty view
            // instead.
            if (this.document == null || this.document is UnknownDocument)
            {
                documentLineRecyclerView.Visibility = ViewStates.Gone;
                searchViewContainer.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
                return;
            }

            documentLineRecyclerView.Visibility = ViewStates.Visible;
            searchViewContainer.Visibility = ViewStates.Visible;
            emptyView.Visibility = ViewStates.Gone;

            List<DocumentLine> sourceList = null;

            UpdateFooterInformation();

            if (inputType == DocumentInputType.List)
            {
                if (filter == DocumentFilter.All)
                {
                    sourceList = document.DocumentLines;
                }
                else if (filter == DocumentFilter.Difference)
                {
                    // Difference keeps lines that were counted but differ from the expected
                    // quantity. With Qty 5, an EnteredQty of 3 is shown, while 5 or 0 is hidden.
                    sourceList = new List<DocumentLine>();

                    foreach (var line in document.DocumentLines)
                    {
                        if (line.EnteredQty > 0 && line.EnteredQty != line.Qty)
                        {
                            sourceList.Add(line);
                        }
                    }
                }
                else if (filter == DocumentFilter.Remaining)
                {
                    // Remaining keeps lines not yet counted, which are those with EnteredQty
                    // exactly 0.
                    sourceList = new List<DocumentLine>();
                    foreach (var line in document.DocumentLines)
                    {
                        if (line.EnteredQty == 0)
                        {
                            sourceList.Add(line);
                        }
                    }
                }
            }
            else if (inputType == DocumentInputType.Blind)
            {
                sourceList = new List<DocumentLine>();
                foreach (var line in document.DocumentLines)
                {
                    // Blind documents list only lines that have been counted, so lines with
                    // EnteredQty of 0 stay hidden.
                    if (line.EnteredQty > 0)
                    {
                        sourceList.Add(line);
                    }
                }
            }
            else if (inputType == DocumentInputType.Create)
            {
                // Create and any other input type show all lines unfiltered.
                sourceList = document.DocumentLines;
            }
            else
            {
                sourceList = document.DocumentLines;
            }

            documentLineAdapter.SetItems(sourceList);
        }

        /// <summary>
        /// Fills the two header labels according to input type. Other input types leave the labels
        /// unchanged, and nothing happens before a document is loaded.
        /// </summary>
        private void UpdateFooterInformation()
        {
            if (document == null)
            {
                return;
            }

            if (inputType == DocumentInputType.List)
            {
                lineCount.Text = string.Format(GetString(Resource.String.document_header_lines),
                    document.DocumentLines == null ? 0 : document.DocumentLines.Count);

                // Both totals are rounded to two decimals before comparing. With NumberOfItems
                // 4.999 and a total of 5, both become 5.00 and the safe colour is used; otherwise
                // the warning colour is shown.
                decimal enteredQty = Math.Round(document.NumberOfItems, 2);
                decimal totalQty = Math.Round(document.TotalQtyWithAddedLines, 2);

                itemCount.Text = string.Format(GetString(Resource.String.document_header_qty), enteredQty, totalQty);

                if (enteredQty == totalQty)
                {
                    itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.text_safe)));
                }
                else
                {
                    itemCount.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.text_warning)));
                }
            }
            else if (inputType == DocumentInputType.Blind)
            {
                // Blind counts only lines with an EnteredQty above zero, matching the rows
                // LoadDocumentLines shows for Blind.
                lineCount.Text = string.Format(GetString(Resource.String.document_header_lines), document.DocumentLines == null ? 0 : document.DocumentLines.Count(x => x.EnteredQty > 0));
                itemCount.Text = string.Format(GetString(Resource.String.document_header_items), document.NumberOfItems);
            }
            else if (inputType == DocumentInputType.Create)
            {
                lineCount.Text = string.Format(GetString(Resource.String.document_header_lines), document.DocumentLines == null ? 0 : document.DocumentLines.Count);
                itemCount.Text = string.Format(GetString(Resource.String.document_header_items), document.NumberOfItems);
            }
        }

        /// <summary>
        /// Re-filtering always starts from the stored document, so lines are never lost by
        /// switching filters.
        /// </summary>
        private void SetFilter(DocumentFilter filter)
        {
            this.filter = filter;
            LoadDocumentLines(document);
        }

        /// <summary>
        /// Remembers which line was tapped, because the popup's click callback only receives the
        /// menu item.
        /// </summary>
        private void DocumentOverflowMenuClicked(View view, DocumentLine documentLine)
        {
            selectedDocumentLine = documentLine;

            var menu = new PopupMenu(Activity, view);
            menu.Inflate(Resource.Menu.document_row);
            menu.SetOnMenuItemClickListener(this);
            menu.Show();
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            // The line is read and the field cleared first, so a later click cannot act on a stale
            // line.
            var documentLine = selectedDocumentLine;
            selectedDocumentLine = null;

            switch (item.ItemId)
            {
                case Resource.Id.MenuEdit:
                    if (documentLineDialog != null)
                    {
                        documentLineDialog.Dismiss();
                    }

                    // Edit replaces EnteredQty with the dialog's quantity, whereas ChangeLine adds
                    // to it. The footer is refreshed and the document marked dirty, but the list
                    // is not re-filtered until the next load.
                    documentLineDialog = new DocumentLineDialog(documentLine, documentLine.InputMethod, DocumentLineMode.Edit,
                        (line, method, qty)  =>
                        {
                            line.EnteredQty = qty;
                            documentLineAdapter.NotifyDataSetChanged();

                            UpdateFooterInformation();

                            needsToSave = true;
                        })
                       .Show(Activity);
                break;

                case Resource.Id.MenuDelete:
                    new AlertDialog.Builder(Activity)
                        .SetTitle(documentLine.Item.Description)
                        .SetMessage(Resource.String.msg_delete_line)
                        .SetNegativeButton(Resource.String.lbl_no, (sender, args) =>
                        {
                        })
                        .SetPositiveButton(Resource.String.lbl_yes, (sender, args) =>
                        {
                            // A line with Qty 0, such as one added by scanning an item the
                            // document did not list, is removed outright. A line the document
                            // expects stays, with its count reset to 0.
                            if (documentLine.Qty == 0)
                            {
                                document.DocumentLines.Remove(documentLine);

                                LoadDocumentLines(document);
                            }
                            else
                            {
                                documentLine.EnteredQty = 0;

                                documentLineAdapter.NotifyDataSetChanged();
                            }

                            UpdateFooterInformation();

                            needsToSave = true;
                        })
                        .Show();
                    break;
            }

            // Returning false reports the menu click as not consumed.
            return false;
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.barcodeCameraImageView:
                    // The camera scanner is limited to the formats from GetSupportedBarcodeFormats
                    // and must be initialised with the application before a scanner is created.
                    var options = new MobileBarcodeScanningOptions();
                    options.PossibleFormats = GetSupportedBarcodeFormats();

                    MobileBarcodeScanner.Initialize(Activity.Application);

                    var scanner = new MobileBarcodeScanner();
                    var result = await scanner.Scan(options);

                    // A cancelled scan or empty text is ignored; any other result takes the same
                    // path as a typed barcode.
                    if (result != null && !string.IsNullOrEmpty(result.Text))
                    {
                        HandleBarcodeScanned(result.Text);
                    }

                    break;
            }
        }

        /// <summary>
        /// Reloads the full item by id, because the lookup row may carry less data. The barcode
        /// from the row is saved first and copied onto the fresh item, so ProcessItem can still
        /// match lines on its unit of measure.
        /// </summary>
        private async void ItemLookupItemClicked(Item item)
        {
            var barcode = item.Barcode;

            item = await itemModel.ItemGetByItemId(item.Id);

            if (item != null && barcode != null)
            {
                item.Barcode = barcode;
            }

            // An unknown item stops here with no feedback.
            if (item is UnknownItem)
            {
                return;
            }

            ProcessItemVariant(item, DocumentLineInputMethod.KeyboardEntry);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Text ending in a newline is taken as a complete barcode: trailing newlines are
            // trimmed and the code goes through the scan path. Returning true marks the change as
            // handled.
            if (newText.EndsWith("\n"))
            {
                var barcode = newText.TrimEnd('\n');
                HandleBarcodeScanned(barcode);

                return true;
            }

            // Clearing the box swaps the document lines back in place of any search results.
            if (string.IsNullOrEmpty(newText))
            {
                documentLineRecyclerView.SetAdapter(documentLineAdapter);
            }

            return false;
        }

        /// <summary>
        /// Returning false lets the SearchView apply its default submit handling after the search
        /// starts.
        /// </summary>
        public bool OnQueryTextSubmit(string query)
        {
            ItemSearch(query);
            return false;
        }

        /// <summary>
        /// Tries an exact barcode match first and processes a hit as a scan, with its quantity.
        /// Only when no item matches are the text search results shown, in place of the document
        /// lines, until the query is cleared.
        /// </summary>
        private async void ItemSearch(string query)
        {
            //get by exact first
            var barcodeLookupResult = await itemModel.ItemGetByBarcode(query, false);
            if (barcodeLookupResult?.Item != null && !(barcodeLookupResult.Item is UnknownItem))
            {
                HandleBarcodeScanned(barcodeLookupResult);
            }
            else
            {
                //item search for all the items that cointains text.
                var result = await itemModel.ItemSearch(query, false, true);

                itemLookupAdapter.SetItems(result);
                documentLineRecyclerView.SetAdapter(itemLookupAdapter);
            }
        }

        /// <summary>
        /// Line ids must be numeric strings. The new id is the highest existing id plus 100, so ids
        /// 100, 200 and 250 give "350", and an empty document gives "100".
        /// </summary>
        private string GetNextLineNumber()
        {
            int highestLineNumber = 0;

            foreach (var line in document.DocumentLines)
            {
                if (Convert.ToInt32(line.Id) >= highestLineNumber)
                {
                    highestLineNumber = Convert.ToInt32(line.Id);
                }
            }

            highestLineNumber += 100;
            return highestLineNumber.ToString();
        }

        /// <summary>
        /// Saves the item and input method before a possible detour. An item with variants but no
        /// chosen variant opens VariantActivity; any other item goes straight to ProcessItem.
        /// </summary>
        private void ProcessItemVariant(Item item, DocumentLineInputMethod inputMethod, decimal barcodeQty = 0)
        {
            selectedItem = item;
            selectedInputMethod = inputMethod;

            if (item.HasVariants && item.Variant == null)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);

                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                ProcessItem(item, inputMethod, barcodeQty);
            }
        }

        /// <summary>
        /// -1 is Android's RESULT_OK, so a cancelled picker skips processing. The variant is
        /// fetched by id and the saved item processed without barcodeQty, so its quantity then
        /// comes from the dialog or QuickScanQty.
        /// </summary>
        public override async void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && (int)resultCode == -1)
            {
                var variantId = data.Extras.GetString("VariantId");

                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);

                ProcessItem(selectedItem, selectedInputMethod);
            }

            // Cleared on every result, cancelled or not, so stale state cannot leak into a later
            // pick.
            selectedItem = null;

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ProcessItem(Item item, DocumentLineInputMethod inputMethod, decimal barcodeQty = 0)
        {
            // Finds the first line for the same item id. If the item has a variant, the line's
            // variant must match. If the barcode names a unit of measure, the line's unit must
            // match too, so a barcode with unit "BOX" only hits the BOX line of that item.
            DocumentLine documentLine = document.DocumentLines.FirstOrDefault(line =>
                {
                    if (line.Item.Id == item.Id)
                        if (item.Variant == null || (line.Item.Variant != null && line.Item.Variant.Id == item.Variant.Id))
                            if (item.Barcode == null || string.IsNullOrEmpty(item.Barcode.UnitOfMeasureCode)
                                || line.UnitOfMeasure.Code == item.Barcode.UnitOfMeasureCode)
                                return true;

                    return false;
                });

            // No matching line means a new line is needed, which gets the next id, the item's
            // current unit for this document and an unknown vendor.
            if (documentLine == null) //new line.
            {
                // Create documents add unknown items straight away. Other types ask before
                // adding a line not in the document.
                if (inputType == DocumentInputType.Create)
                {
                    documentLine = new DocumentLine(GetNextLineNumber());
                    documentLine.Item = item;
                    documentLine.UnitOfMeasure = item.GetCurrentUom(document);
                    documentLine.Vendor = new UnknownVendor(string.Empty);

                    ProcessItemQty(documentLine, inputMethod, true, barcodeQty);
                }
                else
                {
                    new AlertDialog.Builder(Activity)
                    .SetMessage(Resource.String.msg_document_line_not_found)
                    .SetPositiveButton(Resource.String.lbl_yes, (sender, args) =>
                    {
                        documentLine = new DocumentLine(GetNextLineNumber());

                        documentLine.Item = item;
                        documentLine.UnitOfMeasure = item.GetCurrentUom(document);
                        documentLine.Vendor = new UnknownVendor(string.Empty);

                        ProcessItemQty(documentLine, inputMethod, true, barcodeQty);
                    })
                    .SetNegativeButton(Resource.String.lbl_no, (sender, args) =>
                    {
                        // do nothing
                    })
                    .Show();
                }
            }
            else //scanned again
            {
                // A repeat scan swaps in the newly fetched item, so variant and barcode details
                // follow the latest scan, and adds to the existing line.
                documentLine.Item = item;

                ProcessItemQty(documentLine, inputMethod, false, barcodeQty);
            }
        }

        /// <summary>
        /// addToList marks a new line. In the dialog path the line is added inside the callback, so
        /// it joins the document only when that callback runs.
        /// </summary>
        private void ProcessItemQty(DocumentLine documentLine, DocumentLineInputMethod inputMethod, bool addToList, decimal barcodeQty = 0)
        {
            // With the Ask quantity method, a dialog asks for the quantity unless the barcode
            // itself carried one. Otherwise the quick-scan quantity is added without asking.
            if (document.QuantityMethod == DocumentQuantityMethod.Ask)
            {
                if (documentLineDialog != null)
                {
                    documentLineDialog.Dismiss();
                }

                // A barcode that carries its own quantity skips the dialog even in Ask mode.
                if (barcodeQty == 0)
                {
                    documentLineDialog = new DocumentLineDialog(documentLine, inputMethod, DocumentLineMode.New,
                    (line, method, qty)  =>
                    {
                        if (addToList)
                        {
                            document.DocumentLines.Add(documentLine);
                        }

                        ChangeLine(line, method, qty);
                    })
                   .Show(Activity);
                }
                else
                {
                    if (addToList)
                    {
                        document.DocumentLines.Add(documentLine);
                    }

                    ChangeLine(documentLine, inputMethod, barcodeQty);
                }
            }
            else
            {
                if (addToList)
                {
                    document.DocumentLines.Add(documentLine);
                }

                // Without a barcode quantity, each scan adds the document's QuickScanQty.
                if (barcodeQty > 0)
                {
                    ChangeLine(documentLine, inputMethod, barcodeQty);
                }
                else
                {
                    ChangeLine(documentLine, inputMethod, document.QuickScanQty);
                }
            }
        }

        /// <summary>
        /// Quantities accumulate: with EnteredQty 2 and a scan of 1 the line becomes 3. The line
        /// then records how it was last entered, and the list, filter and footer are refreshed.
        /// </summary>
        private void ChangeLine(DocumentLine documentLine, DocumentLineInputMethod inputMethod, decimal qty)
        {
            documentLine.EnteredQty = qty + documentLine.EnteredQty;
            documentLine.InputMethod = inputMethod;

            LoadDocumentLines(document);

            needsToSave = true;
        }

        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            // Relies on documentFilters and filterNames sharing an order.
            SetFilter(documentFilters[position]);
        }

        public void OnNothingSelected(AdapterView parent)
        {
            // nothing to do here
        }

        /// <summary>
        /// When the document rejects its line entries, the user is told and the blind recount
        /// counter is increased. The false result stops the send.
        /// </summary>
        private bool ValidateDocumentLineEntries()
        {
            var result = document.ValidateDocumentLineEntries();

            if (!result)
            {
                new AlertDialog.Builder(Activity)
                    .SetMessage(Resource.String.msg_zero_count_qty)
                    .SetPositiveButton(Resource.String.lbl_ok, (sender, args) =>
                    {
                    })
                    .Show();

                document.IncreaseBlindRecountCounter();
            }

            return result;
        }

        #region Menu Options
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // No menu is shown until a loader has stored a document and invalidated the menu.
            if (document == null)
            {
                return;
            }

            if (isLocal)
            {
                inflater.Inflate(Resource.Menu.document_open_save, menu);
            }
            else
            {
                inflater.Inflate(Resource.Menu.document_exists, menu);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuClear:
                    // Clearing needs confirmation, then reloads the lines and marks the document
                    // dirty.
                    new AlertDialog.Builder(Activity)
                    .SetMessage(Resource.String.msg_clear_document)
                    .SetPositiveButton(Resource.String.lbl_yes, (sender, args) =>
                    {
                        document.ClearDocument();

                        LoadDocumentLines(document);

                        needsToSave = true;
                    })
                    .SetNegativeButton(Resource.String.lbl_no, (sender, args) =>
                    {
                    })
                    .Show();
                    break;

                case Resource.Id.MenuDelete:
                    DeleteWithConfirmation();
                    break;

                case Resource.Id.MenuSave:
                    SaveDocument();
                    break;

                case Resource.Id.MenuSend:
                    SendDocumentWithConfirmation();
                    break;
            }

            // The base handler's result is returned for every item, including those handled here.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Sends only after validation passes and the user confirms. The activity closes only when
        /// the send succeeds; otherwise the screen stays open with its data.
        /// </summary>
        private async void SendDocumentWithConfirmation()
        {
            if (ValidateDocumentLineEntries())
            {
                var result = await new InventoryDialog(Activity)
                    .SetMessage(Resource.String.msg_confirm_send)
                    .SetPositiveButton(Resource.String.lbl_yes)
                    .SetNegativeButton(Resource.String.lbl_no)
                    .Show();

                if (result == PosDialogResult.Positive)
                {
                    if (await documentModel.SendDocument(document))
                    {
                        Activity.Finish();
                    }
                }
            }
        }

        /// <summary>
        /// The activity closes only when the user confirms and the delete succeeds.
        /// </summary>
        private async void DeleteWithConfirmation()
        {
            var result = await new InventoryDialog(Activity)
               .SetMessage(Resource.String.msg_confirm_delete)
               .SetPositiveButton(Resource.String.lbl_yes)
               .SetNegativeButton(Resource.String.lbl_no)
               .Show();

            if (result == PosDialogResult.Positive)
            {
                if (await documentModel.DeleteDocument(document))
                {
                    Activity.Finish();
                }
            }
        }

        /// <summary>
        /// needsToSave stays set after a failed save, so GoBack will still prompt.
        /// </summary>
        private async void SaveDocument()
        {
            if (await documentModel.SaveDocument(document))
            {
                needsToSave = false;
            }
        }
        #endregion

        /// <summary>
        /// The second argument to ItemGetByBarcode is true here and false in ItemSearch. Clearing
        /// the query also restores the document lines through OnQueryTextChange.
        /// </summary>
        public async void HandleBarcodeScanned(string barcode)
        {
            var barcodeLookupResult = await itemModel.ItemGetByBarcode(barcode, true);

            searchView.SetQuery(string.Empty, false);
            HandleBarcodeScanned(barcodeLookupResult);
        }

        public async void HandleBarcodeScanned(BarcodeLookupResult barcodeLookupResult)
        {
            // A missing or unknown item gets an error signal. After a short pause, the vibration
            // length equals two tones plus the gap between them, and the tone plays twice with
            // that gap.
            if (barcodeLookupResult?.Item == null || barcodeLookupResult.Item is UnknownItem)
            {
                await Task.Delay(200);

                var toneGenerator = new ERR();
                var vibrator = (Vibrator)Activity.GetSystemService(Context.VibratorService);
                vibrator.Vibrate(toneGenerator.Duration * 2 + toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
                await Task.Delay(toneGenerator.Delay);
                await toneGenerator.PlaySoundAsync();
            }
            else
            {
                // A found item is processed as a scan, carrying any quantity the barcode provided.
                ProcessItemVariant(barcodeLookupResult.Item, DocumentLineInputMethod.Scan,barcodeLookupResult.Qty);
            }
        }

        #region Observed Options
        /// <summary>
        /// Called by InventoryActivity before it navigates back. The prompt appears only when a
        /// real document has unsaved changes: yes saves and leaves only if the save succeeds, no
        /// discards the changes, and cancel stays on the screen.
        /// </summary>
        public async void GoBack(Action goBack)
        {
            if (document != null && !(document is UnknownDocument))
            {
                if (needsToSave)
                {
                    var result = await new InventoryDialog(Activity)
                            .SetMessage(Resource.String.msg_save_document)
                            .SetPositiveButton(Resource.String.lbl_yes)
                            .SetNegativeButton(Resource.String.lbl_no)
                            .SetNeutralButton(Resource.String.lbl_cancel)
                            .Show();

                    if (result == PosDialogResult.Positive)
                    {
                        if (await documentModel.SaveDocument(document))
                        {
                            goBack();
                        }
                    }
                    else if (result == PosDialogResult.Negative)
                    {
                        goBack();
                    }
                }
                else
                {
                    goBack();
                }
            }
            else
            {
                goBack();
            }
        }
        #endregion

        /// <summary>
        /// Handles the same finish action that DocumentSearch and LoadDocument send when no
        /// document is found, by closing the hosting activity.
        /// </summary>
        public void BroadcastReceived(Intent intent)
        {
            var action = intent.Action;

            switch (action)
            {
                case "Com.Melrivik.Omni.Pos.FinishActivity": base.Activity.Finish();
                    break;
            }
        }
    }
}
