/*
 * Declares a single call that returns the barcode masks as a list.
 */
using System.Collections.Generic;
using Domain.Barcode;

namespace MelriVik.Omni.Inventory.Core.Domain.Items
{
    public interface IBarcodeMaskRepository
    {
        List<BarcodeMask> GetAll();
    }
}
