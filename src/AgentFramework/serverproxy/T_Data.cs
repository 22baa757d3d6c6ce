namespace com.branovik.agent.framework.serverproxy
{
    /// <summary>
    /// The result of one task, as it is sent to the server
    /// </summary>
    public class T_Data
    {
        /// <summary>
        /// An int here, while the request carries the task id as a string.
        /// </summary>
        public int TaskID { get; set; }
        public string LocalScanTime { get; set; }
        public T_Cooked[] Cooked { get; set; }
    }

    /// <summary>
    /// One named value of a result
    /// </summary>
    public class T_Cooked
    {
        public string ScanDetail { get; set; }
        public string CookedData { get; set; }
    }
}
