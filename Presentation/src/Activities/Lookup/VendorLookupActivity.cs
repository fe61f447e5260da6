/*
 * Shows a searchable list of vendors and opens the detail screen for the one tapped.
 * VendorLookupActivity hosts the fragment and sends Up to MenuActivity. VendorLookupFragment runs
 * vendor searches through ItemModel and switches between the list and an empty placeholder
 * depending on the result. Start-up, submit and a cleared box all reach VendorSearch through
 * OnQueryTextSubmit.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Activities.LookupDetailScreen;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System.Collections.Generic;
using SearchView = Android.Support.V7.Widget.SearchView;


namespace Presentation.Activities.Lookup
{
    [Activity(Label = "VendorLookup", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class VendorLookupActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menuButton);

            // Fresh start only: a recreated activity gets its fragment back from saved state. The
            // intent's extras become the fragment's Arguments.
            if (bundle == null)
            {
                var fragment = VendorLookupFragment.NewInstance();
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
                    // Brings an existing MenuActivity to the front and closes the screens above
                    // it, rather than pushing a new copy.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }

    public class VendorLookupFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        List<Vendor> vendors;
        VendorLookupAdapter adapter;
        ItemModel itemModel;

        RecyclerView itemLookupRecyclerView;
        SearchView searchView;
        View emptyView;
        /// <summary>
        /// Card view name from the launching arguments, forwarded unchanged to the detail screen
        /// for each vendor opened.
        /// </summary>
        string cardView;

        public static VendorLookupFragment NewInstance()
        {
            var fragment = new VendorLookupFragment();
            return fragment;
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            cardView = Arguments.GetString("CardView");

            // The caption becomes the title only when debug settings are off. A missing caption
            // gives an empty title.
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = Arguments.GetString("Caption", string.Empty);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.VendorLookup, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.VendorLookupRecyclerView);
            emptyView = view.FindViewById(Resource.Id.EmptyView);

            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.EmptyImage).Drawable, new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));

            view.FindViewById<TextView>(Resource.Id.EmptyText).Text = GetString(Resource.String.no_vendors_if);

            var layoutManager = new LinearLayoutManager(Activity);
            itemLookupRecyclerView.SetLayoutManager(layoutManager);
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.VendorLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new VendorLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);
            // An empty query fills the list at start-up, before the user types anything.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        /// <summary>
        /// Opens the detail screen in vendor mode, with the vendor's Id as the entity to load and
        /// its name as the caption.
        /// </summary>
        void ItemClicked(Vendor vendor)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", (int)AppEnums.LookupType.Vendor);
            intent.PutExtra("EntityId", vendor.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("Caption", vendor.Name);
            StartActivity(intent);
        }

        public bool OnQueryTextChange(string newText)
        {
            // Typing alone does not search; only clearing the box does, which reloads the list for
            // an empty query. Returning false leaves the SearchView's default handling in place.
            if (string.IsNullOrEmpty(newText))
            {
                OnQueryTextSubmit(string.Empty);
            }

            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            VendorSearch(query);

            return false;
        }

        /// <summary>
        /// Runs after the asynchronous vendor search completes. A null or empty result hides the
        /// list and shows the placeholder, and otherwise the list is shown. The adapter receives
        /// the result in both cases.
        /// </summary>
        async void VendorSearch(string query)
        {
            vendors = await itemModel.VendorSearch(query);
            if (vendors == null || vendors.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            adapter.SetItems(vendors);
        }
    }

}
