using System;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS;
using GarriZo;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal
{
    public class TerminalRepository
    {
        /// <summary>
        /// Returns the RegistrationEx response unchanged, with "INV" passed as the second argument.
        /// Every failure becomes an InventoryException with WS_InventoryRegistrationError and the original
        /// exception inside it.
        /// </summary>
        public string Registration(string terminalId, string uniqueDeviceId)
        {
            try
            {
                POS service = new POS();
                var ret = service.RegistrationEx(terminalId, "INV", uniqueDeviceId);
                return ret;

            }
            catch (LSOmniException ex)
            {
                Exception retEx;
                // Every status code reaches default, so the result matches the generic catch
                // below.
                switch (ex.StatusCode)
                {
                    default:
                        retEx = new Core.Domain.InventoryException(Core.Domain.InventoryErrorCode.WS_InventoryRegistrationError, ex);
                        break;
                }
                throw retEx;

            }
            catch (Exception ex)
            {
                throw new Core.Domain.InventoryException(Core.Domain.InventoryErrorCode.WS_InventoryRegistrationError, ex);
            }

        }
    }
}
