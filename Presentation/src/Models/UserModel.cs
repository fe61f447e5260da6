/*
 * Logs staff on through the terminal service and, on success, stores the returned staff on
 * AppData.Terminal. Rejected logons and thrown exceptions both go to HandleUIExceptionAsync and
 * make Login return false.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Terminals;

namespace Presentation.Models
{
    public class UserModel : BaseModel
    {
        private TerminalService terminalService;

        public UserModel(Context context)
            : base(context)
        {
            terminalService = new TerminalService(new TerminalRepository());
        }

        public async System.Threading.Tasks.Task<bool> Login(string username, string password)
        {
            bool success = false;

            try
            {
                var response = await terminalService.StaffLogOnAsync(new LogonRequest { StaffId = username, Password = password });

                // Three cases count as rejection: no response, a false LogonResult, or an
                // UnknownStaff placeholder. Each is reported as an InventoryException with
                // InvalidCredentials.
                if (response == null || response.LogonResult == false || response.Staff is UnknownStaff)
                {
                    await HandleUIExceptionAsync(new MelriVik.Omni.Inventory.Core.Domain.InventoryException(MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.InvalidCredentials, null));
                    return false;
                }

                // The current staff member is replaced only after a successful logon, so a failed
                // attempt leaves any previous staff in place.
                Presentation.Utils.AppData.Terminal.Staff = response.Staff;
                success = true;
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return success;
        }
    }
}
