/*
 * Loads terminal and store data for screens through a terminal service. GetTerminal combines a
 * terminal lookup with a store chosen from the full store list, and falls back to an
 * UnknownTerminal on any exception. StoresGetAll returns an empty list rather than null on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals;

namespace Presentation.Models
{
    public class TerminalModel : BaseModel
    {
        private TerminalService terminalService;

        public TerminalModel(Context context)
            : base(context)
        {
            terminalService = new TerminalService(new TerminalRepository());
        }

        public async System.Threading.Tasks.Task<Terminal> GetTerminal(string terminalId, string storeId)
        {
            Terminal terminal = null;

            try
            {
                terminal = await terminalService.TerminalGetByIdAsync(terminalId);
                var stores = await terminalService.StoreGetListAsync();
                // The store is picked from all stores by id; FirstOrDefault leaves Store null when
                // no store matches storeId.
                terminal.Store = stores.FirstOrDefault(x => x.Id == storeId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                // The placeholder is set after the handler runs, so callers receive an
                // UnknownTerminal with the requested id rather than null.
                terminal = new UnknownTerminal(terminalId);
            }

            return terminal;
        }

        public async System.Threading.Tasks.Task<List<Store>> StoresGetAll()
        {
            // Starts as an empty list, so a failed load yields no stores instead of null.
            List<Store> stores = new List<Store>();
            
            try
            {
                stores = await terminalService.StoreGetListAsync();
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return stores;
        }
    }
}
