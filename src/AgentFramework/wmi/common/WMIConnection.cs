using System.Management;

namespace com.branovik.agent.framework.wmi.common
{
    /// <summary>
    /// A connection to the WMI namespace of a host
    /// </summary>
    public class WMIConnection
    {
        public ManagementScope Scope { get; private set; }

        public WMIConnection(string host, string wmiNamespace)
        {
            // For example, host "." with "root\cimv2" gives \\.\root\cimv2.
            Scope = new ManagementScope("\\\\" + host + "\\" + wmiNamespace);
            // Connecting in the constructor means an unreachable host throws here.
            Scope.Connect();
        }

        public void Disconnect()
        {
            Scope = null;
        }
    }
}
