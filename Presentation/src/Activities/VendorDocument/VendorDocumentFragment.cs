/*
 * Lists vendors from ItemModel.VendorSearch with a search box, and opens SelectDocumentActivity
 * for the vendor the user taps. The document settings this screen receives as Arguments are read
 * once in OnCreateView and passed on, with the vendor's id added as Value and its name as the
 * caption. A search runs on submit or when the box is cleared, and each result decides whether the
 * list, the empty overlay or the search box is shown.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Presentation.Models;
using Presentation.Utils.Utils;
using Presentation.Adapters;
using Presentation.Utils;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Activities.SelectDocument;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.VendorDocument
{
    public class VendorDocumentFragment : Android.App.Fragment, SearchView.IOnQueryTextListener
    {
        private List<Vendor> vendors;
        VendorLookupAdapter adapter;
        ItemModel itemModel;
        RecyclerView itemLookupRecyclerView;
        SearchView searchView;
        View emptyView;

        /// <summary>
        /// These settings are copied from Arguments and passed through to SelectDocumentActivity;
        /// this screen does not use them otherwise.
        /// </summary>
        DocumentInputType inputType;
        bool isReceivePO;
        DocumentValueType valueType;
        DocumentProcessType documentProcessType;
        string locationCode;
        DocumentType documentType;

        public static VendorDocumentFragment NewInstance()
        {
            return new VendorDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            // Bundle.GetInt returns 0 for a missing key, so an absent setting becomes the enum
            // value 0, and a missing IsReceivePO reads as false.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType");
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType");
            inputType = (DocumentInputType)Arguments.GetInt("InputType");
            isReceivePO = Arguments.GetBoolean("IsReceivePO");

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_recyclerview_search, null, true);

            itemLookupRecyclerView = parent.FindViewById<RecyclerView>(Resource.Id.lookupRecyclerView);

            emptyView = parent.FindViewById(Resource.Id.emptyOverlay);
            ImageView emptyOverlayIcon = parent.FindViewById<ImageView>(Resource.Id.ivNoItems);
            // The empty-state icon is tinted with the primary_dark colour, and its text is set to
            // the no-vendor string.
            ImageUtils.TintImage(emptyOverlayIcon.Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.primary_dark)));
            TextView emptyOverlayText = parent.FindViewById<TextView>(Resource.Id.tvNoItems);
            emptyOverlayText.Text = GetString(Resource.String.no_vendor);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = parent.FindViewById<SearchView>(Resource.Id.searchView);
            // Keeps the search field expanded rather than collapsed to an icon.
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new VendorLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);
            
            // An empty query loads the unfiltered vendor list when the screen opens.
            OnQueryTextSubmit(string.Empty);

            return parent;
        }

        private void ItemClicked(Vendor vendor)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            // The vendor's id travels as Value next to ValueType, with the other settings sent as
            // they were received.
            intent.PutExtra("Value", vendor.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", vendor.Name);
            StartActivity(intent);
        }

        #region SerachView
        public bool OnQueryTextChange(string newText)
        {
            // While typing, only a cleared box triggers a search, which brings back the full list;
            // any other text waits for submit. Returning false lets the SearchView handle the
            // change as it normally would.
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            VendorSearch(query);

            // Returning false leaves the SearchView to perform its default action. VendorSearch is
            // not awaited, so its results arrive later.
            return false;
        }

        private async void VendorSearch(string query)
        {
            List<Vendor> vendors = await itemModel.VendorSearch(query);
            // A null result is treated like an empty one. The search box is hidden only when the
            // unfiltered list is empty, so a query that matches nothing can still be changed.
            if (vendors == null || vendors.Count == 0)
            {
                searchView.Visibility = string.IsNullOrEmpty(query) ? ViewStates.Gone : ViewStates.Visible;
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                searchView.Visibility = ViewStates.Visible;
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }
            // The field and the adapter both receive the result as returned, including null.
            this.vendors = vendors;
            adapter.SetItems(vendors);
        }
        #endregion
    }
}
