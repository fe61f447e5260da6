/*
 * Plain data holder with no behaviour: six settable properties tying an item id to a dimension,
 * code, value, integer ordering and framework code.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public class ExtendedVariant
    {
        public string ItemId { get; set; }
        public string Dimension { get; set; }
        public string Code { get; set; }
        public string Value { get; set; }
        public int LogicalOrder { get; set; }
        public string FrameworkCode { get; set; }
    }
}
