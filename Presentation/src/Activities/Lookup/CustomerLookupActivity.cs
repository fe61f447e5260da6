/*
 * Shows a searchable list of customers and opens the detail screen for the one tapped.
 * CustomerLookupActivity only hosts the fragment and routes Up to MenuActivity.
 * CustomerLookupFragment builds the list, runs searches through CustomerModel, and switches
 * between the list and an empty placeholder depending on the result. Every search, whether at
 * start-up, on submit or from a cleared box, goes through OnQueryTextSubmit into CustomerSearch,
 * which fills the adapter when the asynchronous lookup completes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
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
    [Activity(Label = "CustomerLookup", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CustomerLookupActivity : InventoryActivity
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
                var fragment = CustomerLookupFragment.NewInstance();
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

    public class CustomerLookupFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        List<Customer> customers;
        CustomerLookupAdapter adapter;
        CustomerModel customerModel;
        RecyclerView itemLookupRecyclerView;
        SearchView searchView;
        View emptyView;
        /// <summary>
        /// Card view name from the launching arguments, passed on unchanged to the detail screen
        /// for every customer opened.
        /// </summary>
        string cardView;

        public static CustomerLookupFragment NewInstance()
        {
            var fragment = new CustomerLookupFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerModel = new CustomerModel(Activity);

            // Arguments are the intent extras set by the hosting activity, and a missing key gives
            // null here.
            cardView = Arguments.GetString("CardView");

            // The caption replaces the title only when debug settings are off. A missing caption
            // yields an empty title.
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = Arguments.GetString("Caption", string.Empty);

            var view = ViewUtils.Inflate(inflater, Resource.Layout.CustomerLookup, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.CustomerLookupRecyclerView);
            emptyView = view.FindViewById(Resource.Id.EmptyView);

            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.EmptyImage).Drawable, new Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.sand_dark)));

            view.FindViewById<TextView>(Resource.Id.EmptyText).Text = GetString(Resource.String.no_customers_if);

            var layoutManager = new LinearLayoutManager(Activity);
            itemLookupRecyclerView.SetLayoutManager(layoutManager);
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = view.FindViewById<SearchView>(Resource.Id.CustomerLookupSearchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new CustomerLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);
            // An empty query loads the initial list straight away, so the screen is filled before
            // the user types.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        /// <summary>
        /// Opens the detail screen in customer mode, with the customer's Id as the entity to load
        /// and its name as the caption.
        /// </summary>
        void ItemClicked(Customer customer)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(LookupDetailActivity));
            intent.PutExtra("LookupType", (int)AppEnums.LookupType.Customer);
            intent.PutExtra("EntityId", customer.Id);
            intent.PutExtra("CardView", cardView);
            intent.PutExtra("Caption", customer.Name);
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
            CustomerSearch(query);

            return false;
        }

        /// <summary>
        /// Runs after the model's asynchronous search finishes. A null or empty result hides the
        /// list and shows the placeholder, and otherwise the reverse; the adapter receives the
        /// result either way.
        /// </summary>
        public async void CustomerSearch(string query)
        {
            customers = await customerModel.CustomerSearch(query);
            if (customers == null || customers.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            adapter.SetItems(customers);
        }
    }
}
