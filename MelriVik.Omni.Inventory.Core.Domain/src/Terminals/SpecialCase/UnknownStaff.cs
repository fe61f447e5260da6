namespace MelriVik.Omni.Inventory.Core.Domain.Terminals.SpecialCase
{
    /// <summary>
    /// Special case for the Staff class where the staff is unknown
    /// </summary>
    public sealed class UnknownStaff : Staff
    {
        /// <summary>
        /// Stands in for a staff that could not be found, keeping the given id.
        /// </summary>
        public UnknownStaff(string staffId)
            : base(staffId)
        {

        }
    }
}
