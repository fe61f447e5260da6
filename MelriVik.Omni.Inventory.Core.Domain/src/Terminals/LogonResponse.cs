namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// Outcome of a logon. Staff is the member that logged on, or an UnknownStaff when the logon
    /// failed.
    /// </summary>
    public class LogonResponse
    {
        public bool LogonResult { get; set; }
        public Staff Staff { get; set; }
    }
}
