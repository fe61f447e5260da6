namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// The staff id and password a staff member logs on with.
    /// </summary>
    public class LogonRequest
    {
        public string StaffId { get; set; }
        public string Password { get; set; }
    }
}
