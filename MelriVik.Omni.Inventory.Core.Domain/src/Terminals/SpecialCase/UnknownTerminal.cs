namespace MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase
{
    /// <summary>
    /// Special case for the Terminal class where the terminal is unknown
    /// </summary>
    public sealed class UnknownTerminal : Terminal
    {
        /// <summary>
        /// Stands in for a terminal that could not be found, keeping the given id.
        /// </summary>
        public UnknownTerminal(string terminalId)
            : base(terminalId)
        {

        }
    }
}
