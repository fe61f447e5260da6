using System.Collections.Generic;
using System.Threading.Tasks;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.OmniTask;

namespace GarriZo
{
    /// <summary>Service integration towards Incoming and outgoing OMNI tasks</summary>
    public class OTask : Base
    {
        /// <summary>
        /// Holds no state of its own; requests go through PostData from Base.
        /// </summary>
        public OTask()
        {
        }

#region OmniTask
        /// <summary>
        /// Saves and dispatches an Omni task
        /// </summary>
        /// <param name="task">The task to save and dispatch</param>
        /// <returns>Null, the saved task or an entry indicating success or failure</returns>
        public OmniTask TaskSave(OmniTask task)
        {
            // Set request string for this method
            string requestMethod = "TaskSave";
            // Build request object
            var requestBody = new { Task = task };
            // Send and receive
            return PostData<OmniTask>(requestBody, requestMethod);
        }

        /// <summary>
        /// Gets a list of Omni tasks based on the supplied filter parameters
        /// </summary>
        /// <param name="filter">A non ordered key/attribuyte list to filterOn</param>
        /// <param name="includelines">Include the lines of the tasks in the result list</param>
        /// <param name="maxtasks">Maximum number of tasks to fetch, as a default no value or 0, means all records</param>
        /// <returns>A list of Omni task meeting the filter criteria. The task lines are added as a list to the task if parameter Includelines is true</returns>
        public List<OmniTask> TaskGetByFilter(OmniTask filter, bool includelines, int maxtasks)
        {
            // Set request string for this method
            string requestMethod = "TaskGet";
            // Build request object
            var requestBody = new { Filter = filter, IncludeLines = includelines, MaxTasks = maxtasks };
            // Send and receive
            return PostData<List<OmniTask>>(requestBody, requestMethod);
        }

        /// <summary>
        ///  Gets a list of Omni task lines based on the supplied filter parameters
        /// </summary>
        /// <param name="filter">A non ordered key/attribuyte list to filterOn</param>
        /// <returns>A list of Omni task Lines meeting the filter criteria</returns>
        public List<OmniTaskLine> TaskLineGetByFilter(OmniTaskLine filter)
        {
            // Set request string for this method
            string requestMethod = "TaskLineGet";
            // Build request object
            var requestBody = new { Filter = filter };
            // Send and receive
            return PostData<List<OmniTaskLine>>(requestBody, requestMethod);
        }

        /// <summary>
        /// Gets all Omni tasks
        /// </summary>
        /// <param name="includelines">Include the lines of the tasks in the result list</param>
        /// <param name="maxtasks">Maximum number of tasks to fetch, as a default no value or 0, means all records</param>
        /// <returns>A list of Omni task meeting the filter criteria. The task lines are added as a list to the task if parameter Includelines is true</returns>
        public List<OmniTask> TaskGet(bool includelines, int maxtasks)
        {
            // A null filter sends no Filter criteria, so maxtasks is the only bound on how many
            // tasks come back; 0 means all of them.
            return TaskGetByFilter(null, includelines, maxtasks);
        }

        /// <summary>
        /// Gets an Omni task  based on the id provided
        /// </summary>
        /// <param name="id">Omni Task table extension identifier (Actually the Omni Task.Id field)</param>
        /// <param name="includelines">Include the lines of the tasks in the result list</param>
        /// <returns>The task. The task lines are added as a list to the task if parameter Includelines is true</returns>
        public OmniTask TaskGetById(string id, bool includelines)
        {
            // Only Id is set on the filter, so the request matches on Id alone and its other
            // fields stay at their defaults.
            OmniTask filter = new OmniTask();
            filter.Id = id;
            // Passing 0 as maxtasks fetches every match, so a duplicate Id shows up as a second
            // record and is not cut off at one.
            List<OmniTask> records = TaskGetByFilter(filter, includelines, 0);
            // Returns a task only when exactly one record matches; no match or more than one match
            // both give null. A null list from PostData would throw here.
            if (records.Count == 1) return records[0]; else return null;

        }

        /// <summary>
        /// Gets an Omni task line based on the id provided
        /// </summary>
        /// <param name="id">Omni Task table extension identifier (Actually the Omni Task.Id field)</param>
        /// <returns>The task line</returns>
        public OmniTaskLine TaskLineGetById(string id)
        {
            // Only Id is set, so the lookup is by line Id and not by the owning task's Id.
            OmniTaskLine filter = new OmniTaskLine();
            filter.Id = id;
            // No row limit is sent for task lines, so every line matching this Id is returned.
            List<OmniTaskLine> records = TaskLineGetByFilter(filter);
            // Zero matches or duplicate matches both give null, so a caller cannot tell a missing
            // line from an ambiguous one. A null list from PostData would throw on Count.
            if (records.Count == 1) return records[0]; else return null;
        }

        /// <summary>
        /// Gets an Omni task lines based on the task id provided
        /// </summary>
        /// <param name="taskId">The task id of the task the list to retrieve</param>
        /// <returns>The task lines</returns>
        public List<OmniTaskLine> TaskLineGetByTaskId(string taskId)
        {
            // Filters on TaskId and leaves Id unset, so the result is every line of that task.
            OmniTaskLine filter = new OmniTaskLine();
            filter.TaskId = taskId;
            // Returns the list as PostData gives it; an empty list means the task has no matching
            // lines.
            return TaskLineGetByFilter(filter);
        }
        #endregion

    }
}
