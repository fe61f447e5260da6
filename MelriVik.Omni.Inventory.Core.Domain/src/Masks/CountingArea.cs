/*
 * Entity holding one counting area's mask id, area name, counter, item count and quantity, all
 * kept as strings.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;


namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public class CountingArea : Entity
    {
        private string maskId;
        private string areaName;
        private string countedBy;
        private string itemCount;
        private string itemQty;

        /// <summary>
        /// Every field starts as an empty string, never null, and the properties below store
        /// whatever is assigned without parsing or checks.
        /// </summary>
        public CountingArea(string areaId)
            :base(areaId)
        {
            maskId = string.Empty;
            areaName = string.Empty;
            countedBy = string.Empty;
            itemCount = string.Empty;
            itemQty = string.Empty;
        }

        public string MaskId{ get {return maskId;} set{maskId =value;} }
        public string AreaName { get { return areaName; } set { areaName = value; } }
        public string CountedBy { get { return countedBy; } set { countedBy = value; } }
        public string ItemCount { get { return itemCount; } set { itemCount = value; } }
        public string ItemQty { get { return itemQty; } set { itemQty = value; } }
    }
}
