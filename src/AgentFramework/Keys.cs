namespace com.branovik.agent.framework
{
    /// <summary>
    /// Keys of the task parameters that the agent puts in every request
    /// </summary>
    public static class Keys
    {
        /// <summary>
        /// Hashtable keys are case-sensitive here, so these must match exactly.
        /// </summary>
        public const string TASK_ID = "task_id";
        public const string SERVICE_ID = "service_id";
    }
}
