/*
 * Sends an inventory mask to the inventory web service and turns service failures into inventory
 * errors. A send first makes a timestamp-based transaction id. It then converts the mask with that
 * id through InventoryTransactionFactory and wraps it in a request with the store, terminal and
 * staff ids. Finally it passes the request to a new GarriZo.Inventory instance. Exceptions go
 * through the inherited HandleException.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Masks;
using LSOmni.Contracts.Data.Inventory.Requests;
using LSOmni.Contracts.Data.Inventory.Response;
using MelriVik.Omni.Inventory.Core.Domain;
using GarriZo;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Inventory
{    
    using Inventory = GarriZo.Inventory;

    public class InventoryTransactionRepository : BaseWSRepository, IInventoryTransactionServerRepository
    {
        public void TransactionSend(Mask mask, string storeId, string terminalId, string staffId)
        {
            InventoryTransactionFactory factory = new InventoryTransactionFactory();

            // The id is made before the try block, so an error here is not routed through
            // HandleException.
            var transactionId = GetNextTransactionId();

            try
            {
                TransactionSendRequest request = new TransactionSendRequest
                {
                    Mask = factory.BuildEntity(mask, transactionId),
                    StoreId = storeId,
                    TerminalId = terminalId,
                    StaffId = staffId
                };

                Inventory service = new Inventory();
                service.TransactionSend(request);
            }
            catch (Exception exception)
            {
                // HandleException is expected to throw an InventoryException. A generic
                // communication failure is narrowed to WS_InventoryTransactionSendError, and the original
                // exception is kept as the inner exception.
                try
                {
                    HandleException(exception);
                }
                catch (InventoryException dalException)
                {
                    if (dalException.ErrorCode == InventoryErrorCode.WS_CommunicationFailure)
                    {
                        throw new InventoryException(InventoryErrorCode.WS_InventoryTransactionSendError, exception);
                    }

                    // Error codes other than a communication failure propagate as HandleException
                    // raised them.
                    throw dalException;
                }
            }
        }

        /// <summary>
        /// Builds a 17-digit id in yyyyMMddHHmmssfff form. Year to second come from the local
        /// clock, and the millisecond part comes from the tick count, not the clock. For example, a
        /// TickCount of -5432 gives 5432 % 1000 = 432, so the id ends in 432.
        /// </summary>
        private string GetNextTransactionId()
        {
            try
            {
                int millisec = 0;
                try
                {
                    // Math.Abs throws OverflowException for int.MinValue. The catch below then
                    // uses 100, so id generation still succeeds.
                    millisec = Math.Abs(Environment.TickCount) % 1000;
                }
                catch (Exception)
                {
                    millisec = 100;
                }

                DateTime dateNow = DateTime.Now;
                DateTime dateValue = new DateTime(dateNow.Year, dateNow.Month, dateNow.Day, dateNow.Hour, dateNow.Minute, dateNow.Second, millisec);
                return dateValue.ToString("yyyyMMddHHmmssfff");
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
