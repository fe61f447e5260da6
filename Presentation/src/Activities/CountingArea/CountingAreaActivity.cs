/*
 * Shows the counting areas of one mask in a searchable list and hands off to the journal screen.
 * The activity only hosts the fragment, passes its own intent extras to it as arguments, and sends
 * the Up button back to the menu. The fragment reads MaskId and Caption from those arguments and
 * loads the unfiltered list as soon as its view is built. It reloads on every search submit and
 * whenever the search text is cleared. Picking an area, or an unfiltered load that comes back
 * empty, starts the journal and finishes this activity, so the journal takes its place on the back
 * stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Presentation.Activities.Base;
using Presentation.Activities.Journal;
using Presentation.Activities.Menu;
using Presentation.Adapters;
using System.Collections.Generic;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using ImageView = Android.Widget.ImageView;
using TextView = Android.Widget.TextView;

namespace Presentation.Activities.CountingArea
{
    using MelriVik.Omni.Inventory.Core.Domain.Masks;

    /// <summary>
    /// Orientation and screen-size changes are listed here so that rotation does not recreate the
    /// activity, and the fragment and its loaded list stay in place.
    /// </summary>
    [Activity(Label = "CountingArea", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CountingAreaActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.arrow_back);

            // A null bundle means first creation. On recreation the fragment manager restores the
            // fragment itself, so adding another here would stack a second copy.
            if (bundle == null)
            {
                var fragment = CountingAreaFragment.NewInstance();
                // The fragment gets the intent extras unchanged, so MaskId, Caption, ItemId and
                // VariantId set by the caller reach it as arguments.
                fragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(ContentId, fragment);
                transaction.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;

            switch (itemId)
            {
                // Up goes to the menu. ClearTop finishes every activity above an existing menu
                // instance in the task, and SingleTop makes that instance receive the intent
                // instead of being recreated.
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

    public class CountingAreaFragment : InventoryFragment, SearchView.IOnQueryTextListener
    {
        private List<CountingArea> countingAreas;
        private CountingAreaAdapter adapter;
        private CountingAreaModel countingAreaModel;
        private RecyclerView itemLookupRecyclerView;
        private SearchView searchView;
        private View emptyView;

        /// <summary>
        /// Mask key read from the arguments. It is used for both kinds of load and forwarded to the
        /// journal.
        /// </summary>
        private string maskId;

        public static CountingAreaFragment NewInstance()
        {
            var fragment = new CountingAreaFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            countingAreaModel = new CountingAreaModel(Activity);
            maskId = Arguments.GetString("MaskId");
            // The title comes from the caller's caption, or an empty string when none was passed,
            // unless debug settings are on; in that case the activity keeps its label.
            if (!AppData.UseDebugSettings(Activity))
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            
            var view = ViewUtils.Inflate(inflater, Resource.Layout.CountingAreaFragment, null);
            itemLookupRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.rvItem);
            emptyView = view.FindViewById(Resource.Id.layoutEmptyCountingArea);
            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.ivEmptyCountingArea).Drawable, new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.orange)));
            view.FindViewById<TextView>(Resource.Id.tvEmptyCountingArea).Text = GetString(Resource.String.No_counting_areas);
            itemLookupRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            itemLookupRecyclerView.HasFixedSize = true;
            itemLookupRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            searchView = view.FindViewById<SearchView>(Resource.Id.svSearch);
            searchView.SetIconifiedByDefault(false);
            searchView.SetOnQueryTextListener(this);
            // Row taps call back into ItemClicked with the tapped area.
            adapter = new CountingAreaAdapter(ItemClicked);
            itemLookupRecyclerView.SetAdapter(adapter);

            // Runs the unfiltered load straight away, so a mask with no areas skips this screen
            // before the user can act on it.
            OnQueryTextSubmit(string.Empty);

            return view;
        }

        private void ItemClicked(CountingArea countingArea)
        {
            ShowJournalScreen(countingArea);
        }

        /// <summary>
        /// Only clearing the field triggers a reload, which restores the full list; typing alone
        /// does not search until submit. Returning false leaves the search view its default
        /// behaviour.
        /// </summary>
        public bool OnQueryTextChange(string newText)
        {
            if (string.IsNullOrEmpty(newText))
                OnQueryTextSubmit(string.Empty);
            return false;
        }

        public bool OnQueryTextSubmit(string query)
        {
            CountingAreaSearch(query);
            return false;
        }

        /// <summary>
        /// An empty query loads every area of the mask and allows the jump to the journal when
        /// there are none. Any other query runs a filtered search, and an empty result from it only
        /// shows the empty view. Being async void, the caller returns before the data arrives.
        /// </summary>
        private async void CountingAreaSearch(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                var countingAreas = await countingAreaModel.CountingAreasGetByMaskId(maskId);
                LoadCountingAreas(countingAreas, shouldSkipScreenIfEmpty: true);
            }
            else
            {
                var countingAreas = await countingAreaModel.CountingAreasSearch(this.maskId, query);
                LoadCountingAreas(countingAreas);
            }
        }

        private void LoadCountingAreas(List<CountingArea> countingAreas, bool shouldSkipScreenIfEmpty = false)
        {
            // Example: a mask with no areas on the initial load opens the journal with the mask's
            // caption and returns here. The same empty result from a search leaves the screen open
            // with the empty view.
            if (shouldSkipScreenIfEmpty)
            {
                if (countingAreas == null || countingAreas.Count == 0)
                {
                    ShowJournalScreen();
                    return;
                }
            }

            // A null list is treated like an empty one: the recycler is hidden and the tinted
            // empty message is shown instead.
            if (countingAreas == null || countingAreas.Count == 0)
            {
                itemLookupRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                itemLookupRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }
            this.countingAreas = countingAreas;
            adapter.SetItems(countingAreas);
        }

        /// <summary>
        /// With no area, the journal opens for the whole mask under the caption this screen
        /// received. With an area, it also gets AreaId and a caption built from the counting-area
        /// format string and the area name.
        /// </summary>
        private void ShowJournalScreen(CountingArea area = null)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(JournalActivity));
            intent.PutExtra("MaskId", maskId);
            if (area == null)
                intent.PutExtra("Caption", Arguments.GetString("Caption", string.Empty));
            else
            {
                intent.PutExtra("AreaId", area.Id);
                intent.PutExtra("Caption", string.Format(GetString(Resource.String.Counting_area_of_mask), area.AreaName));
            }
            // Item and variant are forwarded only when both are present, the same way the mask
            // list passes them on.
            if (Arguments.ContainsKey("ItemId") && Arguments.ContainsKey("VariantId"))
            {
                intent.PutExtra("ItemId", Arguments.GetString("ItemId"));
                intent.PutExtra("VariantId", Arguments.GetString("VariantId"));
            }
            StartActivity(intent);
            // Finishing here keeps this list off the back stack, so Back from the journal returns
            // to the screen that opened the counting areas.
            Activity.Finish();
        }
    }
}
