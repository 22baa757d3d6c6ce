/*
 * Runs one task of the local resource module from the command line. It builds the parameter table
 * the agent would send, with a fixed task id, and passes it to LocalResource.Execute. It then
 * prints either the error text or each result name with its value.
 */
using System;
using System.Collections;

using com.branovik.agent.framework;
using com.branovik.agent.framework.serverproxy;
using com.branovik.agent.module.LocalResourceModule;

using log4net.Config;

namespace com.branovik.agent.example
{
    /// <summary>
    /// Does the agent's part for one task: RunModule.exe SERVICE_ID [name=value ...]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();

            Hashtable parameters = new Hashtable();
            parameters[Keys.TASK_ID] = "1";
            parameters[Keys.SERVICE_ID] = args.Length > 0 ? args[0] : "";
            for (int i = 1; i < args.Length; i++)
            {
                // Splits at the first '=', so "a=b=c" gives name a and value b=c.
                int split = args[i].IndexOf('=');
                parameters[args[i].Substring(0, split)] = args[i].Substring(split + 1);
            }

            DTOResponse response = new LocalResource().Execute(new DTORequest(parameters));
            // An error response leaves Data unset, so Error carries the text.
            if (response.Data == null)
            {
                Console.WriteLine(response.Error);
                return;
            }
            foreach (T_Cooked cooked in response.Data[0].Cooked)
            {
                Console.WriteLine(cooked.ScanDetail + "=" + cooked.CookedData);
            }
        }
    }
}
