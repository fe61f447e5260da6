using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.FiscalPrinter;
using LSOmni.Contracts.Data.POS;

namespace GarriZo
{
    /// <summary>Service integration towards @NAV, Assembly Business processes</summary>
    public class OAssembly : Base
    {
        /// <summary>
        /// Adds nothing to Base; the constructor is empty, so any setup comes from Base.
        /// </summary>
        public OAssembly()
        {
        }
    }
}
