using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.POS;

namespace GarriZo
{
    /// <summary>Service integration towards @NAV, Web Order Business processes</summary>
    public class OWeb : Base
    {
    }
}
