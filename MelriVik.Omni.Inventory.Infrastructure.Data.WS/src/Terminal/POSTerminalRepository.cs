/*
 * Asks the inventory web service for a POS terminal by id and reports whether item distribution is
 * switched on for it.
 */
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS.Terminal
{
    public class POSTerminalRepository : BaseWSRepository, IPOSTerminalServerRepository
    {
        public bool IsItemDistributionUsed(string terminalId)
        {
            try
            {
                GarriZo.Inventory service = new GarriZo.Inventory();
                // The terminal is fetched again on every call. Any ItemFilterMethod other than
                // None counts as in use, and only None yields false.
                var terminal = service.POSTerminalGetById(terminalId);
                //The term "ItemFilterMethod" means "Item Distribution"
                if (terminal.ItemFilterMethod != LSOmni.Contracts.Data.Inventory.Replication.ItemFilterMethod.None)
                    return true;
                return false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
