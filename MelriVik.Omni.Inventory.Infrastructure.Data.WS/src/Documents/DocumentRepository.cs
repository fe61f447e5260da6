/*
 * Fetches counting documents, active document values and item-filtered document lists from the
 * inventory web service, and sends finished documents back to it. DocumentFactory converts in both
 * directions: contract objects become domain objects on the way in, and a domain document becomes
 * a contract on the way out. Each method copies its arguments into one request object, calls the
 * matching Inventory operation and maps the response in order. Errors from the call and from the
 * mapping both go to the inherited HandleException first. The code the resulting
 * InventoryException carries then decides what the caller sees. The repository keeps no state
 * between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using LSOmni.Contracts.Data.Inventory.Requests;
using LSOmni.Contracts.Data.Inventory.Response;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using GarriZo;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Documents
{    
    using Inventory = GarriZo.Inventory;

    /// <summary>
    /// Fetches and submits counting documents. Each call uses a new service proxy and maps generic
    /// communication failures to an operation-specific error code.
    /// </summary>
    public class DocumentRepository : BaseWSRepository, IDocumentServerRepository
    {
		/// <summary>
		/// Sends the seven filter arguments in one DocumentGetListRequest and returns one domain
		/// Document per contract document, in response order. An empty Documents list gives an
		/// empty list, not null.
		/// </summary>
		public List<Core.Domain.Documents.Document> DocumentGetList(string storeId, string terminalId, DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType)
		{
            DocumentFactory factory = new DocumentFactory();

			try
			{
				DocumentGetListRequest request = new DocumentGetListRequest
				{
					DocumentType = documentType,
					LocationNo = locationNo,
					ProcessType = processType,
					StoreId = storeId,
					TerminalId = terminalId,
					Value = value,
					ValueType = valueType
				};

				Inventory service = new Inventory();
				DocumentGetListResponse response = service.DocumentGetList(request);
                List<Core.Domain.Documents.Document> documentFactories = new List<Core.Domain.Documents.Document>();
                // Documents from the response are iterated without a null check, so a null list
                // surfaces as an error routed through HandleException.
                foreach (LSOmni.Contracts.Data.Inventory.Document document in response.Documents)
                {
                    documentFactories.Add(factory.BuildEntity(document));     
                }

                return documentFactories;
			}
			catch (Exception exception)
			{
				// The nested try catches the InventoryException that HandleException raises, so
				// its code can be checked before it leaves the method. An exception of any other
				// type from HandleException is not caught here and reaches the caller unchanged.
				try
				{
					HandleException(exception);
				}
				catch (InventoryException dalException)
				{
					// For example, if HandleException raises WS_CommunicationFailure for a failed
					// call, the caller gets WS_DocumentRetrieveListError with the original
					// exception inside. Any other code reaches the caller as HandleException
					// produced it.
					if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
					{
						// The original exception is kept as the inner exception.
						throw new InventoryException(InventoryErrorCode.WS_DocumentRetrieveListError, exception);
					}

					throw dalException;
				}
			}

            // This line is reached only if HandleException returns without throwing. In that case
            // callers receive null rather than an empty list.
            return null;
		}

        /// <summary>
        /// Only the counting header number and the terminal id go into the request. Store and staff
        /// are not sent for this lookup.
        /// </summary>
        public Core.Domain.Documents.Document DocumentGet(string prCountingHeaderNo, string terminalId)
        {
            DocumentFactory factory = new DocumentFactory();

            try
            {
                DocumentGetRequest request = new DocumentGetRequest
                {
                    PrCountingHeaderNo = prCountingHeaderNo,
                    TerminalId = terminalId
                };

                Inventory service = new Inventory();
                DocumentGetResponse response = service.DocumentGet(request);

                // The null-line check in the factory applies, but a null Document throws during
                // conversion.
                return factory.BuildEntity(response.Document);
            }
            catch (Exception exception)
            {
                try
                {
                    HandleException(exception);
                }
                catch (InventoryException dalException)
                {
                    // A communication failure becomes WS_DocumentRetrieveError, wrapping the
                    // exception from the call.
                    if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                    {
                        throw new InventoryException(InventoryErrorCode.WS_DocumentRetrieveError, exception);
                    }

                    throw dalException;
                }
            }

            // Reached only when HandleException returns without throwing, and the caller then gets
            // null.
            return null;
        }

        /// <summary>
        /// Looks the document up first by the primary document number. If that fails for any
        /// reason, including a conversion error, it tries again once by the other number type.
        /// </summary>
        public Core.Domain.Documents.Document DocumentGetByRequestType(string documentId, string terminalId)
        {
            DocumentFactory factory = new DocumentFactory();

            try
            {
                // On the first attempt the service is asked to resolve documentId as a primary
                // document number.
                DocumentExtGetListRequest request = new DocumentExtGetListRequest
                {
                    DocumentId = documentId,
                    TerminalId = terminalId,
                    RequestType = "By PrimaryDocNo"
                };

                Inventory service = new Inventory();
                DocumentExtGetListResponse response = service.DocumentExtGetList(request);

                return factory.BuildEntity(response.Document);
            }
            catch (Exception exception)
            {
                // The fallback runs after any exception from the first attempt, not only after a
                // missing document. A communication failure therefore leads to a second service
                // call before any error is reported.
                try
                {
                    // The second attempt uses the same id and terminal, but the id is resolved as
                    // a PR document number through a new proxy.
                    DocumentExtGetListRequest request = new DocumentExtGetListRequest
                    {
                        DocumentId = documentId,
                        TerminalId = terminalId,
                        RequestType = "By PRDocNo"
                    };

                    Inventory service = new Inventory();
                    DocumentExtGetListResponse response = service.DocumentExtGetList(request);

                    return factory.BuildEntity(response.Document);
                }
                catch (Exception error)
                {
                    try
                    {
                        // The first exception decides the error code, but the code wraps the
                        // retry's exception as the inner exception.
                        HandleException(exception);
                    }
                    catch (InventoryException dalException)
                    {
                        if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                        {
                            // A communication failure here maps to
                            // WS_DocumentRetrieveByRequestTypeError, not WS_DocumentRetrieveError.
                            throw new InventoryException(InventoryErrorCode.WS_DocumentRetrieveByRequestTypeError, error);
                        }

                        // Any other code from the first failure is rethrown, and the retry's
                        // exception is dropped.
                        throw dalException;
                    }
                }
            }

            // Reached only if both attempts failed and HandleException then returned without
            // throwing.
            return null;
        }

        /// <summary>
        /// The domain document is converted to its contract inside the try. A failure during
        /// conversion therefore goes through the same error mapping as a failed service call.
        /// </summary>
        public bool DocumentSend(Core.Domain.Documents.Document document, string storeId, string terminalId, string staffId)
        {
            DocumentFactory factory = new DocumentFactory();

            try
            {
                DocumentSendRequest request = new DocumentSendRequest
                {
                    Document = factory.BuildEntity(document),
                    StoreId = storeId,
                    TerminalId = terminalId,
                    StaffId = staffId
                };

                Inventory service = new Inventory();
                DocumentSendResponse response = service.DocumentSend(request);
                
                // The server's Success flag is returned as it is, so a call that completes but is
                // rejected gives false without an exception.
                return response.Success;
            }
            catch(Exception exception)
            {
                try
                {
                    HandleException(exception);
                }
                catch (InventoryException dalException)
                {
                    if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                    {
                        // A communication failure becomes WS_DocumentSendError, wrapping the
                        // exception that was caught.
                        throw new InventoryException(InventoryErrorCode.WS_DocumentSendError, exception);
                    }

                    throw dalException;
                }
            }

            // False is also the result if HandleException does not throw.
            return false;
        }

        /// <summary>
        /// Takes the same filter values as DocumentGetList, in a different parameter order; store
        /// and terminal come last.
        /// </summary>
        public List<ActiveDocumentValue> ActiveDocumentValuesGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, DocumentType documentType, string storeId, string terminalId)
        {
            // Here the factory converts each contract ActiveDocumentValue into a domain one, and
            // the response order is kept.
            DocumentFactory factory = new DocumentFactory();

            try
            {
                ActiveDocumentValuesGetRequest request = new ActiveDocumentValuesGetRequest
                {
                    DocumentType = documentType,
                    LocationNo = locationNo,
                    ProcessType = processType,
                    StoreId = storeId,
                    TerminalId = terminalId,
                    Value = value,
                    ValueType = valueType
                };

                Inventory service = new Inventory();
                ActiveDocumentValuesGetListResponse response = service.ActiveDocumentValuesGetList(request);
                List<ActiveDocumentValue> activeDocumentValueFactories = new List<ActiveDocumentValue>();
                // ActiveDocumentValues is also iterated without a null check, so a null list is
                // handled as an error in the catch below.
                foreach (LSOmni.Contracts.Data.Inventory.ActiveDocumentValue activeDocumentValue in response.ActiveDocumentValues)
                {
                    activeDocumentValueFactories.Add(factory.BuildEntity(activeDocumentValue));             
                }

                return activeDocumentValueFactories;
            }
            catch (Exception exception)
            {
                try
                {
                    HandleException(exception);
                }
                catch (InventoryException dalException)
                {
                    if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                    {
                        // A communication failure maps to WS_ActiveDocumentRetrieveListError.
                        throw new InventoryException(InventoryErrorCode.WS_ActiveDocumentRetrieveListError, exception);
                    }

                    throw dalException;
                }
            }

            // Reached only when HandleException returns without throwing, giving null.
            return null;
        }

        /// <summary>
        /// itemDocument must not be null; its two item numbers and two variants are copied into the
        /// request as they are.
        /// </summary>
        public List<Core.Domain.Documents.Document> ItemDocumentGetList(DocumentValueType valueType, string value, DocumentProcessType processType, string locationNo, Core.Domain.Documents.ItemDocument itemDocument, string storeId, string terminalId)
        {
            DocumentFactory factory = new DocumentFactory();

            try
            {
                // Unlike DocumentGetList, no DocumentType is sent. The item numbers and variants
                // filter the list instead, and the value type goes in DocumentValueType. A null
                // itemDocument fails inside this try, so it also goes through HandleException.
                ItemDocumentGetListRequest request = new ItemDocumentGetListRequest
                {
                    LocationNo = locationNo,
                    ProcessType = processType,
                    StoreId = storeId,
                    TerminalId = terminalId,
                    Value = value,
                    DocumentValueType = valueType,
                    ItemNo1 = itemDocument.ItemNo1,
                    ItemNo2 = itemDocument.ItemNo2,
                    Variant1 = itemDocument.Variant1,
                    Variant2 = itemDocument.Variant2
                };

                Inventory service = new Inventory();
                ItemDocumentGetListResponse response = service.ItemDocumentGetList(request);
                List<Core.Domain.Documents.Document> documentFactories = new List<Core.Domain.Documents.Document>();
                // Each contract document is mapped as in DocumentGetList, and a null Documents
                // list is handled as an error in the same way.
                foreach (LSOmni.Contracts.Data.Inventory.Document document in response.Documents)
                {
                    documentFactories.Add(factory.BuildEntity(document));
                }

                return documentFactories;
            }
            catch (Exception exception)
            {
                try
                {
                    HandleException(exception);
                }
                catch (InventoryException dalException)
                {
                    if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                    {
                        // A communication failure maps to WS_ItemDocumentRetrieveListError,
                        // wrapping the caught exception.
                        throw new InventoryException(InventoryErrorCode.WS_ItemDocumentRetrieveListError, exception);
                    }

                    throw dalException;
                }
            }

            // Reached only when HandleException returns without throwing, giving null instead of
            // an empty list.
            return null;
        }
    }
}
