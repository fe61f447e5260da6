using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.POS;

namespace GarriZo
{
    /// <summary>Service integration towards @NAV, Backoffice Business processes</summary>
    public class OBackOffice : Base
    {
        /// <summary>
        /// Empty constructor; every behaviour of this class comes from Base.
        /// </summary>
        public OBackOffice()
        {
        }
    }
}
