/*
 * Builds a Journal for a mask. The mask type is mapped to the journal type of the same name, and
 * then either the mask's full list of journal lines or only their count is loaded through a
 * JournalLineRepository.
 */
using MelriVik.Omni.Inventory.Core.Domain.Masks;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
    class JournalFactory
    {
        public Journal BuildEntity(string maskId, MaskType maskType, bool loadJournalLines)
        {
                Journal journal = new Journal(maskId, GetCorrectJournalType(maskType));
                // A new repository is created on every call, so nothing is shared between builds.
                JournalLineRepository journalLineRepository = new JournalLineRepository();

                // Should all the journal lines be read into memory?
                if (loadJournalLines)
                {
                    // Every line of the mask is read into memory. This method sets
                    // NumberOfJournalLines only on the other branch.
                    journal.JournalLines = journalLineRepository.JournalLinesGetByMaskId(maskId);
                }
                else
                {
                    // Only the count is queried, so no lines are read. JournalLines is left as the
                    // Journal constructor set it.
                    journal.NumberOfJournalLines = journalLineRepository.JournalLinesGetCount(maskId);
                }
                return journal;
        }

        /// <summary>
        /// Each MaskType case returns the JournalType with the same name. For example,
        /// MaskType.ShippingOrder gives JournalType.ShippingOrder.
        /// </summary>
        private JournalType GetCorrectJournalType(MaskType maskType)
        {
            // A MaskType with no case below falls through the switch and keeps this StockCount
            // value.
            JournalType type = JournalType.StockCount;
            switch (maskType)
            {
                case MaskType.StockCount:
                    type = JournalType.StockCount;
                    break;
                case MaskType.PostedAdjustments:
                    type = JournalType.PostedAdjustments;
                    break;
                case MaskType.UnpostedAdjustments:
                    type = JournalType.UnpostedAdjustments;
                    break;
                case MaskType.ItemTransfers:
                    type = JournalType.ItemTransfers;
                    break;
                case MaskType.TransferOrderShip:
                    type = JournalType.TransferOrderShip;
                    break;
                case MaskType.TransferOrderReceive:
                    type = JournalType.TransferOrderReceive;
                    break;
                case MaskType.ReceivePurchaseOrder:
                    type = JournalType.ReceivePurchaseOrder;
                    break;
                case MaskType.PurchaseOrderReturn:
                    type = JournalType.PurchaseOrderReturn;
                    break;
                case MaskType.SalesOrderReceive:
                    type = JournalType.SalesOrderReceive;
                    break;
                case MaskType.SalesOrderReturn:
                    type = JournalType.SalesOrderReturn;
                    break;
                case MaskType.ReceiveTransferOrder:
                    type = JournalType.ReceiveTransferOrder;
                    break;
                case MaskType.ShipTransferOrder:
                    type = JournalType.ShipTransferOrder;
                    break;
                case MaskType.ShippingOrder:
                    type = JournalType.ShippingOrder;
                    break;
                case MaskType.ReceivingOrder:
                    type = JournalType.ReceivingOrder;
                    break;
            }
            return type;
        }
    }
}
