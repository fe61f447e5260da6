/*
 * Only the location code, held by DocumentActionItem, travels with this action; its type tells it
 * apart.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems
{
    public class PickPurchaseReturnOrderItemBlind : DocumentActionItem
    {
        public PickPurchaseReturnOrderItemBlind(string locationCode)
            : base(locationCode)
        { }
    }
}
