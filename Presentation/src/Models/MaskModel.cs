/*
 * Wraps the mask service for worksheet screens: looking up masks, adding, editing, deleting and
 * clearing journal lines, and sending worksheets. Every change that succeeds sets
 * AppData.WorksheetNumberNeedsUpdate. UpdateWorksheetCount later recomputes AppData.WorksheetCount
 * and clears that flag. Failures are passed to HandleUIExceptionAsync and reported through null,
 * false or placeholder results. SendWorksheets sends a list one mask at a time by calling itself.
 * It removes each sent mask from the caller's list and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Items;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using MelriVik.Omni.Inventory.Core.Domain.Masks.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Transactions;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Inventory;
using Presentation.Dialogs;
using Presentation.Utils;

namespace Presentation.Models
{
    public class MaskModel : BaseModel
    {
        private MaskService maskService;

        public MaskModel(Context context)
            : base(context)
        {
            // One service over a mask repository and a journal line repository serves every
            // method; send operations get new transaction repositories per call instead.
            maskService = new MaskService(new MaskRepository(), new JournalLineRepository());
        }
        
        public async System.Threading.Tasks.Task<Mask> MaskGetById(string maskId)
        {
            // The UnknownMask fallback has an empty id; SendWorksheets relies on this type to
            // detect a mask that could not be loaded.
            Mask mask = new UnknownMask(string.Empty);

            try
            {
                mask = await maskService.MaskGetByIdAsync(maskId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return mask;
        }

        public async System.Threading.Tasks.Task<List<Mask>> GetMasks(string storeId, string maskGroupId, MaskType maskType)
        {
            List<Mask> masks = null;

            try
            {
                masks = await maskService.MaskGetListByStoreIdAsync(storeId, maskGroupId, maskType);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return masks;
        }

        public async System.Threading.Tasks.Task<List<Mask>> GetMasks()
        {
            List<Mask> masks = null;

            try
            {
                masks = await maskService.MaskGetListAsync();
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return masks;
        }

        public async System.Threading.Tasks.Task UpdateWorksheetCount()
        {
            try
            {
                var masks = await maskService.MaskGetListAsync();

                // Counts masks with at least one journal line, e.g. three masks holding 0, 2 and 5
                // lines give a count of 2.
                AppData.WorksheetCount = masks.Count(mask => mask.Journal.NumberOfJournalLines > 0);
                // The flag is cleared only after a successful recount; on an exception both values
                // keep their previous state, so a later call tries again.
                AppData.WorksheetNumberNeedsUpdate = false;
            }
            catch (Exception ex)
            {
                // Ignore the error and leave the count at the latest number.
            }
        }

        public async System.Threading.Tasks.Task AddItemToWorksheet(Mask mask, Item item, decimal qty, string areaId)
        {
            try
            {
                await maskService.WorkSheetAddItemAsync(mask, item, qty, areaId);
                // The flag is raised only after the service call completes, so a failed add leaves
                // the stored count untouched.
                AppData.WorksheetNumberNeedsUpdate = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
        }

        public async System.Threading.Tasks.Task EditItemInWorksheet(string maskId, JournalLine journalLine)
        {
            try
            {
                await maskService.WorksheetEditItemAsync(journalLine, maskId);
                AppData.WorksheetNumberNeedsUpdate = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
        }

        public async System.Threading.Tasks.Task<bool> DeleteItemInWorksheet(string maskId, JournalLine journalLine)
        {
            try
            {
                await maskService.WorksheetDeleteItemAsync(journalLine, maskId);
                AppData.WorksheetNumberNeedsUpdate = true;
                // True only when the delete completes; a handled exception falls through to return
                // false.
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return false;
        }
        
        public async System.Threading.Tasks.Task<bool> ClearWorksheet(Mask mask)
        {
            try
            {                
                await maskService.WorksheetDeleteAsync(mask);                
                AppData.WorksheetNumberNeedsUpdate = true;
                return true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                return false;
            }
        }

        public async System.Threading.Tasks.Task<bool> SendWorksheet(Mask mask, string storeId, string terminalId, string staffId)
        {
            // An empty worksheet is not sent: the user sees a message and the method returns false
            // before any progress dialog or service call.
            if (mask.Journal.NumberOfJournalLines == 0)
            {
                var dialogAlert = new InventoryDialog(Context);
                dialogAlert.SetMessage(Resource.String.msg_empty_worksheet);
                dialogAlert.SetPositiveButton(Resource.String.yes);
                await dialogAlert.Show();

                return false;
            }

            bool success = false;

            // This dialog stays open through the send and, on failure, through the exception
            // handler, and is dismissed on both paths before returning.
            var dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(Context.GetString(Resource.String.msg_priting));
            
            dialog.Show();

            try
            {
                await maskService.WorksheetSendAsync(
                    mask,
                    storeId,
                    terminalId,
                    staffId,
                    new TransactionRepository(),
                    new InventoryTransactionRepository());

                AppData.WorksheetNumberNeedsUpdate = true;
                success = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            dialog.Dismiss();
            return success;
        }

        /// <summary>
        /// currentMask is the 1-based position shown in the progress message and grows by one per
        /// recursive call, so a list of three masks shows 1, 2 and 3. The caller's list is
        /// consumed: each mask that is sent is removed. On failure the failing mask stays at index
        /// 0 and the rest stay in the list.
        /// </summary>
        public async System.Threading.Tasks.Task SendWorksheets(List<Mask> masks, string storeId, string terminalId, string staffId, int currentMask = 1)
        {
            if (masks.Count == 0)
            {
                return;
            }

            var dialog = new InventoryProgressDialog(Context);
            dialog.SetMessage(string.Format(Context.GetString(Resource.String.msg_printing_multiple), currentMask));

            dialog.Show();

            Mask mask = masks[0];
            // Masks whose journal lines are not loaded are reloaded by id; if that reload throws,
            // MaskGetById already handles the error and returns an UnknownMask.
            if (mask.Journal.JournalLines == null || mask.Journal.JournalLines.Count == 0)
            {
                mask = await MaskGetById(mask.Id);
            }

            // A mask that could not be loaded ends the whole batch, not just that entry, leaving
            // it and the later masks in the list.
            if (mask is UnknownMask)
            {
                dialog.Dismiss();
                return;
            }

            try
            {
                await maskService.WorksheetSendAsync(
                    mask,
                    storeId,
                    terminalId,
                    staffId,
                    new TransactionRepository(),
                    new InventoryTransactionRepository());

                AppData.WorksheetNumberNeedsUpdate = true;
                // Dismissing before the recursive call closes this step's dialog before the next
                // step opens its own.
                dialog.Dismiss();

                masks.RemoveAt(0);
                await SendWorksheets(masks, storeId, terminalId, staffId, currentMask + 1);
            }
            catch (Exception ex)
            {
                dialog.Dismiss();
                await HandleUIExceptionAsync(ex);
            }
        }
    }
}
