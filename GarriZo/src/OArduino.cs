using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.OmniTask;

namespace GarriZo
{
    /// <summary>Service integration towards @NAV, Arduino/NAV Business processes</summary>
    public class OArduino : Base
    {
        /// <summary>
        /// Declares no members of its own, so every call it offers comes from Base.
        /// </summary>
        public OArduino()
        {
        }

    }
}
