/*
 * Answers agent tasks that sample this machine's CPU load, memory, disk space and running
 * processes. Execute reads the service id from the request's parameter table and has
 * ValidateParameters check the one required parameter. It then hands the same table to one of four
 * collectors. Each collector returns a DTOResponse holding one T_Data whose Cooked entries pair a
 * label with a string value, or an error response whose message starts with a status number: 102
 * for bad parameters, 201 for other failures, 205 for an unknown volume. The CPU collector writes
 * its rounded result back into the table under "PreviousValue", so a later call with that same
 * table reports the average of the two readings.
 */
using System;

using com.branovik.agent.framework;
using com.branovik.agent.framework.exception;
using com.branovik.agent.framework.util;
using com.branovik.agent.framework.serverproxy;
using com.branovik.agent.framework.wmi.common;

using System.Collections;

using System.Diagnostics;

using System.Management;

using System.IO;

namespace com.branovik.agent.module.LocalResourceModule
{

    /// <summary>
    /// This is the main class of the local resouce module (Local CPU Usage, Memory Usage, Disk Usage, Process)
    /// </summary>
    public class LocalResource : NBaseModule
    {
        

        /// <summary>
        /// Labels written to T_Cooked.ScanDetail so the receiver can tell each reported value
        /// apart; the memory, disk and process groups below play the same role for their
        /// collectors.
        /// </summary>
        private static readonly string COOKED_CPU_USAGE = "CPU_USAGE";

        private static readonly string COOKED_MEMORY_PHYSICALTOTAL = "MEMORY_PHYSICALTOTAL";        
        private static readonly string COOKED_MEMORY_PHYSICALUSED = "MEMORY_PHYSICALUSED";       
        private static readonly string COOKED_MEMORY_PHYSICALFREE = "MEMORY_PHYSICALFREE";        
        private static readonly string COOKED_MEMORY_PHYSICALUSAGE = "MEMORY_PHYSICALUSAGE";
        private static readonly string COOKED_MEMORY_VIRTUALTOTAL = "MEMORY_VIRTUALTOTAL";
        private static readonly string COOKED_MEMORY_VIRTUALUSED = "MEMORY_VIRTUALUSED";
        private static readonly string COOKED_MEMORY_VIRTUALFREE = "MEMORY_VIRTUALFREE";
        private static readonly string COOKED_MEMORY_VIRTUALUSAGE = "MEMORY_VIRTUALUSAGE";
        
        private static readonly string COOKED_PROCESS_STATUS = "PROCESS_STATUS";
        private static readonly string COOKED_PROCESS_COUNT = "PROCESS_COUNT";

        private static readonly string COOKED_DISK_TOTAL = "DISK_TOTAL";
        private static readonly string COOKED_DISK_USED = "DISK_USED";
        private static readonly string COOKED_DISK_FREE = "DISK_FREE";
        private static readonly string COOKED_DISK_USAGE = "DISK_USAGE";
        
        

        /// <summary>
        /// Keys looked up in the task parameter table; ValidateParameters requires the matching key
        /// for service ids 111, 113 and 118 respectively.
        /// </summary>
        private const string KEY_CPU = "CPU";
        private const string KEY_DISK = "volume";  // disk letter
        private const string KEY_PROCESS = "process_name";

        /// <summary>
        /// Suffix cut from a requested process name, because Process.GetProcessesByName matches
        /// names without the extension.
        /// </summary>
        private const string DOT_EXE = ".exe";
        
        public LocalResource()
        {
            // Sets the module name field inherited from NBaseModule.
            moduleName = "LocalResourceModule.dll";
        }

        /// <summary>
        /// This the entry point for local resource module
        /// </summary>
        /// <param name="taskParmeter">This holds the collection of parmeters to the module. Each parameter entry can be accessed via Name and value pair</param>
        /// <returns>On Success returns DTOResponse., On falire returns a DTOResponse holding the error</returns>
        public override DTOResponse Execute(DTORequest taskParmeter)
        {
            //          --- Request ---
            //	        service_id	service_method_id	    parameters
            //	        111	        GET_CPU_USAGE	        CPU 
            //	        112	        GET_MEMORY_USAGE	    -
            //	        113	        GET_DISK_USAGE	        volume 
            //	        118	        GET_PROCESS_INFORMATION	process_name 

            //          -------------------
            //         --- Response ---

            //          Result Scan Details
            //          CPU_USAGE -> value in percentage, 67, 34 etc.  
            //          MEMORY_PHYSICALTOTAL -> total in KB
            //          MEMORY_PHYSICALUSED -> used in KB
            //          MEMORY_PHYSICALFREE -> free in KB
            //          MEMORY_PHYSICALUSAGE -> value in percentage, 67, 34 etc.
            //          MEMORY_VIRTUALTOTAL -> total in KB
            //          MEMORY_VIRTUALUSED -> used in KB
            //          MEMORY_VIRTUALFREE -> free in KB
            //          MEMORY_VIRTUALUSAGE -> value in percentage, 67, 34 etc.

            //          DISK_TOTAL -> total in KB
            //          DISK_USED -> used in KB
            //          DISK_FREE -> free in KB
            //          DISK_USAGE -> value in percentage, 67, 34 etc.


            //          PROCESS_COUNT -> 2
            //          PROCESS_STATUS-> 1 running or 0 not running

            //          GenericException Code..
            //          AG_ERR_LOC_001 - Invalid service id
            //          AG_ERR_LOC_002 - CPU name cannot be blank.
            //          AG_ERR_LOC_003 - volume cannot be blank.
            //          AG_ERR_LOC_004 - process_name cannot be blank.
            //          AG_ERR_LOC_005 - No volume found for specified input

            DTOResponse taskResult = null;
            // Start as null and empty so the catch blocks can build an error response even when
            // the failure happens before the time or task id is read; a failed task id lookup
            // yields an error carrying an empty id.
            string sTime = null;
            string sTaskID = "";
            try
            {
                sTime = Utility.GetCurrentTimeString();

                // The parameter table is handed on to the collectors as is, so any entry one of
                // them adds stays in the caller's table.
                Hashtable inputParameters = taskParmeter.getTaskParameter();
                sTaskID = inputParameters[Keys.TASK_ID].ToString();

                string strServiceID = inputParameters[Keys.SERVICE_ID].ToString();

                if (string.IsNullOrEmpty(strServiceID) && strServiceID.Trim().Length < 1)
                {
                    throw new GenericException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_001"));
                }


                // The id is trimmed before matching, so " 112 " selects the memory collector.
                switch (strServiceID.Trim())
                {
                    case "111":
                        // ValidateParameters either returns true or throws
                        // InvalidParameterException, which the first catch below turns into a 102
                        // response; the collector only runs when validation passed.
                        if (ValidateParameters("111", inputParameters))
                        {
                            taskResult = GetCPUData(inputParameters);
                        }
                        break;
                    
                    case "112":
                        if (ValidateParameters("112", inputParameters))
                        {
                            taskResult = GetMemoryData(inputParameters);
                        }
                        break;
                    
                    case "113":
                        if (ValidateParameters("113", inputParameters))
                        {
                            taskResult = GetDiskData(inputParameters);
                        }
                        break;

                    case "118":
                        if (ValidateParameters("118", inputParameters))
                        {
                            taskResult = GetProcessData(inputParameters);
                        }
                        break;

                    // Any other service id is served as a CPU request and skips
                    // ValidateParameters, so a missing CPU key then surfaces as a 201 error from
                    // GetCPUData's own catch.
                    default:
                        taskResult = GetCPUData(inputParameters);
                        break;
                }

                
            }
            catch (InvalidParameterException exIP)
            {
                // InvalidParameterException is caught before the general handlers so that
                // parameter problems get status 102 rather than 201.
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(exIP.Message);          
                }
                taskResult = new DTOResponse(sTaskID, sTime, "102 " + exIP.Message);
            }
            catch (GenericException ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex.Message);
                }
                // Status 201 is used both for GenericException and for any other exception, such
                // as a missing service id entry.
                taskResult = new DTOResponse(sTaskID, sTime, "201 " + ex.Message);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex.Message);
                }
                taskResult = new DTOResponse(sTaskID, sTime, "201 " + ex.Message);
            }
            return taskResult;
        }



        /// <summary>
        /// This function validates the parameters
        /// </summary>
        /// <param name="strServiceID">servid id</param>
        /// <param name="t">task parameters</param>
        /// <returns>true on success else false</returns>

        private Boolean ValidateParameters(string strServiceID, Hashtable t)
        {
            // Returns false only for an id it does not know; for the four known ids it either
            // returns true or throws.
            bool retValue = false;
            object value=null;
            switch (strServiceID)
            {
                case "111":
                    String strCPU = null;
                    // A value that is not a string makes the cast throw InvalidCastException,
                    // which Execute reports as 201, not 102.
                    value = t[KEY_CPU];
                    if (value != null)
                    {
                        strCPU = (String)value;
                        strCPU = strCPU.Trim();
                        // A value made only of spaces trims to empty and counts as not specified.
                        if (strCPU.Trim().Length >= 1)
                        {
                            retValue = true;
                        }
                        else
                        {
                            // A blank CPU value throws a literal message, while a missing key uses
                            // the localized AG_ERR_LOC_002 text.
                            throw new InvalidParameterException("CPU is not specified");
                        }
                    }
                    else
                    {
                        throw new InvalidParameterException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_002"));
                    }
                    break;

                case "112":
                    // The memory query needs no parameters.
                    retValue = true;
                    break;

                case "113":
                    String strDiskLetter = null;
                    // Both a missing and a blank volume produce the same AG_ERR_LOC_003 message;
                    // the process case below follows the same pattern with AG_ERR_LOC_004.
                    value = t[KEY_DISK];
                    if (value != null)
                    {
                        strDiskLetter = (String)value;
                        strDiskLetter = strDiskLetter.Trim();
                        if (strDiskLetter.Trim().Length >= 1)
                        {
                            retValue = true;
                        }
                        else
                        {
                            throw new InvalidParameterException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_003"));
                        }
                    }
                    else
                    {
                        throw new InvalidParameterException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_003"));
                    }
                    break;
                case "118":
                    String strProcessName = null;
                    value = t[KEY_PROCESS];
                    if (value != null)
                    {
                        strProcessName = (String)value;
                        strProcessName = strProcessName.Trim();
                        if (strProcessName.Trim().Length >= 1)
                        {
                            retValue = true;
                        }
                        else
                        {
                            throw new InvalidParameterException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_004"));
                        }
                    }
                    else
                    {
                        throw new InvalidParameterException(NLocalMsg.Get_Exception_String("AG_ERR_LOC_004"));
                    }
                    break;
            }

            return retValue;
        }



        /// <summary>
        /// This function gets the CPU data
        /// This code does CPU analysis and get result based on previous value(last value received)
        /// </summary>
        /// <param name="t">task parameters</param>
        /// <returns>On Success returns DTOResponse., On falire returns a DTOResponse holding the error</returns>
        
        private DTOResponse GetCPUData(Hashtable t)
        {
            DTOResponse taskResult = null;
            

            // Read outside the try so the error response can carry the task id; if this lookup
            // itself throws, the exception reaches Execute's catch.
            string sTaskID = t[Keys.TASK_ID].ToString();
            string strCPU = "";
            double cpuValue = 0;
            string sTime = Utility.GetCurrentTimeString();
            try
            {
                // Quotes are turned into spaces and trimmed away, so "\"_Total\"" becomes _Total,
                // the counter instance name.
                strCPU = t[KEY_CPU].ToString().Trim();
                strCPU = strCPU.Replace('"', ' ').Trim();

                // Reads the Windows "% Processor Time" counter for the named Processor instance.
                PerformanceCounter perfCounter = new PerformanceCounter();
                perfCounter.CategoryName = "Processor";
                perfCounter.CounterName = "% Processor Time";
                perfCounter.InstanceName = strCPU;

                // A counter's first NextValue returns 0 because it needs two samples to compute a
                // rate; six reads one second apart keep only the last, so each call blocks for
                // about six seconds.
                for (int i = 0; i < 6; i++)
                {
                    cpuValue = perfCounter.NextValue();
                    System.Threading.Thread.Sleep(1 * 1000);
                }


                double previousCpuValue = 0;
                string result;
                // The exact key "PreviousValue" must be present for the averaging branch to run.
                if (t.Contains("PreviousValue"))
                {
                    // Takes the first key in table order that starts with "PreviousValue"; a value
                    // that does not parse leaves previousCpuValue at 0.
                    foreach (string strKey in t.Keys)
                    {
                        String strValue = t[strKey].ToString();
                        if (strKey.StartsWith("PreviousValue"))
                        {
                            double.TryParse(strValue, out previousCpuValue);
                            break;
                        }
                    }

                    // A previous reading of 0 or less is not averaged in, so the raw sample is
                    // reported alone.
                    if (previousCpuValue > 0)
                    {
                        // Example: a fresh sample of 40 and a stored value of "60" give (40 + 60)
                        // / 2 = 50.
                        cpuValue = (cpuValue + previousCpuValue) / 2;
                    }

                    result = Math.Round(cpuValue, 0).ToString();
                }
                else
                {
                    result = Math.Round(cpuValue, 0).ToString();
                    // Adds the key on the first call so the next call with this table finds it.
                    t.Add("PreviousValue", cpuValue);
                }
                // The stored value is overwritten with the rounded string, which is what the next
                // call parses, so each call averages only with the previous reported result.
                t["PreviousValue"] = result;

                T_Data resultData = new T_Data();
                // A task id that is not an integer makes int.Parse throw, which the catch below
                // reports as 201.
                resultData.TaskID = int.Parse(t[Keys.TASK_ID].ToString());
                resultData.LocalScanTime = Utility.GetCurrentTimeString();
                resultData.Cooked = new T_Cooked[1];
                resultData.Cooked[0] = new T_Cooked();
                resultData.Cooked[0].ScanDetail = COOKED_CPU_USAGE;
                resultData.Cooked[0].CookedData = result;

                T_Data[] resultDataSet = { resultData};
                taskResult = new DTOResponse(resultDataSet);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex);
                }
                taskResult = new DTOResponse(sTaskID, sTime, "201 " + ex.Message);
            }
            return taskResult;
        }

        /// <summary>
        /// This function gets the memory data
        /// </summary>
        /// <param name="t">task parameters</param>
        /// <returns>On Success returns DTOResponse., On falire returns a DTOResponse holding the error</returns>
        private DTOResponse GetMemoryData(Hashtable t)
        {
            DTOResponse taskResult = null;
            

            // Read outside the try so the error response can carry the task id.
            string taskID = t[Keys.TASK_ID].ToString();
            string sTime = Utility.GetCurrentTimeString();
            try
            {
                PinvokeGlobalMemStatEx pInvokeMemory = new PinvokeGlobalMemStatEx();
                // Values in memInfo have already been divided down to KB by GetMemDetails.
                PinvokeGlobalMemStatEx.MEMORYSTATUSEX memInfo = pInvokeMemory.GetMemDetails();

                double physicalMemUsagePercentage = 0;
                double physicalMemUsed = 0;

                // The subtraction is done on ulong and then widened to double, so the percentage
                // below uses floating-point division.
                physicalMemUsed = memInfo.ullTotalPhys - memInfo.ullAvailPhys;

                // Example: 8,388,608 KB total and 2,097,152 KB available give 6,291,456 KB used
                // and 75 percent.
                physicalMemUsagePercentage = Math.Round((physicalMemUsed / memInfo.ullTotalPhys) * 100, 0);

                double virtualMemUsagePercentage = 0;
                double virtualMemUsed = 0;
                double virtualMemTotal = 0;
                double virtualMemAvailable = 0;

                try
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Attempting with WMI.");
                    }

                    // Virtual memory is taken from the local WMI page file records first, with the
                    // native call as the fallback in the catch below.
                    WMIConnection conn = new WMIConnection("127.0.0.1", "root\\cimv2");
                    WQLCommand cmd = new WQLCommand(conn);
                    ManagementObjectCollection queryCollection = cmd.ExecuteWQL("select * from Win32_PageFileUsage");
                    // Sums over every page file, so several page files are reported as one total.
                    foreach (ManagementObject mo in queryCollection)
                    {


                        double tmpValue=0;
                        // A property that does not parse leaves tmpValue at 0 and adds nothing to
                        // the sum.
                        double.TryParse(mo["AllocatedBaseSize"].ToString(), out tmpValue);

                        virtualMemTotal += tmpValue;

                        tmpValue = 0;
                        double.TryParse(mo["CurrentUsage"].ToString(), out tmpValue);
                        virtualMemUsed +=tmpValue;
                        
                    }

                    // converting to KB
                    virtualMemTotal *= 1024;
                    // WMI reports AllocatedBaseSize and CurrentUsage in megabytes; example: 2,048
                    // MB allocated and 512 MB used become 2,097,152 KB and 524,288 KB.
                    virtualMemUsed*=1024;

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Total Virtual Memory Allocated: {0}", virtualMemTotal);
                    }

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Total Virtual Memory Used: {0}", virtualMemUsed);
                    }

                    virtualMemAvailable = virtualMemTotal - virtualMemUsed;

                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Total Virtual Memory Available: {0}", virtualMemAvailable);
                    }

                    // With the example above this gives 25 percent; with no page files both sums
                    // are 0, and 0 / 0 in double arithmetic yields NaN instead of throwing.
                    virtualMemUsagePercentage = Math.Round((virtualMemUsed / virtualMemTotal) * 100, 0);
                    
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("Virtual Memory Usage Percentage: {0}", virtualMemUsagePercentage);
                    }
                    
                    conn.Disconnect();
                }
                catch (Exception ex)
                {
                    if(Logger.IsErrorEnabled)
                    {
                        Logger.ErrorFormat("Error querying virtual memory with WMI: {0}", ex.ToString());
                    }

                    if(Logger.IsWarnEnabled)
                    {
                        Logger.WarnFormat("Using p invoke...");
                    }

                    // Any WMI failure switches to the total and available virtual figures from
                    // GlobalMemoryStatusEx, already in KB, so the reported virtual values then
                    // describe that measure instead of page file usage.
                    virtualMemTotal = memInfo.ullTotalVirtual;
                    virtualMemAvailable = memInfo.ullAvailVirtual;
                    virtualMemUsed = virtualMemTotal - virtualMemAvailable;

                    virtualMemUsagePercentage = Math.Round((virtualMemUsed / virtualMemTotal) * 100, 0);
                }

              
                T_Data resultData = new T_Data();
                resultData.TaskID = int.Parse(taskID);
                resultData.LocalScanTime = Utility.GetCurrentTimeString();

                // The eight entries keep a fixed order: physical total, used, free and usage, then
                // the same four for virtual memory.
                resultData.Cooked = new T_Cooked[8];
                resultData.Cooked[0] = new T_Cooked();
                resultData.Cooked[0].ScanDetail = COOKED_MEMORY_PHYSICALTOTAL;
                // The "g" format writes the value in general numeric form.
                resultData.Cooked[0].CookedData = memInfo.ullTotalPhys.ToString("g");

                resultData.Cooked[1] = new T_Cooked();
                resultData.Cooked[1].ScanDetail = COOKED_MEMORY_PHYSICALUSED;
                resultData.Cooked[1].CookedData = physicalMemUsed.ToString("g");

                resultData.Cooked[2] = new T_Cooked();
                resultData.Cooked[2].ScanDetail = COOKED_MEMORY_PHYSICALFREE;
                resultData.Cooked[2].CookedData = memInfo.ullAvailPhys.ToString("g");

                resultData.Cooked[3] = new T_Cooked();
                resultData.Cooked[3].ScanDetail = COOKED_MEMORY_PHYSICALUSAGE;
                resultData.Cooked[3].CookedData = physicalMemUsagePercentage.ToString("g");

                resultData.Cooked[4] = new T_Cooked();
                resultData.Cooked[4].ScanDetail = COOKED_MEMORY_VIRTUALTOTAL;
                resultData.Cooked[4].CookedData = virtualMemTotal.ToString("g");

                resultData.Cooked[5] = new T_Cooked();
                resultData.Cooked[5].ScanDetail = COOKED_MEMORY_VIRTUALUSED;
                resultData.Cooked[5].CookedData = virtualMemUsed.ToString("g");

                resultData.Cooked[6] = new T_Cooked();
                resultData.Cooked[6].ScanDetail = COOKED_MEMORY_VIRTUALFREE;
                resultData.Cooked[6].CookedData = virtualMemAvailable.ToString("g");

                resultData.Cooked[7] = new T_Cooked();
                resultData.Cooked[7].ScanDetail = COOKED_MEMORY_VIRTUALUSAGE;
                resultData.Cooked[7].CookedData = virtualMemUsagePercentage.ToString("g");


                T_Data[] resultDataSet = { resultData };
                taskResult = new DTOResponse(resultDataSet);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex);
                }
                taskResult = new DTOResponse(taskID, sTime, "201 " + ex.Message);
            }
            return taskResult;
        }

        /// <summary>
        /// Get Disk usage data
        /// </summary>
        /// <param name="t">task parameters</param>
        /// <returns>On Success returns DTOResponse., On falire returns a DTOResponse holding the error</returns>
        private DTOResponse GetDiskData(Hashtable t)
        {
            DTOResponse taskResult = null;

            string strTaskID = t[Keys.TASK_ID].ToString();
            double free = 0;
            double totalSize = 0;
            double used = 0;
            double usage = 0;
            string strDiskLetter = "";


            string sTime = Utility.GetCurrentTimeString();
            try
            {
                // Quotes become spaces, the text is upper-cased and every backslash is removed;
                // example: "\"c:\\\"" becomes C:, which matches a drive named C:\.
                strDiskLetter = t[KEY_DISK].ToString().Trim();
                strDiskLetter = strDiskLetter.Replace('"', ' ').Trim().ToUpper();
                strDiskLetter = strDiskLetter.Replace("\\", "");
                // With no drives at all the search is skipped and a response with all four values
                // at 0 is returned.
                DriveInfo[] drives = DriveInfo.GetDrives();
                bool bFound = false;
                if (drives.Length > 0)
                {
                    foreach (DriveInfo driveInfo in drives)
                    {
                        // A prefix match, so C and C: both match; the loop does not stop at the
                        // first hit, so when several drives match, the last one's figures are
                        // kept.
                        if (driveInfo.Name.ToUpper().StartsWith(strDiskLetter))
                        {
                            bFound = true;
                            
                            // The byte counts are divided as integers before becoming double, so
                            // any remainder under 1 KB is dropped; AvailableFreeSpace is the space
                            // available to the current user. A matching drive that is not ready
                            // throws here and is reported as 201.
                            free = driveInfo.AvailableFreeSpace / 1024;
                            totalSize = driveInfo.TotalSize / 1024;
                            
                            used = totalSize-free;
                            
                            // Example: 1,048,576 KB total and 262,144 KB free give 786,432 KB used
                            // and 75 percent.
                            usage = (used / totalSize) * 100;
                            usage = Math.Round(usage, 0);                            
                        }
                    }

                    if (!bFound)
                    {
                        if (Logger.IsErrorEnabled)
                        {
                            Logger.Error("Invalid volume info:" + strDiskLetter);
                        }
                        // Unknown volumes get status 205 and an early return, without building any
                        // Cooked data.
                        taskResult = new DTOResponse(strTaskID, sTime, NLocalMsg.Get_Exception_String(new string[] { "205 ", "AG_ERR_LOC_005", ":", strDiskLetter }));
                        return taskResult;
                    }
                }

                T_Data resultData = new T_Data();
                resultData.TaskID = int.Parse(strTaskID);
                resultData.LocalScanTime = Utility.GetCurrentTimeString();
                // The four entries keep the order total, used, free, usage, all in KB except
                // usage.
                resultData.Cooked = new T_Cooked[4];
                resultData.Cooked[0] = new T_Cooked();
                resultData.Cooked[0].ScanDetail = COOKED_DISK_TOTAL;
                resultData.Cooked[0].CookedData = totalSize.ToString("g");

                resultData.Cooked[1] = new T_Cooked();
                resultData.Cooked[1].ScanDetail = COOKED_DISK_USED;
                resultData.Cooked[1].CookedData = used.ToString("g");

                resultData.Cooked[2] = new T_Cooked();
                resultData.Cooked[2].ScanDetail = COOKED_DISK_FREE;
                resultData.Cooked[2].CookedData = free.ToString("g");

                resultData.Cooked[3] = new T_Cooked();
                resultData.Cooked[3].ScanDetail = COOKED_DISK_USAGE;
                resultData.Cooked[3].CookedData = usage.ToString("g");


                T_Data[] resultDataSet = { resultData };
                taskResult = new DTOResponse(resultDataSet);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex);
                }
                taskResult = new DTOResponse(strTaskID, sTime, "201 " + ex.Message);
            }
            return taskResult;
        }

        /// <summary>
        /// This function gets the process status and count
        /// </summary>
        /// <param name="t">task parameters</param>
        /// <returns>On Success returns DTOResponse., On falire returns a DTOResponse holding the error</returns>
        private DTOResponse GetProcessData(Hashtable t)
        {
            DTOResponse taskResult = null;
            string processName = "";
            
            string strTaskID = t[Keys.TASK_ID].ToString();
            int iCount = 0;
            short iStatus = 0;
            string sTime = Utility.GetCurrentTimeString();
            try
            {
                // Lower-casing happens before the suffix check, so "\"Notepad.EXE\"" becomes
                // notepad after quote removal and the .exe cut.
                processName = t[KEY_PROCESS].ToString().Trim();
                processName = processName.ToLower();
                processName = processName.Replace('"', ' ').Trim();
                if (processName.EndsWith(DOT_EXE))
                {
                    processName = processName.Remove(processName.Length - DOT_EXE.Length);
                }

                // Returns every running process with that name; an empty array means none is
                // running.
                Process[] processes = Process.GetProcessesByName(processName);

                iCount = processes.Length;

                // Status is 1 when at least one instance runs, otherwise it stays 0.
                if (iCount > 0)
                {
                    iStatus = 1;
                }

                T_Data resultData = new T_Data();
                resultData.TaskID = int.Parse(strTaskID);
                resultData.LocalScanTime = Utility.GetCurrentTimeString();
                // Two entries in fixed order: status first, then the instance count.
                resultData.Cooked = new T_Cooked[2];
                resultData.Cooked[0] = new T_Cooked();
                resultData.Cooked[0].ScanDetail = COOKED_PROCESS_STATUS;
                resultData.Cooked[0].CookedData = iStatus.ToString();

                resultData.Cooked[1] = new T_Cooked();
                resultData.Cooked[1].ScanDetail = COOKED_PROCESS_COUNT;
                resultData.Cooked[1].CookedData = iCount.ToString();

                
                T_Data[] resultDataSet = { resultData };
                taskResult = new DTOResponse(resultDataSet);
            }
            catch (Exception ex)
            {
                if (Logger.IsErrorEnabled)
                {
                    Logger.Error(ex);
                }
                taskResult = new DTOResponse(strTaskID, sTime, "201 " + ex.Message);
            }
            return taskResult;
        }
    }

   
    ///<summary>
    /// Class to provide functionality/information for pInvoke method.   
    ///</summary>
    public class PinvokeGlobalMemStatEx
    {

        /// <summary>
        /// SetLastError lets a caller read the Win32 error code after the call through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// Use pInvoke to get the memory detail
        /// It returns values in bytes, which are converted to KB
        /// </summary>
        /// <returns>MEMORYSTATUSEX object</returns>
        public MEMORYSTATUSEX GetMemDetails()
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
            // The native call requires the structure size in dwLength: two 4-byte ints plus seven
            // 8-byte ulongs make 64 bytes.
            memStatus.dwLength = 64;
            GlobalMemoryStatusEx(ref memStatus);


            // Only these four fields are divided by 1024 to KB; the page file and extended virtual
            // fields stay in bytes, and dwMemoryLoad is a percentage.
            memStatus.ullAvailPhys = memStatus.ullAvailPhys / 1024;
            memStatus.ullAvailVirtual = memStatus.ullAvailVirtual / 1024;
            memStatus.ullTotalPhys = memStatus.ullTotalPhys / 1024;
            memStatus.ullTotalVirtual = memStatus.ullTotalVirtual / 1024;

            return memStatus;
        }


        ///<summary>
        /// MEMORYSTATUSEX - internal struct class used to set memory information   
        ///</summary>
        public struct MEMORYSTATUSEX
        {
           

            /// <summary>
            /// Field order and types must match the native MEMORYSTATUSEX layout, since a C# struct
            /// is laid out sequentially by default and filled in place by the call.
            /// </summary>
            public int dwLength;
            public int dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }
    }


}
