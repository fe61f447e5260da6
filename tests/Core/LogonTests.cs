using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase;
using Xunit;

namespace Tests.Core
{
    public class LogonTests
    {
        [Theory]
        [InlineData("S1", "secret", true)]
        [InlineData("S1", "wrong", false)]
        [InlineData("S1", "", false)]
        [InlineData("S9", "secret", false)]
        public async Task Logon_needs_a_known_staff_id_and_its_password(string staffId, string password, bool expected)
        {
            var service = new TerminalService(new FakeTerminals());

            var response = await service.StaffLogOnAsync(new LogonRequest { StaffId = staffId, Password = password });

            Assert.Equal(expected, response.LogonResult);
            Assert.Equal(!expected, response.Staff is UnknownStaff);
            Assert.Equal(staffId, response.Staff.Id);
        }

        class FakeTerminals : ITerminalRepository
        {
            // Like the device repository, an unknown id gives an UnknownStaff.
            public Staff StaffGetById(string staffId)
            {
                return staffId == "S1" ? new Staff("S1") { Password = "secret", FirstName = "Ann" } : new UnknownStaff("Unknown");
            }
            public List<Staff> GetStaffNames() { return new List<Staff>(); }
            public Store StoreGetById(string storeId) { return new UnknownStore(storeId); }
            public Terminal TerminalGetById(string terminalId) { return new UnknownTerminal(terminalId); }
            public List<Store> StoresGetAll() { return new List<Store>(); }
        }
    }
}
