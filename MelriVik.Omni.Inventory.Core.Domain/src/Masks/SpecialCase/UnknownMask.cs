/*
 * Empty Mask subtype that MaskService returns for a null or empty id.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks.SpecialCase
{
    public sealed class UnknownMask : Mask
    {
        public UnknownMask(string maskId) : base(maskId) { }
    }
}
