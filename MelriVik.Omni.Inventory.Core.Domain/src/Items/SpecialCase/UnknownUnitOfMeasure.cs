namespace MelriVik.Omni.Inventory.Core.Domain.Items.SpecialCase
{
    /// <summary>
    /// Special case for the UnitOfMeasure class where we have a unknown unit of measure
    /// </summary>
    public sealed class UnknownUnitOfMeasure : UnitOfMeasure
    {
        
        
        /// <summary>
        /// Uses an empty code and a zero quantity, so any multiplication by its Qty yields zero.
        /// </summary>
        public UnknownUnitOfMeasure()
            : base(string.Empty, decimal.Zero)
        {
        }
    }
}
