/*
 * Converts inventory masks and their journals between the LSOmni contract types and the domain
 * types, in both directions. A mask conversion pulls in its group, journal and quantity method
 * through the sibling overloads. The journal conversion converts each journal line, and
 * ItemFactory converts each line's item and unit of measure. Terminal and vendor go through their
 * own factories. The aliases ending in LC all name the same contract namespace, so the overload
 * chosen depends only on the static type of the argument. When a mask is converted for sending,
 * the caller supplies the transaction id.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MaskLC = LSOmni.Contracts.Data.Inventory;
using MaskDO = MelriVik.Omni.Inventory.Core.Domain.Masks.Mask;
using MaskLineLC = LSOmni.Contracts.Data.Inventory;
using JournalLC = LSOmni.Contracts.Data.Inventory;
using JournalDO = MelriVik.Omni.Inventory.Core.Domain.Masks.Journal;
using JournalLineLC = LSOmni.Contracts.Data.Inventory;
using JournalLineDO = MelriVik.Omni.Inventory.Core.Domain.Masks.JournalLine;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Vendor;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Item;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Inventory
{
    public class InventoryTransactionFactory
	{
		/// <summary>
		/// Group, Journal and QuantityMethod are dereferenced by the called overloads without null
		/// checks, so a contract mask must carry all three. Id is passed to the constructor and
		/// assigned again in the initializer with the same value.
		/// </summary>
		public MaskDO BuildEntity(MaskLC.Mask mask)
		{
			TerminalFactory terminalFactory = new TerminalFactory();
            VendorFactory vendorFactory = new VendorFactory();

		    MaskDO maskDO = new MaskDO(mask.Id)
		    {
				Description = mask.Description,
				EntryType = mask.EntryType,
				Group = BuildEntity(mask.Group),
		        Id = mask.Id,
                Journal = BuildEntity(mask.Journal),              
				ProductGroupFilter = mask.ProductGroupFilter,
                QuantityMethod = BuildEntity(mask.QuantityMethod),
                SearchForItemBy = mask.SearchForItemBy,
                Terminal = terminalFactory.BuildEntity(mask.Terminal),
				TransactionId = mask.TransactionId,
                Type = mask.Type,
                Unit = mask.Unit,
                UseArea = mask.UseArea,               
                Vendor = vendorFactory.BuildEntity(mask.Vendor)
		    };

            return maskDO;
		}

		public MaskGroup BuildEntity(MaskLC.MaskGroup maskGroup)
		{
			MaskGroup maskGroupDO = new MaskGroup(maskGroup.Id)
			{	
				Description = maskGroup.Id	
			};

			return maskGroupDO;
		}

        /// <summary>
        /// The domain QuantityMethod is built through its constructor from Method and QuickScanQty.
        /// The reverse overload reads it back from MaskQuantityMethod.
        /// </summary>
        public QuantityMethod BuildEntity(MaskLC.QuantityMethod quantityMethod)
        {
            QuantityMethod quantityMethoDO = new QuantityMethod(quantityMethod.Method, quantityMethod.QuickScanQty);

            return quantityMethoDO;
        }

		/// <summary>
		/// The journal id and type go to the constructor, then each contract line is converted and
		/// appended in order. JournalLines is enumerated without a null check, so the contract
		/// journal must carry a line collection.
		/// </summary>
		public JournalDO BuildEntity(JournalLC.Journal journal)
		{
			JournalDO journalDO = new JournalDO(journal.Id, journal.JournalType);       

			foreach (var journalLine in journal.JournalLines)
			{
				journalDO.JournalLines.Add(BuildEntity(journalLine));
			}           

			return journalDO;
		}

        /// <summary>
        /// Qty is copied unrounded when reading from the service. Rounding to three decimals
        /// happens only in the domain-to-contract line overload.
        /// </summary>
        public JournalLineDO BuildEntity(JournalLineLC.JournalLine journalLine)
        {
            ItemFactory itemFactory = new ItemFactory();

            JournalLineDO journalLineDO = new JournalLineDO(journalLine.Id)
            {
				AreaId = journalLine.AreaId,
                Item = itemFactory.BuildEntity(journalLine.Item),
                Qty = journalLine.Qty,
                UnitOfMeasure = itemFactory.BuildEntity(journalLine.UnitOfMeasure),
                Voided = journalLine.Voided                
            };

            return journalLineDO;
        }

        /// <summary>
        /// The transactionId argument replaces any TransactionId the domain mask holds, so each
        /// send carries the freshly generated id that the repository passes in. The same null
        /// requirements apply to Group, Journal and QuantityMethod as when reading.
        /// </summary>
        public MaskLC.Mask BuildEntity(MaskDO mask, string transactionId)
        {
            TerminalFactory terminalFactory = new TerminalFactory();
            VendorFactory vendorFactory = new VendorFactory();

            MaskLC.Mask maskLC = new MaskLC.Mask
            {
                Id = mask.Id,
                Description = mask.Description,
                EntryType = mask.EntryType,
                Group = BuildEntity(mask.Group),
                Journal = BuildEntity(mask.Journal),
                ProductGroupFilter = mask.ProductGroupFilter,
                QuantityMethod = BuildEntity(mask.QuantityMethod),
                SearchForItemBy = mask.SearchForItemBy,
                Terminal = terminalFactory.BuildEntity(mask.Terminal),
                TransactionId = transactionId,
                Type = mask.Type,
                Unit = mask.Unit,
                UseArea = mask.UseArea,
                Vendor = vendorFactory.BuildEntity(mask.Vendor)
            };

            return maskLC;
        }

        public MaskLC.MaskGroup BuildEntity(MaskGroup maskGroup)
        {
            MaskLC.MaskGroup maskGroupDO = new MaskLC.MaskGroup
            {
				Id = maskGroup.Id,
                Description = maskGroup.Id	
            };

            return maskGroupDO;
        }

        public MaskLC.QuantityMethod BuildEntity(QuantityMethod quantityMethod)
        {
            MaskLC.QuantityMethod quantityMethoDO = new MaskLC.QuantityMethod
            {
                Method = quantityMethod.MaskQuantityMethod,
                QuickScanQty = quantityMethod.QuickScanQty
            };

            return quantityMethoDO;
        }

        /// <summary>
        /// Id and type are set in the initializer, then every domain line is converted and appended
        /// in order. The domain journal must therefore have a non-null JournalLines.
        /// </summary>
        public JournalLC.Journal BuildEntity(JournalDO journal)
        {
            JournalLC.Journal journalLC = new JournalLC.Journal
            {
				Id = journal.Id,
                JournalType = journal.JournalType
            };

            foreach (var journalLine in journal.JournalLines)
            {
                journalLC.JournalLines.Add(BuildEntity(journalLine));
            }

            return journalLC;
        }

        /// <summary>
        /// Qty is rounded to three decimal places before sending, so 1.23449 becomes 1.234. Voided
        /// lines are still converted, with the flag carried over.
        /// </summary>
        public JournalLineLC.JournalLine BuildEntity(JournalLineDO journalLine)
        {
            ItemFactory itemFactory = new ItemFactory();

            JournalLineLC.JournalLine journalLineDO = new JournalLineLC.JournalLine
            {
				Id = journalLine.Id,
                AreaId = journalLine.AreaId,
                Item = itemFactory.BuildEntity(journalLine.Item),
                Qty = Math.Round(journalLine.Qty, 3),
                UnitOfMeasure = itemFactory.BuildEntity(journalLine.UnitOfMeasure),
                Voided = journalLine.Voided
            };

            return journalLineDO;
        }
    }
}
