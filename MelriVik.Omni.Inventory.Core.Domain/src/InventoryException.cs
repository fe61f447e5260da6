/*
 * Wraps an InventoryErrorCode in an exception whose base message is built from the code's enum
 * name. When an inner exception exists, Message and StackTrace append its message and stack trace
 * after a blank line, so logging either property shows both levels.
 */
using System;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    public class InventoryException : Exception
    {
        public InventoryErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Passes a null inner exception, so Message and StackTrace return the base values
        /// unchanged.
        /// </summary>
        public InventoryException(InventoryErrorCode inventoryErrorCode)
            : this(inventoryErrorCode, null)
        {
        }

        public InventoryException(InventoryErrorCode inventoryErrorCode, Exception exception)
            : base($"Exception, error code {inventoryErrorCode.ToString()}", exception)
        {
            ErrorCode = inventoryErrorCode;
        }

        public override string Message
        {
            get
            {
                var message = base.Message;
                if (base.InnerException != null)
                    message += Environment.NewLine + Environment.NewLine + base.InnerException.Message;
                return message;
            }
        }

        public override string StackTrace
        {
            get
            {
                var trace = base.StackTrace;
                if (base.InnerException != null)
                    trace += Environment.NewLine + Environment.NewLine + "Inner Exception" + Environment.NewLine + Environment.NewLine + base.InnerException.StackTrace;
                return trace;
            }
        }
    }
}
