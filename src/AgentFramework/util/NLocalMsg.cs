using System.Collections.Generic;
using System.Linq;

namespace com.branovik.agent.framework.util
{
    /// <summary>
    /// The message texts of the error codes
    /// </summary>
    public static class NLocalMsg
    {
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "AG_ERR_LOC_001", "Invalid service id" },
            { "AG_ERR_LOC_002", "CPU name cannot be blank." },
            { "AG_ERR_LOC_003", "volume cannot be blank." },
            { "AG_ERR_LOC_004", "process_name cannot be blank." },
            { "AG_ERR_LOC_005", "No volume found for specified input" },
        };

        /// <summary>
        /// The text of a code; anything that is not a code is given back as it is
        /// </summary>
        public static string Get_Exception_String(string code)
        {
            string text;
            // A text that is not a code comes back unchanged. A null code throws
            // ArgumentNullException.
            return messages.TryGetValue(code, out text) ? text : code;
        }

        /// <summary>
        /// Joins the parts, each code replaced by its text
        /// </summary>
        public static string Get_Exception_String(string[] parts)
        {
            // Parts are joined with no separator. For example, "205 ", "AG_ERR_LOC_005", ":Q:"
            // gives "205 No volume found for specified input:Q:".
            return string.Concat(parts.Select(part => Get_Exception_String(part)));
        }
    }
}
