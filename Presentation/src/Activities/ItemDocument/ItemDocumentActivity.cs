using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using Presentation.Activities.Lookup;
using Presentation.Activities.SelectDocument;

namespace Presentation.Activities.ItemDocument
{
    /// <summary>
    /// Chooses the item whose documents are listed next: the item lookup screen with its own
    /// fragment. Orientation and screen-size changes are handled in place, so a rotation keeps the
    /// results and a pending variant choice.
    /// </summary>
    [Activity(Label = "ItemDocument", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ItemDocumentActivity : ItemLookupActivity
    {
        protected override ItemLookupFragment NewFragment()
        {
            return new ItemDocumentFragment();
        }
    }

    /// <summary>
    /// Finds the item as the item lookup screen does, but a scanned or typed barcode is resolved
    /// here, and the chosen item and variant go to document selection with the document settings
    /// this fragment was started with.
    /// </summary>
    public class ItemDocumentFragment : ItemLookupFragment
    {
        /// <summary>
        /// Passes on every extra this screen was given, with the chosen item and variant (the
        /// second item and variant stay empty) and the item's description as the next caption. A
        /// list row whose reload found no item (an UnknownItem) opens nothing.
        /// </summary>
        protected override void DisplayItem()
        {
            if (selectedItem is UnknownItem)
            {
                return;
            }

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

        /// <summary>
        /// A barcode that finds no item is told with a message.
        /// </summary>
        protected override async void HandleBarcodeScanned(string barcode)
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

        /// <summary>
        /// An item with variants asks for the variant first; the lookup screen's OnActivityResult
        /// attaches it and calls DisplayItem.
        /// </summary>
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
                DisplayItem();
            }
        }
    }
}
