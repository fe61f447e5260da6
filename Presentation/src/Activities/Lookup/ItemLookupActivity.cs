/*
 * Lets the user find an item by typed text, a hardware scan or the camera, then opens its detail
 * screen. ItemLookupActivity hosts the fragment, and NewFragment is where a derived screen swaps
 * in its own. ItemLookupFragment first tries each query as a barcode and falls back to a text
 * search that lists matches; a recognised barcode goes straight to the detail screen. A tapped
 * item with variants starts VariantActivity for a result, and OnActivityResult loads the chosen
 * variant. selectedItem carries the item across that round trip, and DisplayItem clears it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Infrastructure.BS;
using MelriVik.Omni.Inventory.Core.Domain.Barcode;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Activities.LookupDetailScreen;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.Lookup
{
    [Activity(Label = "ItemLookup", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ItemLookupActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menuButton);

            // Fresh start only, because on recreation the FragmentManager restores the fragment.
            // The extras carry the LocationCode, CardView and Caption that the fragment reads.
            if (bundle == null)
            {
                var fragment = NewFragment();
                fragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// The fragment created on a fresh start; a screen built on this one supplies its own.
        /// </summary>
        protected virtual ItemLookupFragment NewFragment()
        {
            return ItemLookupFragment.NewInstance();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:

                    var intent = new Intent();
                    intent.SetClass(this, typeof(MenuActivity));
                    // Returns to an existing MenuActivity and finishes the screens above it,
                    // instead of starting another instance.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }

    public class ItemLookupFragment : Fragment, SearchView.IOnQueryTextListener, View.IOnClickListener
    {
        /// <summary>
        /// Request code used when starting VariantActivity. OnActivityResult acts only on a result
        /// with this code and Ok.
        /// </summary>
        protected const int VariantScreenRequestCode = 0;

        List<Item> items;
        ItemLookupAdapter adapter;
        protected ItemModel itemModel;
        /// <summary>
        /// The item being opened. ItemClicked sets it, OnActivityResult gives it a variant when one
        /// is needed, and DisplayItem resets it to null once its values are on the intent.
        /// </summary>
        protected Item selectedItem;

        RecyclerView itemLookupRecyclerView;
        protected SearchView searchView;
        string locationCode;
        string cardView;
        View emptyView;

        public static ItemLookupFragment NewInstance()
        {
            var fragment = new ItemLookupFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            locationCode = Arguments.GetString("LocationCode");
            cardView = Arguments.GetString("CardView");

            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = Arguments.GetString("Caption", string.Empty);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.ItemLookup, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.ItemLoopupRecyclerView);
            emptyView = view.FindViewById(Resource.Id.EmptyView);

            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.EmptyImage).Drawable, new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));

            view.FindViewById<TextView>(Resource.Id.EmptyText).Text = GetString(Resource.String.no_items_if);

            var layoutManager = new LinearLayoutManager(Activity);
            itemLookupRecyclerView.SetLayoutManager(layoutManager);
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.ItemLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new ItemLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);


            var cameraButton = view.FindViewById<ImageView>(Resource.Id.BarcodeScanImageView);
            // Tints the camera icon through a DrawableCompat wrapper, in the same colour as the
            // placeholder image.
            var drawable = DrawableCompat.Wrap(cameraButton.Drawable);
            DrawableCompat.SetTint(drawable, new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));
            DrawableCompat.Unwrap(drawable);
            cameraButton.SetOnClickListener(this);

            // The initial load uses an empty query and no progress dialog, and passes through the
            // same barcode check as any other query.
            Search(string.Empty, false);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Scanner events reach the fragment only while it is resumed. OnPause removes the same
            // handler, so each resume adds one subscription and each pause takes it away.
            AppData.SubscribeToScanner(BarcodeScannerOnBarcodeScanned);
        }

        public override void OnPause()
        {
            AppData.UnsubscribeToScanner(BarcodeScannerOnBarcodeScanned);
            base.OnPause();
        }

        private void BarcodeScannerOnBarcodeScanned(string code, BarcodeType type)
        {
            // Only scans of type ItemLookUp are handled; other barcode types are ignored on this
            // screen.
            if (type == BarcodeType.ItemLookUp)
            {
                HandleBarcodeScanned(code);
            }
        }

        async void ItemClicked(Item item)
        {
            // An item without a variant is fetched again by Id, and the fetched record's
            // HasVariants decides the next step. An item that already carries a variant is used as
            // it is.
            if (item.Variant == null)
                selectedItem = (await itemModel.ItemGetByItemId(item.Id));
            else
                selectedItem = item;

            // Example: a tapped item with no variant whose fetched record has HasVariants true
            // opens the variant picker. With HasVariants false or null, the item is shown straight
            // away.
            if (item.Variant == null && selectedItem.HasVariants == true)
            {
                var intent = new Android.Content.Intent();
                intent.SetClass(this.Activity, typeof(VariantActivity));
                intent.PutExtra("ItemId", selectedItem.Id);
                StartActivityForResult(intent, VariantScreenRequestCode);
            }
            else
            {
                DisplayItem();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.BarcodeScanImageView:
                    {
                        // Limits the camera scanner to the app's supported formats. The scanner is
                        // initialised with the application before it is created.
                        var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
                        options.PossibleFormats = CameraBarcodeScannerUtils.GetSupportedBarcodeFormats();

                        ZXing.Mobile.MobileBarcodeScanner.Initialize(Activity.Application);

                        var scanner = new ZXing.Mobile.MobileBarcodeScanner();
                        var result = await scanner.Scan(options);

                        // A null result or empty text does nothing. Any other text is handled the
                        // same way as a hardware scan.
                        if (result != null && !string.IsNullOrEmpty(result.Text))
                        {
                            HandleBarcodeScanned(result.Text);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Opens the detail screen for selectedItem by Id, sending an empty VariantId when no
        /// variant was chosen, then clears selectedItem. It must be called while selectedItem is
        /// set, and a derived screen can override it.
        /// </summary>
        protected virtual void DisplayItem()
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", (int)AppEnums.LookupType.Item);
            intent.PutExtra("EntityId", selectedItem.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("LocationCode", locationCode);
            string variantId = string.Empty;
            if (selectedItem.Variant != null)
            {
                variantId = selectedItem.Variant.Id;
            }
            intent.PutExtra("VariantId", variantId);
            intent.PutExtra("Caption", selectedItem.Description);
            selectedItem = null;

            StartActivity(intent);
        }

        /// <summary>
        /// Opens the detail screen by barcode rather than by Id, with the barcode as the caption.
        /// Clearing the search box first also raises OnQueryTextChange with empty text when the box
        /// held text, so the list reloads unfiltered.
        /// </summary>
        protected virtual void HandleBarcodeScanned(string barcode)
        {
            searchView.SetQuery(string.Empty, false);

            var intent = new Android.Content.Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", (int)AppEnums.LookupType.Item);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("Barcode", barcode);
            intent.PutExtra("Caption", barcode);
            StartActivity(intent);
        }

        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                Search(string.Empty, false);
            }
            else if (newText.EndsWith("\n"))
            {
                var text = newText.TrimEnd('\n');
                HandleBarcodeScanned(text);

                return true;
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // An explicit submit searches with a progress dialog, unlike the initial load and the
            // cleared box.
            Search(query, true);

            return false;
        }

        /// <summary>
        /// Each query is first looked up as a barcode. A hit on an item that is not an UnknownItem
        /// opens that item directly and skips the list. Otherwise the text search result fills the
        /// adapter, and a null or empty result swaps the list for the placeholder.
        /// </summary>
        private async void Search(string query, bool showProgressDialog)
        {
            var barcodeResult = await itemModel.ItemGetByBarcode(query, false);
            if (barcodeResult != null && barcodeResult.Item != null && barcodeResult.Item as UnknownItem == null)
            {
                HandleBarcodeScanned(query);
                return;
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

        public override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Only an Ok result from the variant picker counts. Otherwise selectedItem stays set
            // and nothing is shown. The returned VariantId is loaded against selectedItem before
            // display.
            if (requestCode == VariantScreenRequestCode && resultCode == Android.App.Result.Ok)
            {
                var variantId = data.Extras.GetString("VariantId");
                selectedItem.Variant = await itemModel.VariantGetById(selectedItem.Id, variantId);
                DisplayItem();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }

}
