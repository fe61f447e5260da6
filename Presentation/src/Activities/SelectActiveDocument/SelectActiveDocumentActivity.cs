/*
 * Lists the open documents that match a set of filters and lets the user pick one. The activity
 * passes its launch extras unchanged to the fragment as arguments, and its Up button returns to
 * the existing MenuActivity. The fragment reads the filters from those arguments in OnCreateView
 * and reloads the matching documents from DocumentModel each time it resumes. It shows either the
 * list or an empty state. Tapping a document starts SelectDocumentActivity with the same filters,
 * except that Value becomes the chosen document's Id and Caption its Name.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.SelectDocument;
using Presentation.Adapters;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using static Android.Support.V7.Widget.RecyclerView;
using ActiveDocumentValue = MelriVik.Omni.Inventory.Core.Domain.Documents.ActiveDocumentValue;

namespace Presentation.Activities.SelectActiveDocument
{
    [Activity(
        Label = "SelectActiveDocument",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SelectActiveDocumentActivity : InventoryActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.icon_menu);

            // On recreation the restored fragment keeps its arguments, so a second one is not
            // added.
            if (bundle == null)
            {
                var fragment = SelectActiveDocumentFragment.NewInstance();
                fragment.Arguments = Intent.Extras;
                var tx = FragmentManager.BeginTransaction();
                tx.Replace(ContentId, fragment);
                tx.Commit();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // SingleTop with ClearTop removes the activities above the running
                    // MenuActivity and delivers this intent to its OnNewIntent instead of creating
                    // a new menu.
                    var intent = new Intent();
                    intent.SetClass(this, typeof(Menu.MenuActivity));
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.AddFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

    public class SelectActiveDocumentFragment : InventoryFragment
    {
        /// <summary>
        /// Filter fields are set in OnCreateView and used both for loading and for the extras
        /// forwarded in ItemClicked.
        /// </summary>
        List<ActiveDocumentValue> activeDocuments;
        ActiveDocumentAdapter adapter;
        DocumentModel documentModel;
        DocumentInputType inputType;
        bool isReceivePO;
        DocumentValueType valueType;
        string value;
        DocumentProcessType documentProcessType;
        string locationCode;
        DocumentType documentType;
        RecyclerView documentRecyclerView;
        View emptyView;

        public static SelectActiveDocumentFragment NewInstance()
        {
            return new SelectActiveDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);

            // Missing keys fall back to 0 for the enum values, an empty string for text and false
            // for IsReceivePO.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType", 0);
            value = Arguments.GetString("Value", "");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType", 0);
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType", 0);
            inputType = (DocumentInputType)Arguments.GetInt("InputType", 0);
            isReceivePO = Arguments.GetBoolean("IsReceivePO", false);

            // With debug settings on, the Caption extra is ignored and the activity keeps its
            // existing title.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_recycler_list, null, true);

            documentRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.list);
            emptyView = view.FindViewById(Resource.Id.emptystate);

            ImageUtils.TintImage(view.FindViewById<ImageView>(Resource.Id.emptystate_icon).Drawable, new Android.Graphics.Color(Android.Support.V4.Content.ContextCompat.GetColor(Activity, Resource.Color.text_hint)));
            view.FindViewById<TextView>(Resource.Id.emptystate_text).Text = GetString(Resource.String.emptystate_scandocs);

            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            // The adapter calls ItemClicked with the tapped document.
            adapter = new ActiveDocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);

            return view;
        }

        /// <summary>
        /// Reloading on every resume refreshes the list, for example after returning from
        /// SelectDocumentActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            LoadDocuments();
        }

        /// <summary>
        /// Because this is async void, OnResume does not wait for it; the view changes below run
        /// only after the query completes.
        /// </summary>
        async void LoadDocuments()
        {
            activeDocuments = await documentModel.GetActiveDocuments(AppData.Terminal.Store.Id, AppData.Terminal.Id, valueType, value, documentProcessType, locationCode, documentType);

            // A null or empty result shows the empty-state view, but SetItems below still receives
            // that result unchanged.
            if (activeDocuments == null || activeDocuments.Count == 0)
            {
                documentRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                documentRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            adapter.SetItems(activeDocuments);
        }

        void ItemClicked(ActiveDocumentValue activeDocument)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(SelectDocumentActivity));

            intent.PutExtra("LocationCode", locationCode);
            intent.PutExtra("ValueType", (int)valueType);
            // The next screen gets the chosen document's Id in place of the value this list was
            // filtered by.
            intent.PutExtra("Value", activeDocument.Id);
            intent.PutExtra("DocumentProcessType", (int)documentProcessType);
            intent.PutExtra("DocumentType", (int)documentType);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            intent.PutExtra("Caption", activeDocument.Name);

            StartActivity(intent);
        }
    }
}
