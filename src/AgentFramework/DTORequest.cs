using System.Collections;

namespace com.branovik.agent.framework
{
    /// <summary>
    /// Holds the parameters of one task (name and value pairs, see Keys)
    /// </summary>
    public class DTORequest
    {
        private readonly Hashtable taskParameter;

        public DTORequest(Hashtable taskParameter)
        {
            // Keeps the caller's table itself, so values a module writes into it are visible to
            // the caller afterwards.
            this.taskParameter = taskParameter;
        }

        /// <summary>
        /// Returns the task's own parameters, not a copy: a module may keep values in it for the next run of the task
        /// </summary>
        public Hashtable getTaskParameter()
        {
            return taskParameter;
        }
    }
}
