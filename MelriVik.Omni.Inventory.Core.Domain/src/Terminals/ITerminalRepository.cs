/*
 * Declares lookups of staff, stores and terminals by id, plus lists of all stores and staff names.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    public interface ITerminalRepository
    {
        Staff StaffGetById(string staffId);
        List<Staff> GetStaffNames();
        Store StoreGetById(string storeId);
        Terminal TerminalGetById(string terminalId);
        List<Store> StoresGetAll();
    }
}
