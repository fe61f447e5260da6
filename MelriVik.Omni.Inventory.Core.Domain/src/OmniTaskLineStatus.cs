/*
 * Task line flags, powers of two, so Found|Deleted combines to 9.
 */
using System;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    [Flags]
    public enum OmniTaskLineStatus
    {
        None = 0,
        Found = 1,
        NotFound = 2,
        Cancelled = 4,
        Deleted = 8
    }
}
