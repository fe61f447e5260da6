/*
 * Reads and saves omni tasks through the OTask web service, converting between contract and domain
 * types with OmniTaskFactory. Each method creates its own service proxy and factory, so calls
 * share no state.
 */
using System.Collections.Generic;
using GarriZo;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS;
using MelriVik.Omni.Inventory.Infrastructure.Data.WS.Base;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.WS
{
    public class OmniTaskRepository : BaseWSRepository, IOmniTasksRepository
    {
        public OmniTaskRepository() : base()
        {
        }

        public List<OmniTask> TasksGetAll(bool includeLines)
        {
            OTask service = new OTask();
            OmniTaskFactory taskFactory = new OmniTaskFactory();
            List<OmniTask> omniTaskEntityList = new List<OmniTask>();
            // Only this method catches. A failure in the service call or in mapping goes to
            // HandleException. If that returns, the list comes back with the tasks converted
            // before the failure, or none.
            try
            {
                var omniTaskList = service.TaskGet(includeLines, int.MaxValue);

                foreach(var task in omniTaskList)
                {
                    omniTaskEntityList.Add(taskFactory.BuildEntity(task));
                }
            }
            catch (System.Exception ex)
            {
                HandleException(ex);
            }

            return omniTaskEntityList;
        }

        public List<OmniTask> TaskGet(OmniTask task, bool includeLines)
        {
            OTask service = new OTask();
            OmniTaskFactory taskFactory = new OmniTaskFactory();

            List<OmniTask> omniTaskEntityList = new List<OmniTask>();

            // The domain task is converted to a contract and sent as the filter; service errors
            // are not caught here and reach the caller.
            var omniTaskList = service.TaskGetByFilter(taskFactory.BuildEntity(task), includeLines, int.MaxValue);

            foreach (var t in omniTaskList)
            {
                omniTaskEntityList.Add(taskFactory.BuildEntity(t));
            }

            return omniTaskEntityList;
        }

        public OmniTask TaskGetById(string taskId, bool includeLines)
        {
            OTask service = new OTask();
            OmniTaskFactory taskFactory = new OmniTaskFactory();

            OmniTask omniTaskEntity = taskFactory.BuildEntity(service.TaskGetById(taskId, includeLines));

            return omniTaskEntity;

        }

        public OmniTask TaskSave(OmniTask task)
        {
            OTask service = new OTask();
            OmniTaskFactory taskFactory = new OmniTaskFactory();
            // The task is converted, saved, and the service's reply is converted back, so the
            // returned entity comes from the reply rather than the object passed in.
            OmniTask omniTaskEntity = taskFactory.BuildEntity(service.TaskSave(taskFactory.BuildEntity(task)));
            return omniTaskEntity;
        }
    }
}
