/*
 * Shows documents stored only on the device and lets the user open one or send them all. The list
 * is fetched from DocumentModel on every resume into the documents field, which the send-all
 * button then uses. After a send, or a declined prompt, the list is reloaded and the screen closes
 * if nothing is left. Tapping a document opens DocumentActivity in local-only mode.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Presentation.Utils;
using Presentation.Utils.Utils;
using Presentation.Models;
using Presentation.Activities.Base;
using Presentation.Adapters;
using Android.Views.Animations;
using Presentation.Dialogs;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using Presentation.Activities.Document;

namespace Presentation.Activities.UnsentWorksheets
{
    using Document = MelriVik.Omni.Inventory.Core.Domain.Documents.Document;

    public class UnsentDocumentsFragment : InventoryFragment, View.IOnClickListener
    {
        /// <summary>
        /// Holds the last loaded list; it is null until the first load completes, which the
        /// send-all handler checks.
        /// </summary>
        List<Document> documents;
        DocumentModel documentModel;

        DocumentAdapter adapter;
        RecyclerView documentRecyclerView;

        public static UnsentDocumentsFragment NewInstance()
        {
            return new UnsentDocumentsFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            documentModel = new DocumentModel(Activity);

            // The caption comes from the extras the activity passed as Arguments, and it becomes
            // the title except under debug settings.
            string caption = Arguments.GetString("Caption", string.Empty);
            if (!AppData.UseDebugSettings(Activity))
            {
                Activity.Title = caption;
            }

            View parent = ViewUtils.Inflate(inflater, Resource.Layout.fragment_recyclerview_unsentDocuments, null, true);
            
            documentRecyclerView = parent.FindViewById<RecyclerView>(Resource.Id.documentRecyclerView);
            documentRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            documentRecyclerView.HasFixedSize = true;
            documentRecyclerView.AddItemDecoration(new DefaultItemDecoration(Activity));

            // The adapter reports taps through ItemClicked, and LoadDocuments fills its items
            // later.
            adapter = new DocumentAdapter(ItemClicked);
            documentRecyclerView.SetAdapter(adapter);
            
            parent.FindViewById<Button>(Resource.Id.sendAllBtn).SetOnClickListener(this);

            return parent;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume, not just on creation, refreshes the list after returning
            // from another screen.
            LoadDocuments();
        }

        private void ItemClicked(Document document)
        {
            Intent intent = new Intent();
            intent.SetClass(Activity, typeof(DocumentActivity));
            // The opened screen gets the document's id, input type and receive-PO flag, with
            // LocalOnly set to true and the document number as its title.
            intent.PutExtra("DocumentId", document.Id);
            intent.PutExtra("InputType", (int)document.InputType);
            intent.PutExtra("IsReceivePO", document.IsReceivePO);
            intent.PutExtra("LocalOnly", true);
            intent.PutExtra("Caption", document.DocumentNumber);
            StartActivity(intent);
        }

        /// <summary>
        /// This is async void, so callers cannot await it. closeIfEmpty is passed as true only
        /// after the send-all prompt, so an empty list on a normal resume leaves the screen open.
        /// </summary>
        private async void LoadDocuments(bool closeIfEmpty = false)
        {
            documents = await documentModel.GetLocalDocuments();
            adapter.SetItems(documents);

            if (closeIfEmpty && documents.Count == 0)
            {
                Activity.Finish();
            }
        }

        public async void OnClick(View v)
        {
            switch (v.Id)
            {
                case Resource.Id.sendAllBtn:
                    InventoryDialog dialog = new InventoryDialog(Activity);
                    dialog.SetMessage(Resource.String.send_all)
                        .SetPositiveButton(Resource.String.confirmation_yes)
                        .SetNegativeButton(Resource.String.confirmation_no);

                    InventoryDialog.PosDialogResult action = await dialog.Show();

                    if (action == InventoryDialog.PosDialogResult.Positive && documents != null)
                    {
                        // Sends the list from the last load, if one has completed. Documents added
                        // since then are left out.
                        await documentModel.SendDocuments(documents);
                    }
                    // This runs whatever the prompt's answer, so even after No the screen closes
                    // if the reloaded list is empty.
                    LoadDocuments(closeIfEmpty: true);
                    break;
            }
        }
    }
}
