/*
 * Runs WQL text against the scope of an already connected WMIConnection and returns the matching
 * objects.
 */
using System.Management;

namespace com.branovik.agent.framework.wmi.common
{
    /// <summary>
    /// Runs WQL queries on a WMI connection
    /// </summary>
    public class WQLCommand
    {
        private readonly WMIConnection connection;

        public WQLCommand(WMIConnection connection)
        {
            this.connection = connection;
        }

        public ManagementObjectCollection ExecuteWQL(string query)
        {
            // Uses the connection's Scope as it is at call time, so the WMIConnection must be
            // built before any query.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(connection.Scope, new ObjectQuery(query)))
            {
                return searcher.Get();
            }
        }
    }
}
