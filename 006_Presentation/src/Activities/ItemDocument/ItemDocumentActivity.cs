using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using Presentation.Activities.Base;
using Presentation.Activities.Lookup;
using Presentation.Activities.Menu;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.ItemDocument
{
    /// <summary>
    /// Chooses the item whose documents are listed next. Orientation and screen-size changes are
    /// handled in place, so a rotation keeps the results and a pending variant choice.
    /// </summary>
    [Activity(Label = "ItemDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ItemDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menuButton);

            if (bundle == null)
            {
                var fragment = ItemDocumentFragment.NewInstance();
                fragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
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

    /// <summary>
    /// Finds the item by search, by a barcode typed or submitted, by the camera or by the hardware
    /// scanner; an item with variants asks for the variant first. The chosen item and variant go
    /// to document selection with the document settings this fragment was started with.
    /// </summary>
    public class ItemDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener, View.IOnClickListener
    {
        /// <summary>
        /// Request code for the variant picker.
        /// </summary>
        private const int VariantScreenRequestCode = 0;

        List<Item> items;
        ItemLookupAdapter adapter;
        ItemModel itemModel;
        Item selectedItem;

        RecyclerView itemLookupRecyclerView;
        SearchView searchView;
        View emptyView;

        public static ItemDocumentFragment NewInstance()
        {
            return new ItemDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.ItemLookup, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.ItemLoopupRecyclerView);
            emptyView = view.FindViewById(Resource.Id.EmptyView);

            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.EmptyImage).Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));

            view.FindViewById<TextView>(Resource.Id.EmptyText).Text = GetString(Resource.String.no_items_if);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.ItemLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new ItemLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            var cameraButton = view.FindViewById<ImageView>(Resource.Id.BarcodeScanImageView);
            var drawable = DrawableCompat.Wrap(cameraButton.Drawable);
            DrawableCompat.SetTint(drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));
            DrawableCompat.Unwrap(drawable);
            cameraButton.SetOnClickListener(this);

            Search(string.Empty, false);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            AppData.SubscribeToScanner(BarcodeScanned);
        }

        public override void OnPause()
        {
            AppData.UnsubscribeToScanner(BarcodeScanned);
            base.OnPause();
        }

        private void BarcodeScanned(string code, BarcodeType type)
        {
            // Like the item lookup screen, this screen takes item lookup scans.
            if (type == BarcodeType.ItemLookUp)
            {
                HandleBarcodeScanned(code);
            }
        }

        /// <summary>
        /// A list row without a variant is reloaded by id, because HasVariants is read from the
        /// reloaded item.
        /// </summary>
        async void ItemClicked(Item item)
        {
            if (item.Variant == null)
            {
                item = await itemModel.ItemGetByItemId(item.Id);
            }

            if (!(item is UnknownItem))
            {
                ItemSelected(item);
            }
        }

        private void ItemSelected(Item item)
        {
            selectedItem = item;

            if (item.HasVariants && item.Variant == null)
            {
                var intent = new Intent();
                intent.SetClass(Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", item.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                OpenDocuments();
            }
        }

        public override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == VariantScreenRequestCode && resultCode == Result.Ok && selectedItem != null)
            {
                var variantId = data.Extras.GetString("VariantId");
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                OpenDocuments();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Passes on every extra this screen was given, with the chosen item and variant (the
        /// second item and variant stay empty) and the item's description as the next caption.
        /// </summary>
        private void OpenDocuments()
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtras(Arguments);
            intent.PutExtra("ItemId", selectedItem.Id);
            intent.PutExtra("ItemId2", string.Empty);
            intent.PutExtra("VariantId", selectedItem.Variant == null ? string.Empty : selectedItem.Variant.Id);
            intent.PutExtra("VariantId2", string.Empty);
            intent.PutExtra("Caption", selectedItem.Description);
            selectedItem = null;

            StartActivity(intent);
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.BarcodeScanImageView:
                    var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
                    options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();

                    ZXing.Mobile.MobileBarcodeScanner.Initialize(Activity.Application);

                    var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                    var result = await scanner.Scan(options);

                    // A cancelled or empty scan does nothing.
                    if (result != null && !string.IsNullOrEmpty(result.Text))
                    {
                        HandleBarcodeScanned(result.Text);
                    }

                    break;
            }
        }

        /// <summary>
        /// A barcode that finds no item is told with a message.
        /// </summary>
        private async void HandleBarcodeScanned(string barcode)
        {
            searchView.SetQuery(string.Empty, false);

            var result = await itemModel.ItemGetByBarcode(barcode, true);
            if (result?.Item == null || result.Item is UnknownItem)
            {
                Toast.MakeText(Activity, Resource.String.error_code_item_not_found, ToastLength.Short).Show();
            }
            else
            {
                ItemSelected(result.Item);
            }
        }

        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                Search(string.Empty, false);
            }
            else if (newText.EndsWith("\n"))
            {
                HandleBarcodeScanned(newText.TrimEnd('\n'));
                return true;
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            Search(query, true);
            return false;
        }

        /// <summary>
        /// A query is tried as an exact barcode first; a hit chooses that item at once.
        /// </summary>
        private async void Search(string query, bool showProgressDialog)
        {
            if (!string.IsNullOrEmpty(query))
            {
                var barcodeResult = await itemModel.ItemGetByBarcode(query, false);
                if (barcodeResult?.Item != null && !(barcodeResult.Item is UnknownItem))
                {
                    searchView.SetQuery(string.Empty, false);
                    ItemSelected(barcodeResult.Item);
                    return;
                }
            }

            items = await itemModel.ItemSearch(query, false, showProgressDialog);
            if (items == null || items.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            adapter.SetItems(items);
        }
    }
}
