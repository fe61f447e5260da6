/*
 * Lists the kinds of mask, numbered implicitly in declaration order, from 0 for Purchase to 27 for
 * ReceivingOrder.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    /// <summary>
    /// Must stay in step with JournalType, member for member.
    /// </summary>
    public enum MaskType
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
        /// <summary>
        /// A member added after ReceivingOrder takes 28, while one inserted earlier shifts every
        /// later value by one, so that one added before Sale would move Sale from 1 to 2.
        /// </summary>
        ReceivingOrder
    }
}
