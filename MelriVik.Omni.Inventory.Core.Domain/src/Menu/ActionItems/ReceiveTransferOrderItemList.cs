/*
 * Marker action item with no state of its own; its constructor forwards locationCode to
 * DocumentActionItem.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    public class ReceiveTransferOrderItemList : DocumentActionItem
    {
        public ReceiveTransferOrderItemList(string locationCode)
            : base(locationCode)
        { }
    }
}
