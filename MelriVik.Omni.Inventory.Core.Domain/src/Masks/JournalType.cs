/*
 * Journal kinds with implicit numbers from Purchase at 0 to ReceivingOrder at 27; inserting a
 * member mid-list shifts every later value, so ReceivePurchaseOrder would move from 20 to 21.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public enum JournalType
    {
        Purchase,
        Sale,
        Positive,
        Negative,
        Transfer,
        Counting,
        PriceCheck,
        Labels,
        Receiving,
        Return,
        Picking,
        PurchaseReturn,
        StockRequest,
        Prepack,
        StockCount,
        PostedAdjustments,
        UnpostedAdjustments,
        ItemTransfers,
        TransferOrderShip,
        TransferOrderReceive,
        ReceivePurchaseOrder,
        PurchaseOrderReturn,
        SalesOrderReceive,
        SalesOrderReturn,
        ReceiveTransferOrder,
        ShipTransferOrder,
        ShippingOrder,
        ReceivingOrder
    }
}
