/*
 * Loads masks (worksheets) and records scanned quantities on their journals, keeping the stored
 * journal lines and the in-memory Journal in step. Queries go through IMaskRepository and line
 * changes through IJournalLineRepository. Each public async method runs the matching private
 * synchronous method on the thread pool with Task.Run. A scan either appends a numbered line or
 * updates a matching one, depending on the mask's EntryType. Sending passes the whole mask to the
 * server repository and then deletes its stored lines, while deleting a worksheet only clears the
 * stored lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;
using MelriVik.Omni.Inventory.Core.Domain.Masks.SpecialCase;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public class MaskService
    {
        private IMaskRepository maskRepository;
        private IJournalLineRepository journalLineRepository;

        public MaskService(IMaskRepository maskRepository, IJournalLineRepository journalLineRepository)
        {
            this.maskRepository = maskRepository;
            this.journalLineRepository = journalLineRepository;
        }

        #region Private Methods
        /// <summary>
        /// Filters with Like on StoreId and on Type, using the enum's integer value; GroupId is
        /// added only for a non-empty maskGroupId, so null or "" leaves the group unrestricted.
        /// </summary>
        private List<Mask> MaskGetListByStoreId(string storeId, string maskGroupId, MaskType maskType)
        {
            Query query = new Query();
            Criterion storeCriteria = new Criterion("StoreId", CriteriaOperator.Like, storeId);
            query.Criteria.Add(storeCriteria);
            Criterion typeCriteria = new Criterion("Type", CriteriaOperator.Like, (int)maskType);
            query.Criteria.Add(typeCriteria);

            if (!string.IsNullOrEmpty(maskGroupId))
            {
                Criterion maskCriteria = new Criterion("GroupId", CriteriaOperator.Like, maskGroupId);
                query.Criteria.Add(maskCriteria);
            }
            return maskRepository.MasksGetAll(query);
        }

        /// <summary>
        /// No criteria are added, so the result is whatever the repository returns for an empty
        /// query.
        /// </summary>
        private List<Mask> MaskGetList()
        {
            Query query = new Query();
            return maskRepository.MasksGetAll(query);
        }

        /// <summary>
        /// A null or empty id yields an UnknownMask with an empty id and skips the repository.
        /// </summary>
        private Mask MaskGetById(string maskId)
        {
            if (string.IsNullOrEmpty(maskId))
                return new UnknownMask(string.Empty);
            else
                return maskRepository.MaskGetById(maskId);
        }
        
        /// <summary>
        /// AddLine always appends a new line; any other entry type updates the first matching line
        /// and appends only when none matches. Returns the same mask instance it changed.
        /// </summary>
        private Mask WorkSheetAddItem(Mask mask, Item item, decimal qty, string areaId)
        {
            if (mask.EntryType == MaskEntryType.AddLine)
            {
                AddNewJournalLine(mask, item, qty, areaId);
            }
            else
            {
                JournalLine journalLine = null;
                // Match on area and item, then unit and variant; a line with null unit or variant
                // matches any scan of that item. The unit is the one a new line would get: the
                // scanned barcode's, else the worksheet's.
                string unitCode = !string.IsNullOrEmpty(item.Barcode?.UnitOfMeasureCode) ? item.Barcode.UnitOfMeasureCode : item.GetCurrentUom(mask).Code;
                journalLine = mask.Journal.JournalLines.FirstOrDefault(jl => jl.AreaId == areaId && jl.Item.Id == item.Id 
                    && (jl.UnitOfMeasure == null || jl.UnitOfMeasure.Code == unitCode)
                    && (jl.Item.Variant == null || jl.Item.Variant.Id == item.Variant.Id));

                if (journalLine == null)
                    AddNewJournalLine(mask, item, qty, areaId);
                else
                {
                    // Example: a matching line of 3 scanned with qty 2 becomes 5 under AddToQty
                    // and 2 under ChangeQty.
                    EditJournalLine(mask, journalLine, qty, areaId);
                }
            }
            return mask;
        }

        /// <summary>
        /// Persists the line only; mask.Journal is not touched, so the caller keeps its in-memory
        /// copy current.
        /// </summary>
        private void WorksheetEditItem(JournalLine journalLine, string maskId)
        {
            try
            {
                journalLineRepository.JournalLineUpdate(journalLine, maskId);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Removes the stored line only; the line stays in any in-memory journal list that holds
        /// it.
        /// </summary>
        private void WorksheetDeleteItem(JournalLine journalLine, string maskId)
        {
            try
            {
                journalLineRepository.JournalLineDelete(journalLine, maskId);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// The send runs before the delete, so a failed send leaves the stored lines in place.
        /// </summary>
        private void WorksheetSend(Mask mask, string storeId, string terminalId, 
                                   string staffId, ITransactionRepository iTransactionRepository, 
                                   IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs)
        {
            try
            {
                iInventoryTransactionRepositoryWs.TransactionSend(mask, storeId, terminalId, staffId);

                journalLineRepository.JournalLinesDeleteAll(mask.Id);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Clears the stored lines for mask.Id; mask.Journal.JournalLines keeps its entries.
        /// </summary>
        private void WorksheetDelete(Mask mask)
        {
            try
            {
                journalLineRepository.JournalLinesDeleteAll(mask.Id);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        #endregion
        
        #region Async Mask Calls
        /// <summary>
        /// Task.Run moves the blocking repository call off the caller's thread; repository
        /// exceptions rethrow at the await.
        /// </summary>
        public async Task<List<Mask>> MaskGetListByStoreIdAsync(string storeId, string maskGroupId, MaskType maskType)
        {
            return await Task.Run(() => MaskGetListByStoreId(storeId, maskGroupId, maskType));
        }

        public async Task<List<Mask>> MaskGetListAsync()
        {
            return await Task.Run(() => MaskGetList());
        }

        public async Task<Mask> MaskGetByIdAsync(string maskId)
        {
            return await Task.Run(() => MaskGetById(maskId));
        }
        #endregion

        #region Async WorkSheet Calls
        /// <summary>
        /// The mask and its journal list are changed on a pool thread, and the returned mask is
        /// that same instance.
        /// </summary>
        public async Task<Mask> WorkSheetAddItemAsync(Mask mask, Item item, decimal qty, string areaId)
        {
            return await Task.Run(() => WorkSheetAddItem(mask, item, qty, areaId));
        }

        public async Task WorksheetEditItemAsync(JournalLine journalLine, string maskId)
        {
           await Task.Run(() => WorksheetEditItem(journalLine, maskId));
        }

        public async Task WorksheetDeleteItemAsync(JournalLine journalLine, string maskId)
        {
            await Task.Run(() => WorksheetDeleteItem(journalLine, maskId));
        }

        public async Task WorksheetSendAsync(Mask mask, string storeId, string terminalId, string staffId, 
                                                ITransactionRepository iTransactionRepository, 
                                                IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs)
        {
            await Task.Run(() => WorksheetSend(mask, storeId, terminalId, staffId, iTransactionRepository, iInventoryTransactionRepositoryWs));
        }

        public async Task WorksheetDeleteAsync(Mask mask)
        {
            await Task.Run(() => WorksheetDelete(mask));
        }
        #endregion

        #region Private Utilities
        /// <summary>
        /// Returns the highest line id parsed as an integer plus one, as a string: no lines gives
        /// "1", and ids 1, 4, 2 give "5". Gaps are not reused, and an id that is not an integer
        /// makes Convert.ToInt32 throw.
        /// </summary>
        private string GetNextLineNumber(Mask mask)
        {
            int result = 0;

            foreach (JournalLine line in mask.Journal.JournalLines)
            {
                if (Convert.ToInt32(line.Id) > result)
                    result = Convert.ToInt32(line.Id);
            }
            result++;
            return result.ToString();
        }      

        /// <summary>
        /// Builds a line with the next number, picks its unit, saves it, and only then adds it to
        /// mask.Journal.
        /// </summary>
        private void AddNewJournalLine(Mask mask, Item item, decimal qty, string areaId)
        {
            JournalLine journalLine = new JournalLine(GetNextLineNumber(mask));            
            journalLine.Item = item;
            journalLine.Qty = qty;
            journalLine.AreaId = areaId;

            // Decide which UOM to use            
            UnitOfMeasure uom = new UnknownUnitOfMeasure();

            // A unit on the scanned barcode overrides the worksheet's unit setting; its quantity
            // comes from the item's unit of that code, or the base unit's when the item has none.
            if (item.Barcode != null && item.Barcode.UnitOfMeasureCode != null && !string.IsNullOrEmpty(item.Barcode.UnitOfMeasureCode))
            {
                var barcodeUom = item.ItemUOMs?.FirstOrDefault(u => u.Code == item.Barcode.UnitOfMeasureCode);
                uom = new UnitOfMeasure(item.Barcode.UnitOfMeasureCode, barcodeUom != null ? barcodeUom.Qty : item.BaseUOM.Qty);
            }
            else if (mask.Unit == MaskUnit.BaseUnit)
                uom = new UnitOfMeasure(item.BaseUOM.Code, item.BaseUOM.Qty);
            else if (mask.Unit == MaskUnit.PurchaseUnit)
                uom = new UnitOfMeasure(item.PurchaseUOM.Code, item.PurchaseUOM.Qty);
            else if (mask.Unit == MaskUnit.SalesUnit)
                uom = new UnitOfMeasure(item.SalesUOM.Code, item.SalesUOM.Qty);
            
            // Without a barcode unit and with a mask.Unit outside the three cases, the line keeps
            // the UnknownUnitOfMeasure.
            journalLine.UnitOfMeasure = uom;

            try
            {
                // Saving precedes Add, so the in-memory journal gains only lines that were stored;
                // a failure surfaces as InventoryException with code SqLite_JournalLineSave
                // wrapping the cause.
                journalLineRepository.JournalLineSave(journalLine, mask.Id.ToString());                
                mask.Journal.JournalLines.Add(journalLine);
            }
            catch (Exception exp)
            {
                mask.Journal.JournalLines.Remove(journalLine);
                throw new InventoryException(InventoryErrorCode.SqLite_JournalLineSave, exp);
            }
        }

        /// <summary>
        /// Entry types other than AddToQty and ChangeQty leave Qty as it was but still write the
        /// line.
        /// </summary>
        private void EditJournalLine(Mask mask, JournalLine journalLine, decimal qty, string areaId)
        {
            decimal oldQty = journalLine.Qty;

            if (mask.EntryType == MaskEntryType.AddToQty)
                journalLine.Qty += qty;
            else if (mask.EntryType == MaskEntryType.ChangeQty)
                journalLine.Qty = qty;

            try
            {
                journalLineRepository.JournalLineUpdate(journalLine, mask.Id.ToString());
            }
            catch (Exception exp)
            {
                // Restores the previous quantity so the in-memory line matches the stored one
                // after a failed update.
                journalLine.Qty = oldQty;
                throw exp;
            }
        }
        #endregion
    }
}
