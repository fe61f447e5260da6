/*
 * Pairs a unit code with a quantity; both are fixed by the constructor and exposed read-only.
 * UnknownUnitOfMeasure passes an empty code and zero.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    /// <summary>
    /// A UoM
    /// </summary>
    public class UnitOfMeasure
    {
        private string code;
        private decimal qty;

        public UnitOfMeasure(string code, decimal qty)
        {
            this.code = code;
            this.qty = qty;
        }

        public string Code
        {
            get { return code; }
        }

        public decimal Qty
        {
            get { return qty; }
        }
    }
}
