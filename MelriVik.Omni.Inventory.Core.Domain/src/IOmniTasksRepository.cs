/*
 * Storage contract for OmniTask records, where every read takes an includeLines flag and TaskSave
 * returns an OmniTask.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    public interface IOmniTasksRepository
    {
        List<OmniTask> TasksGetAll(bool includeLines);
        List<OmniTask> TaskGet(OmniTask task, bool includeLines);
        OmniTask TaskGetById(string taskId, bool includeLines);
        OmniTask TaskSave(OmniTask task);
    }
}
