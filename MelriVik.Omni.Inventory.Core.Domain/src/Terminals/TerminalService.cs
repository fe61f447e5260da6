using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;

namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// Terminal, store and staff logon operations over the terminal repository. Each synchronous
    /// private method runs on a pool thread through its public Async twin.
    /// </summary>
    public class TerminalService
    {
        private ITerminalRepository repository;

        public TerminalService(ITerminalRepository repository)
        {
            this.repository = repository;
        }

        private Terminal TerminalGetById(string terminalId)
        {
            return repository.TerminalGetById(terminalId);
        }

        private List<Store> StoreGetList()
        {
            return repository.StoresGetAll();
        }

        /// <summary>
        /// The staff id must name a known staff member whose password equals the one given. Any
        /// other request fails with an UnknownStaff carrying the requested id, so a failed logon
        /// never hands out the stored record.
        /// </summary>
        private LogonResponse StaffLogOn(LogonRequest request)
        {
            var staff = string.IsNullOrEmpty(request.StaffId) ? null : repository.StaffGetById(request.StaffId);

            if (staff == null || staff is UnknownStaff || (staff.Password ?? string.Empty) != (request.Password ?? string.Empty))
            {
                return new LogonResponse { LogonResult = false, Staff = new UnknownStaff(request.StaffId) };
            }

            return new LogonResponse { LogonResult = true, Staff = staff };
        }

        public async Task<Terminal> TerminalGetByIdAsync(string terminalId)
        {
            return await Task.Run(() => TerminalGetById(terminalId));
        }

        public async Task<List<Store>> StoreGetListAsync()
        {
            return await Task.Run(() => StoreGetList());
        }

        public async Task<LogonResponse> StaffLogOnAsync(LogonRequest request)
        {
            return await Task.Run(() => StaffLogOn(request));
        }
    }
}
