namespace MelriVik.Omni.Inventory.Core.Domain.Terminals
{
    /// <summary>
    /// Terminal settings held by the back office.
    /// </summary>
    public interface IPOSTerminalServerRepository
    {
        bool IsItemDistributionUsed(string terminalId);
    }
}
