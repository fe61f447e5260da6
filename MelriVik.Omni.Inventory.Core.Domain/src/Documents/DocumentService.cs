/*
 * Wraps local and server document repositories in awaitable calls, and each public method pushes
 * its private synchronous counterpart onto the thread pool with Task.Run. The service holds no
 * state: each call receives the repository it should use, so one instance serves both local
 * storage (IDocumentRepository) and the server (IDocumentServerRepository). Server fetches stamp
 * the caller's input type and receive-PO flag onto every returned document, because the server
 * calls themselves take neither value. Sending with local removal chains a server send into a
 * local delete and ties the two repositories together in one operation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Has no fields, so every method's result depends only on its arguments and the repositories
    /// passed in.
    /// </summary>
    public class DocumentService
    {
        public DocumentService()
        {
        }

        private List<Document> DocumentGetSavedList(IDocumentRepository documentRepository)
        {
            return documentRepository.SavedDocumentsGetAll();
        }

        private Document DocumentGet(IDocumentRepository documentRepository, String documentId)
        {
            // A null or empty id returns an UnknownDocument with an empty id and skips the
            // repository entirely. Callers get a special-case object instead of a lookup with a
            // missing key.
            if (string.IsNullOrEmpty(documentId))
            {
                return new UnknownDocument(String.Empty);
            }

            return documentRepository.DocumentGetById(documentId);
        }

        private void DocumentSave(IDocumentRepository documentRepository, Document document)
        {
            documentRepository.DocumentSave(document);
        }

        private void DocumentDelete(IDocumentRepository documentRepository, Document document)
        {
            try
            {
                // Only the document's Id reaches the repository, so the document must be non-null,
                // but its other contents are never consulted.
                documentRepository.DocumentDelete(document.Id);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Send happens before the local delete. If sending throws, the local copy is kept. The
        /// local copy is deleted only when the server returns true, so a false response keeps it
        /// locally.
        /// </summary>
        private bool DocumentSendAndRemoveLocally(IDocumentRepository documentRepository, Document document, String storeId, String terminalId, String staffId, IDocumentServerRepository iDocumentRepositoryWs)
        {
            try
            {
                var response = iDocumentRepositoryWs.DocumentSend(document, storeId, terminalId, staffId);
                if (response)
                {
                    // If this local delete throws after a successful send, the exception
                    // propagates and the true response is never returned.
                    documentRepository.DocumentDelete(document.Id);
                }
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private int DocumentGetNumberOf(IDocumentRepository documentRepository)
        {
            return documentRepository.DocumentGetNumberOf();
        }

        private Document DocumentGet(IDocumentServerRepository documentRepository, String prCountingHeaderNo, String terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool  isReceivePO = false)
        {
            // The result is used at once, so a null document from the server throws
            // NullReferenceException on the next line.
            var document = documentRepository.DocumentGet(prCountingHeaderNo, terminalId);
            // These values overwrite whatever the server set. A call with no extra arguments
            // leaves InputType as Undetermined and IsReceivePO as false.
            document.InputType = inputType;
            document.IsReceivePO = isReceivePO;
            return document;
        }

        private Document DocumentGetByRequestType(IDocumentServerRepository documentRepository, String documentId, String terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            // Stamped the same way as DocumentGet, but the server resolves the id by request type.
            var document = documentRepository.DocumentGetByRequestType(documentId, terminalId);
            document.InputType = inputType;
            document.IsReceivePO = isReceivePO;
            return document;
        }

        private List<Document> DocumentGetList(IDocumentServerRepository documentRepository, String storeId, String terminalId, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, DocumentType documentType, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            var documents = documentRepository.DocumentGetList(storeId, terminalId, valueType, value, processType, locationNo, documentType);
            // Every document gets the same input type and receive-PO flag, and an empty list comes
            // back unchanged.
            foreach (var document in documents)
            {
                document.InputType = inputType;
                document.IsReceivePO = isReceivePO;
            }
            return documents;
        }

        private bool DocumentSend(IDocumentServerRepository documentRepository, Document document, string storeId, string terminalId, string staffId)
        {
            return documentRepository.DocumentSend(document, storeId, terminalId, staffId);
        }

        private List<ActiveDocumentValue> ActiveDocumentValuesGetList(IDocumentServerRepository documentRepository, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, DocumentType documentType, string storeId, string terminalId)
        {
            // Arguments pass straight through. This server call takes store and terminal last,
            // unlike DocumentGetList, so order matters when editing.
            return documentRepository.ActiveDocumentValuesGetList(valueType, value, processType, locationNo, documentType, storeId, terminalId);
        }

        private List<Document> ItemDocumentGetList(IDocumentServerRepository documentRepository, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, ItemDocument itemDocument, string storeId, string terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            // Filters by the given ItemDocument instead of a DocumentType, then stamps each result
            // just as DocumentGetList does.
            var documents = documentRepository.ItemDocumentGetList(valueType, value, processType, locationNo, itemDocument, storeId, terminalId);
            foreach (var document in documents)
            {
                document.InputType = inputType;
                document.IsReceivePO = isReceivePO;
            }
            return documents;
        }

        public async Task<List<Document>> DocumentGetSavedListAsync(IDocumentRepository documentRepository)
        {
            return await Task.Run(() => DocumentGetSavedList(documentRepository));
        }

        public async Task<Document> DocumentGetAsync(IDocumentRepository documentRepository, String documentId)
        {
            return await Task.Run(() => DocumentGet(documentRepository, documentId));
        }

        public async Task DocumentSaveAsync(IDocumentRepository documentRepository, Document document)
        {
            await Task.Run(() => DocumentSave(documentRepository, document));
        }

        /// <summary>
        /// The send and the delete run on one pool thread, and an exception from either is rethrown
        /// when the task is awaited.
        /// </summary>
        public async Task<bool> DocumentSendAndRemoveLocallyAsync(IDocumentRepository documentRepository, Document document, String storeId, String terminalId, String staffId, IDocumentServerRepository iDocumentRepositoryWs)
        {
            return await Task.Run(() => DocumentSendAndRemoveLocally(documentRepository, document, storeId, terminalId, staffId, iDocumentRepositoryWs));
        }

        public async Task<int> DocumentGetNumberOfAsync(IDocumentRepository documentRepository)
        {
            return await Task.Run(() => DocumentGetNumberOf(documentRepository));
        }

        /// <summary>
        /// Exceptions from the delete reach the caller only at await.
        /// </summary>
        public async Task DocumentDeleteAsync(IDocumentRepository documentRepository, Document document)
        {
            await Task.Run(() => DocumentDelete(documentRepository, document));
        }

        /// <summary>
        /// The overload is chosen by repository type. An IDocumentServerRepository fetches by
        /// counting-header number and stamps flags, while an IDocumentRepository reads local
        /// storage by document id.
        /// </summary>
        public async Task<Document> DocumentGetAsync(IDocumentServerRepository documentRepository, String prCountingHeaderNo, String terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            return await Task.Run(() => DocumentGet(documentRepository, prCountingHeaderNo, terminalId, inputType, isReceivePO));
        }

        public async Task<Document> DocumentGetByRequestTypeAsync(IDocumentServerRepository documentRepository, String documentId, String terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            return await Task.Run(() => DocumentGetByRequestType(documentRepository, documentId, terminalId, inputType, isReceivePO));
        }

        public async Task<List<Document>> DocumentGetListAsync(IDocumentServerRepository documentRepository, string storeId, string terminalId, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, DocumentType documentType, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            return await Task.Run(() => DocumentGetList(documentRepository, storeId, terminalId, valueType, value, processType, locationNo, documentType, inputType, isReceivePO));
        }

        /// <summary>
        /// Returns the server's bool, so callers can see a refused send as well as exceptions.
        /// </summary>
        public async Task<bool> DocumentSendAsync(IDocumentServerRepository documentRepository, Document document, string storeId, string terminalId, string staffId)
        {
            // Unlike DocumentSendAndRemoveLocallyAsync, this leaves any local copy untouched
            // whatever the response.
            return await Task.Run(() => DocumentSend(documentRepository, document, storeId, terminalId, staffId));
        }

        public async Task<List<ActiveDocumentValue>> ActiveDocumentValuesGetListAsync(IDocumentServerRepository documentRepository, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, DocumentType documentType, string storeId, string terminalId)
        {
            return await Task.Run(() => ActiveDocumentValuesGetList(documentRepository, valueType, value, processType, locationNo, documentType, storeId, terminalId));
        }

        public async Task<List<Document>> ItemDocumentGetListAsync(IDocumentServerRepository documentRepository, DocumentValueType valueType, String value, DocumentProcessType processType, String locationNo, ItemDocument itemDocument, string storeId, string terminalId, DocumentInputType inputType = DocumentInputType.Undetermined, bool isReceivePO = false)
        {
            return await Task.Run(() => ItemDocumentGetList(documentRepository, valueType, value, processType, locationNo, itemDocument, storeId, terminalId, inputType, isReceivePO));
        }
    }
}
