/*
 * Task status flags, each a distinct power of two; Assigned|InProgress gives 6, and None is 0.
 */
using System;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    [Flags]
    public enum OmniTaskStatus
    {
        None = 0,
        UnAssigned = 1,
        Assigned = 2,
        InProgress = 4,
        Done = 8,
        Cancelled = 16,
        Rejected = 32,
        Deleted = 64
    }
}
