/*
 * Declares counting area reads for a mask id, all of them or those matching search text.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public interface ICountingAreaRepository
    {
        List<CountingArea> CountingAreasGetByMaskId(string maskId);
        List<CountingArea> CountingAreasSearch(string maskId, string searchFor);
    }
}
