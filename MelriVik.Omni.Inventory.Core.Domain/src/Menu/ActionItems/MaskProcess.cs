namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    /// <summary>
    /// Opens one worksheet directly.
    /// </summary>
    public class MaskProcess : ActionItem
    {
        public MaskProcess(string maskId)
        {
            MaskId = maskId;
        }

        public string MaskId { get; }
    }
}
