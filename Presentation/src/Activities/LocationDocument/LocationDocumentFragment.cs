/*
 * Lets the user pick a location as one step of opening a document. OnCreateView copies the
 * document settings from the fragment arguments into fields, wires the list and search box, and
 * runs an empty search. Every search goes through LocationSearch, which swaps the list and the
 * empty view by result. ItemClicked later reads the stored fields to build the intent for
 * SelectDocumentActivity.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Locations;
using Presentation.Activities.Base;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Presentation.Activities.LocationDocument
{
    /// <summary>
    /// Lists locations for a search query. Tapping one opens document selection for that location,
    /// passing on the document settings this fragment was started with.
    /// </summary>
    public class LocationDocumentFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// The last search result, written only by LocationSearch.
        /// </summary>
        List<Location> locations;
        private LocationAdapter adapter;
        private LocationModel locationModel;

        private RecyclerView itemLookupRecyclerView;

        private SearchView searchView;

        View emptyView;
        DocumentInputType inputType;
        bool isReceivePO;

        DocumentValueType valueType;
        DocumentProcessType documentProcessType;
        string locationCode;
        DocumentType documentType;

        public static LocationDocumentFragment NewInstance()
        {
            return new LocationDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            locationModel = new LocationModel(Activity);

            // Missing arguments fall back to the enum member with value 0, an empty string or
            // false. Arguments must be set before the view is created, or these calls throw a
            // NullReferenceException.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType", 0);
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);

            // With debug settings on, the activity keeps its own title instead of the caption
            // passed in.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View fragment = ViewUtils.Inflate(inflater, Resource.Layout.fragment_lookup, null, true);
            itemLookupRecyclerView = fragment.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);

            emptyView = fragment.FindViewById(Resource.Id.empty_view_text);

            // The empty-state image is tinted white.
            ImageUtils.TintImage(fragment.FindViewById<ImageView>(Resource.Id.empty_view_image).Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.white)));

            fragment.FindViewById<TextView>(Resource.Id.empty_view_text_below).Text = GetString(Resource.String.location_search_suggestion);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;

            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = fragment.FindViewById<SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new LocationAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Runs the search with an empty query, so the screen shows whatever LocationModel
            // returns for it before anything is typed.
            OnQueryTextSubmit(string.Empty);

            return fragment;
        }

        /// <summary>
        /// Forwards the context received from the launcher unchanged, adding the chosen location's
        /// id as the value and its name as the next caption.
        /// </summary>
        void ItemClicked(Location location)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));

            // Only the six settings read in OnCreateView are copied, each under the same key. Any
            // other extra given to this fragment does not reach SelectDocumentActivity.
            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            intent.PutExtra("Value", location.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", location.Name);

            StartActivity(intent);
        }

        /// <summary>
        /// Clearing the box reruns the empty search and restores the starting list. Typing anything
        /// else searches only on submit.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }
            // Returning false leaves the search view's own handling in place.
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            LocationSearch(query);
            return false;
        }

        public async void LocationSearch(string query)
        {
            List<Location> tmp = await locationModel.LocationSearch(query);
            // A null or empty result hides the list and shows the empty view. For example, a query
            // matching no location shows the search suggestion text.
            if (tmp == null || tmp.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }
            locations = tmp;
            // The adapter receives the result even when it is null or empty, so rows from the
            // previous search are replaced.
            adapter.SetItems(locations);
        }
    }
}
