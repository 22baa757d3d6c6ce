using com.branovik.agent.framework.serverproxy;

namespace com.branovik.agent.framework
{
    /// <summary>
    /// The answer of a module: either result data or an error text
    /// </summary>
    public class DTOResponse
    {
        public string TaskID { get; private set; }
        public string ScanTime { get; private set; }
        public string Error { get; private set; }
        public T_Data[] Data { get; private set; }

        /// <summary>
        /// A failure of the task
        /// </summary>
        public DTOResponse(string taskId, string scanTime, string error)
        {
            TaskID = taskId;
            ScanTime = scanTime;
            Error = error;
        }

        /// <summary>
        /// The results of the task
        /// </summary>
        public DTOResponse(T_Data[] data)
        {
            // TaskID, ScanTime and Error stay null in a result.
            Data = data;
        }
    }
}
