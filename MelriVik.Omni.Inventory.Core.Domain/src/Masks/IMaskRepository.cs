/*
 * Declares mask reads: a list filtered by a Query, or one mask by its id.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.QueryModel;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public interface IMaskRepository
    {
        List<Mask> MasksGetAll(Query query);
        Mask MaskGetById(string maskId);
    }
}
