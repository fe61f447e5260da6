/*
 * Exercises the document service against in-memory fakes of the local store and the server,
 * covering fetching by id, sending then removing, and fetching lists. The local fake counts
 * lookups and records deletions. The server fake can throw on send or refuse it. The tests assert
 * on what the fakes recorded to show which repository calls the service made and which it skipped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using MelriVik.Omni.Inventory.Core.Domain.Documents.SpecialCase;
using Xunit;

namespace Tests.Core
{
    public class DocumentServiceTests
    {
        [Fact]
        public async Task Blank_id_gives_the_unknown_document_without_a_lookup()
        {
            var local = new FakeLocal();

            // An empty id is expected to give UnknownDocument straight away, and the zero lookup
            // count shows the local repository was not asked.
            var document = await new DocumentService().DocumentGetAsync(local, "");

            Assert.IsType<UnknownDocument>(document);
            Assert.Equal(0, local.Lookups);
        }

        /// <summary>
        /// Each row reads as send throws, server accepts, document removed. Only an accepted send
        /// removes D1 locally. A refused send returns false and a failing send lets its exception
        /// through, and both leave D1 stored.
        /// </summary>
        [Theory]
        [InlineData(false, true, true)]
        [InlineData(false, false, false)]
        [InlineData(true, false, false)]
        public async Task Sent_document_is_removed_locally_and_a_refused_or_failed_send_keeps_it(bool sendFails, bool accepted, bool removed)
        {
            var local = new FakeLocal();
            var server = new FakeServer { Fails = sendFails, Accepts = accepted };
            // The task is created before the branch, so the same call is checked either for its
            // exception or for its boolean result.
            var send = new DocumentService().DocumentSendAndRemoveLocallyAsync(local, new Document("D1"), "S1", "T1", "ST1", server);

            if (sendFails)
                await Assert.ThrowsAsync<InvalidOperationException>(() => send);
            else
                Assert.Equal(accepted, await send);
            Assert.Equal(removed, local.Deleted.Contains("D1"));
        }

        [Fact]
        public async Task Server_documents_take_the_input_type_they_were_fetched_for()
        {
            // The server fake returns two documents whatever it is asked and never sets an input
            // type. Blind on every result must therefore be applied by the service from its own
            // argument, and each document is also expected to be flagged IsReceivePO for this
            // call.
            var documents = await new DocumentService().DocumentGetListAsync(new FakeServer(), "S1", "T1", DocumentValueType.Vendor, "", DocumentProcessType.Receive, "L1", DocumentType.Document, DocumentInputType.Blind, true);

            Assert.Equal(2, documents.Count);
            Assert.All(documents, d => Assert.Equal(DocumentInputType.Blind, d.InputType));
            Assert.All(documents, d => Assert.True(d.IsReceivePO));
        }

        /// <summary>
        /// DocumentGetById counts each call and returns a new document with the requested id.
        /// Deletions are recorded by id so tests can check what was removed.
        /// </summary>
        class FakeLocal : IDocumentRepository
        {
            public int Lookups;
            public List<string> Deleted = new List<string>();
            public List<Document> SavedDocumentsGetAll() { return new List<Document>(); }
            public Document DocumentGetById(string documentId) { Lookups++; return new Document(documentId); }
            public void DocumentSave(Document document) { }
            public void DocumentDelete(string docId) { Deleted.Add(docId); }
            public int DocumentGetNumberOf() { return 0; }
        }

        class FakeServer : IDocumentServerRepository
        {
            public bool Fails;
            /// <summary>
            /// Accepts starts as true, so tests that only fetch need not set it.
            /// </summary>
            public bool Accepts = true;
            public Document DocumentGet(string prCountingHeaderNo, string terminalId) { return new Document(prCountingHeaderNo); }
            public Document DocumentGetByRequestType(string documentId, string terminalId) { return new Document(documentId); }
            public List<Document> DocumentGetList(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType)
            {
                return new List<Document> { new Document("D1"), new Document("D2") };
            }
            public bool DocumentSend(Document document, string storeId, string terminalId, string staffId)
            {
                if (Fails) throw new InvalidOperationException("no connection");
                return Accepts;
            }
            public List<ActiveDocumentValue> ActiveDocumentValuesGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string storeId, string terminalId) { return new List<ActiveDocumentValue>(); }
            public List<Document> ItemDocumentGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, ItemDocument itemDocument, string storeId, string terminalId) { return new List<Document>(); }
        }
    }
}
