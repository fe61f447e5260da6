/*
 * Lists the inventory documents that match the filter passed in through the fragment arguments,
 * and lets the user open one. OnCreateView copies the arguments into fields and wires the
 * RecyclerView to a DocumentAdapter. OnResume queries DocumentModel, choosing the item-level query
 * when an "ItemId" argument was given, and LoadDocuments switches between the list and the empty
 * view. A tap shows OpenDocumentDialog, and its confirm callback starts DocumentActivity with the
 * document id plus the input type and receive flag this fragment was given.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Activities.Base;
using Presentation.Activities.Document;
using Presentation.Adapters;
using Presentation.Dialogs;
using Presentation.Models;
using Presentation.Utils;
using Presentation.Utils.Utils;
using InventoryDocument = MelriVik.Omni.Inventory.Core.Domain.Documents.Document;

namespace Presentation.Activities.SelectDocument
{
    public class SelectDocumentFragment : InventoryFragment
    {
        private List<InventoryDocument> documents;
        private DocumentAdapter adapter;
        private DocumentModel documentModel;

        private DocumentInputType inputType;
        private bool isReceivePO;

        private DocumentValueType valueType;
        private string value;
        private DocumentProcessType documentProcessType;
        private string locationCode;
        private DocumentType documentType;
        /// <summary>
        /// Set only when the arguments contain "ItemId"; when it is set, OnResume calls
        /// GetItemDocuments instead of GetDocuments.
        /// </summary>
        private MelriVik.Omni.Inventory.Core.Domain.Documents.ItemDocument itemDocument;

        private RecyclerView documentRecyclerView;
        private View emptyView;

        public static SelectDocumentFragment NewInstance()
        {
            return new SelectDocumentFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);
            // Enum values arrive as ints. A missing key reads as 0, which casts to the enum's zero
            // value.
            valueType = (DocumentValueType)Arguments.GetInt("ValueType");
            value = Arguments.GetString("Value", "");
            documentProcessType = (DocumentProcessType)Arguments.GetInt("DocumentProcessType");
            locationCode = Arguments.GetString("LocationCode", "");
            documentType = (DocumentType)Arguments.GetInt("DocumentType");
            inputType = (DocumentInputType)Arguments.GetInt("InputType");
            isReceivePO = Arguments.GetBoolean("IsReceivePO");
            // The caption replaces the activity title only when debug settings are off.
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = Arguments.GetString("Caption", string.Empty);
            }

            if (Arguments.ContainsKey("ItemId"))
            {
                // Each item and variant field falls back to an empty string when its key is
                // absent, so only "ItemId" itself has to be present to switch to the item query.
                itemDocument = new MelriVik.Omni.Inventory.Core.Domain.Documents.ItemDocument
                {
                    ItemNo1 = Arguments.GetString("ItemId", string.Empty),
                    ItemNo2 = Arguments.GetString("ItemId2", string.Empty),
                    Variant1 = Arguments.GetString("VariantId", string.Empty),
                    Variant2 = Arguments.GetString("VariantId2", string.Empty)
                };
            }

            var view = ViewUtils.Inflate(inflater, Resource.Layout.fragment_select_document, null, true);

            documentRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.rvSelectDocument);
            emptyView = view.FindViewById(Resource.Id.emptyLayout);
            var emptyImageView = view.FindViewById<ImageView>(Resource.Id.imgEmptyDocument);
            ImageUtils.TintImage(emptyImageView.Drawable, new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.hintcolor)));

            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));
            // Taps reach ItemClicked through the adapter, and the rows are supplied later by
            // LoadDocuments.
            adapter = new DocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);

            return view;
        }

        /// <summary>
        /// The query runs again on every resume, so coming back from an opened document reloads the
        /// list with the same filter.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();
            if (itemDocument == null)
            {
                var documents = await documentModel.GetDocuments(AppData.Terminal.Store.Id, AppData.Terminal.Id, valueType, value, documentProcessType, locationCode, documentType, inputType, isReceivePO);
                LoadDocuments(documents);
            }
            else
            {
                var documents = await documentModel.GetItemDocuments(AppData.Terminal.Store.Id, AppData.Terminal.Id, valueType, value, documentProcessType, locationCode, itemDocument, inputType, isReceivePO);
                LoadDocuments(documents);
            }
        }

        private void LoadDocuments(List<InventoryDocument> documents)
        {
            // A null result is treated like an empty one: the list is hidden and the empty layout
            // is shown.
            if (documents == null || documents.Count == 0)
            {
                documentRecyclerView.Visibility = ViewStates.Gone;
                emptyView.Visibility = ViewStates.Visible;
            }
            else
            {
                documentRecyclerView.Visibility = ViewStates.Visible;
                emptyView.Visibility = ViewStates.Gone;
            }

            this.documents = documents;
            adapter.SetItems(documents);
        }

        private void ItemClicked(InventoryDocument document)
        {
            // The document is opened only when the dialog invokes its callback; the lambda
            // captures the tapped document.
            var dialog = new OpenDocumentDialog(document, () => ItemOpened(document));
            dialog.Show(Activity);
        }

        private void ItemOpened(InventoryDocument document)
        {
            var intent = new Intent();
            intent.SetClass(Activity, typeof(DocumentActivity));
            intent.PutExtra("DocumentId", document.Id);
            intent.PutExtra("InputType", (int)inputType);
            intent.PutExtra("IsReceivePO", isReceivePO);
            // The document number is passed under "Caption", the same key this fragment reads to
            // set its own title.
            intent.PutExtra("Caption", document.DocumentNumber);
            StartActivity(intent);
        }
    }
}
