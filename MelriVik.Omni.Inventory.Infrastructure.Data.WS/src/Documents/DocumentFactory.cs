/*
 * Converts inventory documents between the LSOmni contract types and the domain types in both
 * directions. Data read from the web service becomes domain objects, and domain objects can be
 * turned back into contract objects. Each document conversion copies the header fields and then
 * converts every line through the matching private line overload. That line overload converts its
 * item, unit of measure and vendor through their factories, and its location through the shared
 * location overload. Every method is named BuildEntity, so the direction is picked by the
 * compile-time type of the argument. No state is kept between calls, and helper factories are
 * created inside each method.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using DocumentLC = LSOmni.Contracts.Data.Inventory.Document;
using DocumentDO = MelriVik.Omni.Inventory.Core.Domain.Documents.Document;
using DocumentLineLC = LSOmni.Contracts.Data.Inventory.DocumentLine;
using DocumentLineDO = MelriVik.Omni.Inventory.Core.Domain.Documents.DocumentLine;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Vendor;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Item;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Documents
{
	/// <summary>
	/// Internal, so only code in this assembly converts documents through it.
	/// </summary>
	internal class DocumentFactory
	{
		/// <summary>
		/// Header fields are copied one-for-one. The location goes through the private overload
		/// below, which yields null for a missing location, and the terminal is converted by
		/// TerminalFactory.
		/// </summary>
		public DocumentDO BuildEntity(DocumentLC document)
		{
			TerminalFactory terminalFactory = new TerminalFactory();
            

			DocumentDO documentDO = new DocumentDO(document.Id)
			{
				BlindRecountCounter = document.BlindRecountCounter,
				BlindTotalNumberOfRecounts = document.BlindTotalNumberOfRecounts,                     
				DocumentMember = document.DocumentMember,
				DocumentMemberName = document.DocumentMemberName,
				DocumentNumber = document.DocumentNumber,
				DocumentType = document.DocumentType,
				ExpectedDate = document.ExpectedDate,
				InputType = document.InputType,
				InventoryLocation = BuildEntity(document.InventoryLocation),
				NumberOfLines = document.NumberOfLines,
				ProcessType = document.ProcessType,
				QtyLeft = document.QtyLeft,
				QuantityMethod = document.QuantityMethod,
				QuickScanQty = document.QuickScanQty,				
				Terminal = terminalFactory.BuildEntity(document.Terminal),
                TotalQty = document.TotalQty,
                TransactionId = document.TransactionId,
                TransactionType = document.TransactionType
			};            

            // The service may send no line collection. A null DocumentLines leaves the new
            // document's lines untouched instead of throwing; otherwise lines are appended in the
            // order received.
            if (document.DocumentLines != null)
			{
				foreach (var documentLine in document.DocumentLines)
				{
					documentDO.DocumentLines.Add(BuildEntity(documentLine));
				}
			}

			return documentDO;
		}

		/// <summary>
		/// Returns null for a null location, so documents and lines without a location convert
		/// without error. Otherwise TerminalFactory converts the store and the location, and both
		/// are passed with the location type to the InventoryLocation constructor.
		/// </summary>
		private InventoryLocation BuildEntity(LSOmni.Contracts.Data.Inventory.InventoryLocation inventoryLocation)
		{
			if (inventoryLocation == null)
				return null;

			TerminalFactory terminalFactory = new TerminalFactory();

			InventoryLocation inventoryLocationDO = new InventoryLocation(terminalFactory.BuildEntity(inventoryLocation.Store), terminalFactory.BuildEntity(inventoryLocation.Location), inventoryLocation.InventorylocationType);

			return inventoryLocationDO;
		}

		private DocumentLineDO BuildEntity(DocumentLineLC documentLine)
		{
            VendorFactory vendorFactory = new VendorFactory();
            ItemFactory itemFactory = new ItemFactory();

			// Qty is rounded to three decimal places on the way in, so 2.34567 becomes 2.346.
			// EnteredQty, OutstandingQty and QuantityBase are copied exactly as received.
			// ItemFactory converts both the item and its unit of measure.
			DocumentLineDO documentLineDO = new DocumentLineDO(documentLine.Id)
			{
				DisplayOrder = documentLine.DisplayOrder,
				EnteredQty = documentLine.EnteredQty,
				InputMethod = documentLine.InputMethod,
				InventoryLocation = BuildEntity(documentLine.InventoryLocation),
				Item = itemFactory.BuildEntity(documentLine.Item),
				OutstandingQty = documentLine.OutstandingQty,
                OutstandingQtyBase = documentLine.OutstandingQtyBase,
				Qty = Math.Round(documentLine.Qty, 3),
                QuantityBase = documentLine.QuantityBase,
				ScanItemOnRecount = documentLine.ScanItemOnRecount,
				TransactionId = documentLine.TransactionId,
				UnitOfMeasure = itemFactory.BuildEntity(documentLine.UnitOfMeasure),
				Vendor = vendorFactory.BuildEntity(documentLine.Vendor),
				Voided = documentLine.Voided
			};

			return documentLineDO;
		}

		/// <summary>
		/// Id is passed to the constructor, and ExpectedDate and Name are set in the initializer.
		/// The argument is dereferenced directly, so it must not be null.
		/// </summary>
		public ActiveDocumentValue BuildEntity(LSOmni.Contracts.Data.Inventory.ActiveDocumentValue activeDocumentValue)
		{
			ActiveDocumentValue activeDocumentValueDO = new ActiveDocumentValue(activeDocumentValue.Id)
			{
				ExpectedDate = activeDocumentValue.ExpectedDate,
				Name = activeDocumentValue.Name
			};

			return activeDocumentValueDO;
		}

        /// <summary>
        /// Maps the same header fields back to the contract document. DocumentLines is enumerated
        /// without a null check, so the domain document must carry a line collection, even an empty
        /// one.
        /// </summary>
        public DocumentLC BuildEntity(DocumentDO document)
        {
			TerminalFactory terminalFactory = new TerminalFactory();

			DocumentLC documentLC = new DocumentLC(document.Id)
			{
                 BlindRecountCounter = document.BlindRecountCounter,
                 BlindTotalNumberOfRecounts = document.BlindTotalNumberOfRecounts,                      
                 DocumentMember = document.DocumentMember,
                 DocumentMemberName = document.DocumentMemberName,
                 DocumentNumber = document.DocumentNumber,
                 DocumentType = document.DocumentType,
                 ExpectedDate = document.ExpectedDate,
                 InputType = document.InputType,
                 InventoryLocation = BuildEntity(document.InventoryLocation),
                 NumberOfLines = document.NumberOfLines,
                 ProcessType = document.ProcessType,
                 QtyLeft = document.QtyLeft,
                 QuantityMethod = document.QuantityMethod,
                 QuickScanQty = document.QuickScanQty, 
                 Terminal = terminalFactory.BuildEntity(document.Terminal),
                 TotalQty = document.TotalQty,
                 TransactionId = document.TransactionId,
                 TransactionType = document.TransactionType
			};

            foreach (var documentLine in document.DocumentLines)
			{
				documentLC.DocumentLines.Add(BuildEntity(documentLine));
			}

			return documentLC;
        }

        /// <summary>
        /// Passes a null location through as null, like the reverse overload. Here the type is read
        /// from the domain property InventoryLocationType.
        /// </summary>
        private LSOmni.Contracts.Data.Inventory.InventoryLocation BuildEntity(InventoryLocation inventoryLocation)
        {
			if (inventoryLocation == null)
				return null;

			TerminalFactory terminalFactory = new TerminalFactory();

			LSOmni.Contracts.Data.Inventory.InventoryLocation inventoryLocationDO = new LSOmni.Contracts.Data.Inventory.InventoryLocation(terminalFactory.BuildEntity(inventoryLocation.Store), terminalFactory.BuildEntity(inventoryLocation.Location), inventoryLocation.InventoryLocationType);

			return inventoryLocationDO;
        }

        private DocumentLineLC BuildEntity(DocumentLineDO documentLine)
        {
			VendorFactory vendorFactory = new VendorFactory();
			ItemFactory itemFactory = new ItemFactory();

			// Qty is copied unrounded in this direction, so 2.34567 reaches the contract
			// unchanged. Rounding to three decimals happens only when reading from the service.
			DocumentLineLC documentLineDO = new DocumentLineLC(documentLine.Id)
			{
				DisplayOrder = documentLine.DisplayOrder,
				EnteredQty = documentLine.EnteredQty,
				InputMethod = documentLine.InputMethod,
				InventoryLocation = BuildEntity(documentLine.InventoryLocation),
				Item = itemFactory.BuildEntity(documentLine.Item),
				OutstandingQty = documentLine.OutstandingQty,
				OutstandingQtyBase = documentLine.OutstandingQtyBase,
				Qty = documentLine.Qty,
				QuantityBase = documentLine.QuantityBase,
				ScanItemOnRecount = documentLine.ScanItemOnRecount,
				TransactionId = documentLine.TransactionId,
				UnitOfMeasure = itemFactory.BuildEntity(documentLine.UnitOfMeasure),
				Vendor = vendorFactory.BuildEntity(documentLine.Vendor),
				Voided = documentLine.Voided
			};

			return documentLineDO;
        }

        /// <summary>
        /// The contract type is built with an object initializer rather than an Id constructor, so
        /// Id is assigned as a property together with ExpectedDate and Name.
        /// </summary>
        public LSOmni.Contracts.Data.Inventory.ActiveDocumentValue BuildEntity(ActiveDocumentValue activeDocumentValue)
        {
            LSOmni.Contracts.Data.Inventory.ActiveDocumentValue activeDocumentValueDO = new LSOmni.Contracts.Data.Inventory.ActiveDocumentValue
			{
				Id = activeDocumentValue.Id,
                ExpectedDate = activeDocumentValue.ExpectedDate,
                Name = activeDocumentValue.Name
			};

			return activeDocumentValueDO;
        }
	}
}
