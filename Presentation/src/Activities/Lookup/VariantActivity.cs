/*
 * Lets the user pick one variant of an item and returns it to the caller. VariantActivity hosts
 * VariantFragment and passes its intent extras as arguments. The fragment reads ItemId and loads
 * that item's variants into a list. On a tap it sets an Ok result carrying the variant's Id and
 * finishes, and ItemLookupFragment reads that result in OnActivityResult.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;


namespace Presentation.Activities.Lookup
{
    [Activity(Label = "Variant", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class VariantActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.menuButton);

            // Fresh start only, because a recreated activity gets its fragment back from saved
            // state.
            if (bundle == null)
            {
                var fragment = VariantFragment.NewInstance();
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
                    // Up jumps to an existing MenuActivity and finishes the screens above it. No
                    // result is set, so the caller does not receive an Ok result.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);

                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }

    public class VariantFragment : Fragment
    {
        VariantAdapter adapter;
        ItemModel itemModel;

        RecyclerView itemLookupRecyclerView;

        public static VariantFragment NewInstance()
        {
            var fragment = new VariantFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            itemModel = new ItemModel(Activity);

            // The item whose variants are listed, put on the intent by the screen that starts this
            // one.
            var itemId = Arguments.GetString("ItemId");

            var view = ViewUtils.Inflate(inflater, Resource.Layout.ItemVariant, null, true);

            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.VariantRecyclerView);

            var layoutManager = new LinearLayoutManager(Activity);
            itemLookupRecyclerView.SetLayoutManager(layoutManager);
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            adapter = new VariantAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            LoadVariants(itemId);

            return view;
        }

        /// <summary>
        /// Fills the adapter once the asynchronous load finishes; until then the list stays empty.
        /// </summary>
        async void LoadVariants(string itemId)
        {
            var variants = await itemModel.VariantsGetByItemId(itemId);
            adapter.SetItems(variants);
        }

        /// <summary>
        /// Returns the tapped variant's Id under VariantId with an Ok result and closes the screen.
        /// Control goes back to the activity that started it for a result.
        /// </summary>
        void ItemClicked(Variant variant)
        {
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("VariantId", variant.Id);
            Activity.SetResult(Android.App.Result.Ok, returnIntent);
            Activity.Finish();
        }

    }

}
