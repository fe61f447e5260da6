using System;
using LSOmni.Contracts.Data;
using MelriVik.Omni.Inventory.Core.Domain;
using GarriZo;


namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base
{
    public abstract class BaseWSRepository
    {
        
        /// <summary>
        /// Never returns normally: it always throws an InventoryException, with the code of the
        /// service fault, or WS_CommunicationFailure for any other failure (the service could not be
        /// reached or its reply not read), which the callers turn into their own error codes.
        /// </summary>
        protected void HandleException(Exception ex)
        {
            InventoryErrorCode errorCode = InventoryErrorCode.GenericError;

            if (ex is LSOmniException)
            {
                LSOmniException ws = ex as LSOmniException;
                switch (ws.StatusCode)
                {
                    #region Handle known exceptions

                    // A generic service error is reported to the app as a bad service address.
                    case StatusCode.Error:                          //   200
                        errorCode = InventoryErrorCode.InvalidServiceUrl;
                        break;
                    case StatusCode.ItemNotFound:                   //    6
                        errorCode = InventoryErrorCode.WS_ItemNotFound; 
                        break;
                    case StatusCode.LicenseExceeded:                // 1670
                        errorCode = InventoryErrorCode.LicenseExceeded;
                        break;
                    case StatusCode.CentralTransactionError:        // 5001
                        errorCode = InventoryErrorCode.CentralTransactionError;
                        break;

                    #endregion
    
                    // Any status code not listed above becomes GenericError.
                    default:
                        errorCode = InventoryErrorCode.GenericError;
                        break;
                }

                // The service exception is passed in alongside the code, so its status and details
                // stay available to callers.
                throw new InventoryException(errorCode, ws);
            }
            else
            {
                throw new InventoryException(InventoryErrorCode.WS_CommunicationFailure, ex);
            }
        }
    
    
    }  
}
