/*
 * Lists every data-sync record returned by DataSyncModel.DataSyncGetAll in a RecyclerView, titled
 * from the Caption argument unless debug settings are on.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Support.V7.Widget;
using Presentation.Utils.Utils;
using Presentation.Models;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Presentation.Utils;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.DataSyncs;

namespace Presentation.Activities.Utility
{
    public class DataRetrievalFragment : InventoryFragment
    {
        /// <summary>
        /// Created in OnCreateView from the hosting activity, so it does not exist before the view
        /// is built.
        /// </summary>
        DataSyncModel dataSyncModel;

        RecyclerView recyclerView;
        DataRetrievalAdapter adapter;

        public static DataRetrievalFragment NewInstance()
        {
            return new DataRetrievalFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            dataSyncModel = new DataSyncModel(Activity);

            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }
            
            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_recyclerview, null, true);

            recyclerView = parent.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.HasFixedSize = true;
            recyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            
            // The adapter is attached empty and filled when the load finishes, so the list appears
            // blank until then.
            adapter = new DataRetrievalAdapter();
            recyclerView.SetAdapter(adapter);

            // Because this is called from OnCreateView, the records are fetched again each time
            // the view is rebuilt rather than once per fragment.
            LoadData();

            return parent;
        }

        /// <summary>
        /// This is async void: OnCreateView returns the view while DataSyncGetAll runs, and the
        /// result then replaces the adapter's data.
        /// </summary>
        private async void LoadData()
        {
            List<DataSync> dataSyncs = await dataSyncModel.DataSyncGetAll();
            adapter.SetDataSyncs(dataSyncs);
        }
    }
}
