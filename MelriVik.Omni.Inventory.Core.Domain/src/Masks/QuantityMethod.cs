/*
 * Immutable pair of a quantity method and a quick-scan quantity, both set in the constructor and
 * exposed read-only.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public class QuantityMethod
    {
        private MaskQuantityMethod method;
        private decimal quickScanQty;

        public QuantityMethod(MaskQuantityMethod method, decimal quickScanQty)
        {
            this.method = method;
            this.quickScanQty = quickScanQty;
        }

        public decimal QuickScanQty { get { return quickScanQty; } }
        public MaskQuantityMethod MaskQuantityMethod { get { return method; } }
    }
}
