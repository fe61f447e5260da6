/*
 * Declares server-side document calls scoped to a store and terminal: fetch one document, list
 * documents, active values or item documents by filters, and send a document with a staff id.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public interface IDocumentServerRepository
    {
        Document DocumentGet(string prCountingHeaderNo, string terminalId);
        Document DocumentGetByRequestType(string documentId, string terminalId);
        List<Document> DocumentGetList(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType);
        bool DocumentSend(Document document, string storeId, string terminalId, string staffId);
        /// <summary>
        /// Unlike DocumentGetList, this and ItemDocumentGetList take storeId and terminalId last,
        /// so positional arguments must follow this order.
        /// </summary>
        List<ActiveDocumentValue> ActiveDocumentValuesGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string storeId, string terminalId);
        List<Document> ItemDocumentGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, ItemDocument itemDocument, string storeId, string terminalId);
    }
}
