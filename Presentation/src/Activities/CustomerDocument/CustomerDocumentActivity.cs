/*
 * Lets the user pick a customer from a searchable list and then opens document selection for that
 * customer. The activity hosts the fragment, passes its own launch extras in as the fragment's
 * arguments, and sends the up button back to the menu. The fragment reads the document context
 * from those arguments and searches customers through CustomerModel when a query is submitted or
 * cleared. On a tap, it forwards the same context plus the chosen customer to
 * SelectDocumentActivity.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using Android.Content.PM;
using MelriVik.Omni.Inventory.Core.Domain.Customers;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Presentation.Adapters;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Android.Views;
using Android.Support.V4.Content;
using Android.Content;
using Presentation.Utils;
using Presentation.Activities.SelectDocument;
using Presentation.Activities.Menu;
using Presentation.Models;

namespace Presentation.Activities.CustomerDocument
{
    [Activity(Label = "CustomerDocument", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class CustomerDocumentActivity : Base.InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_action_ls_menu);

            // The fragment is added only on a fresh start; after recreation the fragment manager
            // restores the existing one, and adding it again would stack a duplicate.
            if (bundle == null)
            {
                CustomerDocumentFragment fragment = CustomerDocumentFragment.NewInstance();

                fragment.Arguments = Intent.Extras;

                FragmentTransaction transaction = FragmentManager.BeginTransaction();

                transaction.Replace(ContentId, fragment);

                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            // The up button goes to MenuActivity; ClearTop brings back an existing menu instance
            // and drops the activities above it instead of stacking a new menu.
            if (id == Android.Resource.Id.Home)
            {
                Intent intent = new Intent();

                intent.SetClass(this, typeof(MenuActivity));

                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.ReorderToFront);

                StartActivity(intent);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }


    public class CustomerDocumentFragment : Base.InventoryFragment, Android.Support.V7.Widget.SearchView.IOnQueryTextListener
    {
        List<Customer> customers;
        private CustomerLookupAdapter adapter;
        private CustomerModel customerModel;

        private RecyclerView itemLookupRecyclerView;

        private Android.Support.V7.Widget.SearchView searchView;

        View emptyView;
        /// <summary>
        /// Document context read from the arguments in OnCreateView and passed on unchanged in
        /// ItemClicked.
        /// </summary>
        DocumentInputType inputType;
        bool isReceivePO;

        DocumentValueType valueType;
        DocumentProcessType documentProcessType;
        string locationCode;
        DocumentType documentType;

        public static CustomerDocumentFragment NewInstance()
        {
            return new CustomerDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            customerModel = new CustomerModel(Activity);

            // Missing arguments fall back to 0 for the enum values, an empty location code and
            // false for IsReceivePO.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType", 0);
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);

            // The caption becomes the screen title except when debug settings are on.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            View fragment = Presentation.Utils.Utils.ViewUtils.Inflate(inflater, Resource.Layout.fragment_lookup, null, true);
            itemLookupRecyclerView = fragment.FindViewById<RecyclerView>(Resource.Id.itemLookupRecyclerView);

            emptyView = fragment.FindViewById(Resource.Id.empty_view_text);

            Presentation.Utils.Utils.ImageUtils.TintImage(fragment.FindViewById<ImageView>(Resource.Id.empty_view_image).Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.white)));

            fragment.FindViewById<TextView>(Resource.Id.empty_view_text_below).Text = GetString(Resource.String.location_search_suggestion);

            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;

            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            searchView = fragment.FindViewById<Android.Support.V7.Widget.SearchView>(Resource.Id.searchView);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);

            adapter = new CustomerLookupAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // An empty search fills the list as soon as the view is created.
            OnQueryTextSubmit(string.Empty);

            return fragment;
        }

        void ItemClicked(Customer customer)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));

            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            // The customer's id is passed as Value and its name as Caption, under the same keys
            // this fragment reads, so the next screen gets the context in the same shape.
            intent.PutExtra("Value", customer.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", customer.Name);

            StartActivity(intent);
        }

        /// <summary>
        /// Typing alone does not search: only clearing the box reruns the empty search, and a new
        /// query needs a submit. Returning false leaves the SearchView's own handling in place.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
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
        /// A null or empty result hides the list and shows the empty view, and any other result
        /// does the reverse. The adapter gets the result either way, so the previous list is always
        /// replaced.
        /// </summary>
        public async void CustomerSearch(string query)
        {
            List<Customer> tmp = await customerModel.CustomerSearch(query);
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
            customers = tmp;
            adapter.SetItems(customers);
        }
    }
}
