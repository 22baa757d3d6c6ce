using System;

namespace com.branovik.agent.framework.util
{
    public static class Utility
    {
        /// <summary>
        /// The local time as the agent reports scan times
        /// </summary>
        public static string GetCurrentTimeString()
        {
            // Local time with no zone, on a 24-hour clock, so the texts sort in time order.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
