/*
 * Gives the screens one place to find, fetch, save, delete and send inventory documents. It works
 * against two stores: the back office, reached through the web-service repository, for searching
 * and fetching, and the SQLite repository for documents kept on the device. Each call goes through
 * a DocumentService, with the repository passed in. Most failures are handed to
 * HandleUIExceptionAsync, and the method then returns null, false or a placeholder instead of
 * throwing. Saving, deleting and sending set AppData.DocumentNumberNeedsUpdate;
 * UpdateDocumentCount clears it after refreshing AppData.DocumentCount.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Documents;
using Presentation.Dialogs;
using Presentation.Utils;

namespace Presentation.Models
{
    public class DocumentModel : BaseModel
    {
        /// <summary>
        /// The service gets the repository as an argument on every call here, so one instance
        /// serves both local and remote operations.
        /// </summary>
        DocumentService documentService;
        IDocumentRepository localDocumentRepository;
        IDocumentServerRepository remoteDocumentRepository;

        public DocumentModel(Context context) : base(context)
        {
            this.documentService = new DocumentService();
            // The on-device SQLite store, used for the saved list, saving, deleting, counting and
            // local reads.
            this.localDocumentRepository = new DocumentRepository();
            // The web-service repository is written with its full name because its class name
            // matches the SQLite DocumentRepository imported above.
            this.remoteDocumentRepository = new MelriVik.Omni.Inventory.Infrastructure.Data.WS.Documents.DocumentRepository();
        }

        public async Task<List<Document>> GetDocuments(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType,
            string locationNo, DocumentType documentType, DocumentInputType inputType, bool isReceivePO)
        {
            // This stays null if the service throws, so callers have to test for null, not only
            // for an empty list.
            List<Document> documents = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingDocument));
            progressDialog.Show();
            try
            {
                documents = await this.documentService.DocumentGetListAsync(this.remoteDocumentRepository, storeId, terminalId, valueType, value, processType, locationNo, documentType, inputType, isReceivePO);
            }
            catch (Exception x)
            {
                // The handler is awaited before Dismiss, so the progress dialog stays up until the
                // handler's task completes.
                await this.HandleUIExceptionAsync(x);
            }
            progressDialog.Dismiss();

            return documents;
        }

        public async Task<List<ActiveDocumentValue>> GetActiveDocuments(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType,
            string locationNo, DocumentType documentType)
        {
            List<ActiveDocumentValue> activeDocumentValues = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingDocument));
            progressDialog.Show();
            try
            {
                // The argument order differs from DocumentGetListAsync: store and terminal ids
                // come after the document type here.
                activeDocumentValues = await this.documentService.ActiveDocumentValuesGetListAsync(this.remoteDocumentRepository, valueType, value, processType, 
                    locationNo, documentType, storeId, terminalId);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            progressDialog.Dismiss();

            return activeDocumentValues;
        }

        public async Task<List<Document>> GetItemDocuments(string storeId, string terminalId, DocumentValueType valueType, string value, 
            DocumentProcessType processType, string locationNo, ItemDocument itemDocument, DocumentInputType inputType, bool isReceivePO)
        {
            List<Document> documents = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressRetrievingDocument));
            progressDialog.Show();
            try
            {
                // This is the same remote search as GetDocuments, but with an ItemDocument in
                // place of a DocumentType, and with store and terminal ids passed after it.
                documents = await this.documentService.ItemDocumentGetListAsync(this.remoteDocumentRepository, valueType, value, processType, locationNo, itemDocument, storeId, terminalId, inputType, isReceivePO);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            progressDialog.Dismiss();

            return documents;
        }

        public async Task<List<Document>> GetLocalDocuments()
        {
            List<Document> documents = null;
            try
            {
                // No progress dialog is shown because this reads only the local store.
                documents = await this.documentService.DocumentGetSavedListAsync(this.localDocumentRepository);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            return documents;
        }

        /// <summary>
        /// Always queries the back office with Undetermined input and isReceivePO false. The result
        /// is null on failure.
        /// </summary>
        public async Task<Document> DocumentSearch(string documentId, string terminalId)
        {
            Document document = null;
            try
            {
                document = await this.documentService.DocumentGetByRequestTypeAsync(this.remoteDocumentRepository, documentId, terminalId, DocumentInputType.Undetermined, false);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }

            return document;
        }

        public async Task<bool> SaveDocument(Document document)
        {
            try
            {
                await this.documentService.DocumentSaveAsync(this.localDocumentRepository, document);
                // This marks the cached document count as stale for UpdateDocumentCount. On
                // failure the flag is left alone and false is returned.
                AppData.DocumentNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            return false;
        }

        public async Task UpdateDocumentCount()
        {
            try
            {
                var numOfSavedDocuments = await this.documentService.DocumentGetNumberOfAsync(this.localDocumentRepository);
                AppData.DocumentCount = numOfSavedDocuments;
                // The flag is cleared only after a successful count. Exceptions are swallowed with
                // no message, which leaves the flag set so a later call can try again.
                AppData.DocumentNumberNeedsUpdate = false;
            }
            catch (Exception)
            {
            }
        }

        public async Task<Document> GetLocalDocument(string prCountingHeaderNumber)
        {
            // This starts as a placeholder that carries the id, so a failed local read returns an
            // UnknownDocument rather than null; SendDocuments checks for that type.
            Document document = new UnknownDocument(prCountingHeaderNumber);
            try
            {
                document = await this.documentService.DocumentGetAsync(this.localDocumentRepository, prCountingHeaderNumber);
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            return document;
        }

        public async Task<Document> GetDocument(string prCountingHeaderNumber, string terminalId, DocumentInputType inputType, bool isReceivePO, bool checkLocal = true)
        {
            Document document = null;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressGettingDocument));
            progressDialog.Show();
            try
            {
                // The local branch uses only the id. terminalId, inputType and isReceivePO matter
                // only for the remote fetch.
                if (checkLocal)
                {
                    document = await this.documentService.DocumentGetAsync(this.localDocumentRepository, prCountingHeaderNumber);
                }
                else
                {
                    document = await this.documentService.DocumentGetAsync(this.remoteDocumentRepository, prCountingHeaderNumber, terminalId, inputType, isReceivePO);

                }
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            progressDialog.Dismiss();

            return document;
        }

        public async Task<bool> DeleteDocument(Document document)
        {
            try
            {
                await this.documentService.DocumentDeleteAsync(this.localDocumentRepository, document);
                AppData.DocumentNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            return false;
        }

        public async Task<bool> SendDocument(Document document)
        {
            // This check runs outside the try. A document without changes gets a message and
            // false, and the server is never contacted.
            var hasChanges = document.HasChanges();
            if (!hasChanges)
            {
                var dialog = new InventoryDialog(Context);
                dialog.SetMessage(Resource.String.msgDocumentNeedsChanges).SetPositiveButton(Resource.String.Ok);
                await dialog.Show();
                return false;
            }


            bool success = false;
            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.ProgressSendingDocument));
            progressDialog.Show();
            try
            {
                // The service's result becomes the return value. Store, terminal and staff ids are
                // read from AppData.Terminal at call time.
                success = await this.documentService.DocumentSendAndRemoveLocallyAsync(this.localDocumentRepository, document, AppData.Terminal.Store.Id, AppData.Terminal.Id, 
                    AppData.Terminal.Staff.Id, this.remoteDocumentRepository);
                // This is set whenever the call returns, even when it reports false. It is skipped
                // only when the call throws.
                AppData.DocumentNumberNeedsUpdate = true;
            }
            catch (Exception x)
            {
                await this.HandleUIExceptionAsync(x);
            }
            progressDialog.Dismiss();

            return success;
        }

        /// <summary>
        /// Sends the list one document at a time by recursing on the remaining tail, and removes
        /// each entry from the caller's list as it goes. currentDocument is the 1-based position shown
        /// in the progress text: with three documents the messages read 1, 2 and 3.
        /// skippedDocuments carries forward whether any document failed validation.
        /// </summary>
        public async Task SendDocuments(List<Document> documents, int currentDocument = 1, bool skippedDocuments = false)
        {
            // This is the base case. With three documents where the second fails validation, the
            // first and third are sent, skippedDocuments becomes true, and msgDocumentsSent
            // appears here. If every document validates, no message is shown.
            if (documents.Count == 0)
            {
                if (skippedDocuments)
                {
                    await this.ShowDialogAsync(Resource.String.msgDocumentsSent);
                }
                return;
            }


            var dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(string.Format(Context.GetString(Resource.String.ProgressSendingDocuments), currentDocument));
            dialog.Show();

            var document = documents[0];
            
            // A document listed without lines is reloaded from local storage before it is
            // validated and sent.
            if (document.DocumentLines == null || document.DocumentLines.Count == 0)
            {
                document = await this.GetLocalDocument(document.Id);
            }

            // The local reload failed, so the whole run stops. This document and all later ones
            // stay in the list, and no summary message is shown.
            if (document is UnknownDocument)
            {
                dialog.Dismiss();
                return;
            }

            // A document that fails validation is not sent, but it is still removed from the list
            // below.
            if (document.ValidateDocumentLineEntries())
            {
                try
                {
                    await this.documentService.DocumentSendAndRemoveLocallyAsync(this.localDocumentRepository, document, AppData.Terminal.Store.Id, AppData.Terminal.Id, 
                        AppData.Terminal.Staff.Id, this.remoteDocumentRepository);
                    AppData.DocumentNumberNeedsUpdate = true;
                }
                catch (Exception x)
                {
                    // After a send error the run ends. The failed document stays at index 0 and
                    // the rest stay unsent in the list.
                    dialog.Dismiss();
                    await this.HandleUIExceptionAsync(x);
                    return;
                }

            }
            else
            {
                skippedDocuments = true;
            }
            dialog.Dismiss();

            // Removing the head before recursing is what moves the run forward; without it the
            // same document would be processed again.
            documents.RemoveAt(0);
            await this.SendDocuments(documents, currentDocument + 1, skippedDocuments);
        }
    }
}
