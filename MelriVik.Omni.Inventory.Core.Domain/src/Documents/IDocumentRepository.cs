/*
 * Declares local document storage: list saved documents, fetch, save or delete one by id, and
 * count them.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public interface IDocumentRepository
    {
        List<Document> SavedDocumentsGetAll();
        Document DocumentGetById(string documentId);
        void DocumentSave(Document document);
        void DocumentDelete(string docId);
        int DocumentGetNumberOf();
    }
}
