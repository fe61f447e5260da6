using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Opens the list of worksheets of one mask type, narrowed to a mask group when one is given.
    /// </summary>
    public class MaskList : ActionItem
    {
        public MaskList(MaskType maskType, MaskGroup maskGroup, string caption)
        {
            MaskType = maskType;
            MaskGroup = maskGroup;
            Caption = caption;
        }

        public MaskType MaskType { get; }
        public MaskGroup MaskGroup { get; }
        public string Caption { get; }
    }
}
