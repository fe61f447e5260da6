/*
 * Mask group entity whose Description starts as an empty string and is also the text ToString
 * returns.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;


namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public class MaskGroup : Entity
    {
        public string Description { get; set; }

        public MaskGroup(string id)
            :base(id)
        {
            Description = string.Empty;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
