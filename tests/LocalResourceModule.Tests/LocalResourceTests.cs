/*
 * xUnit tests that run LocalResource as the agent does and check its answers against this machine:
 * CPU usage and the value it keeps in the task table, memory against /proc/meminfo, disk against
 * DriveInfo, processes by name, and the numbered error texts.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;

using com.branovik.agent.framework;

using Xunit;

namespace com.branovik.agent.module.LocalResourceModule.Tests
{
    public class LocalResourceTests
    {
        /// <summary>
        /// Builds the task as the agent does, runs it and gives the response
        /// </summary>
        private static DTOResponse Execute(Hashtable task, string serviceId, params string[] nameValues)
        {
            // These two keys are set on every call, while other keys of a reused table stay from
            // earlier runs.
            task[Keys.TASK_ID] = "1";
            task[Keys.SERVICE_ID] = serviceId;
            // Pairs alternate name and value: ("CPU", "_Total") sets task["CPU"] = "_Total".
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                task[nameValues[i]] = nameValues[i + 1];
            }
            return new LocalResource().Execute(new DTORequest(task));
        }

        private static string[] Cooked(DTOResponse response, params string[] expectedNames)
        {
            Assert.Null(response.Error);
            // Checks the names and their order, then returns the values in that same order.
            Assert.Equal(expectedNames, response.Data[0].Cooked.Select(c => c.ScanDetail));
            return response.Data[0].Cooked.Select(c => c.CookedData).ToArray();
        }

        [Fact]
        public void CpuUsageIsAveragedWithThePreviousValueOfTheTask()
        {
            Hashtable task = new Hashtable();
            double usage = double.Parse(Cooked(Execute(task, "111", "CPU", "_Total"), "CPU_USAGE")[0]);
            Assert.InRange(usage, 0, 100);
            Assert.Equal(usage.ToString(), task["PreviousValue"]);

            task["PreviousValue"] = "100";
            // No CPU key is passed here, because "_Total" is still in the table. With
            // PreviousValue 100 and a reading r in 0..100, (100 + r) / 2 stays in 50..100.
            Assert.InRange(double.Parse(Cooked(Execute(task, "111"), "CPU_USAGE")[0]), 50, 100);
        }

        [Fact]
        public void MemoryUsageOfThisMachine()
        {
            double[] values = Cooked(Execute(new Hashtable(), "112"),
                "MEMORY_PHYSICALTOTAL", "MEMORY_PHYSICALUSED", "MEMORY_PHYSICALFREE", "MEMORY_PHYSICALUSAGE",
                "MEMORY_VIRTUALTOTAL", "MEMORY_VIRTUALUSED", "MEMORY_VIRTUALFREE", "MEMORY_VIRTUALUSAGE").Select(double.Parse).ToArray();
            string memTotal = File.ReadAllLines("/proc/meminfo").First(line => line.StartsWith("MemTotal:"));
            // /proc/meminfo gives MemTotal in kB, so the total is expected in kB.
            Assert.Equal(double.Parse(memTotal.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]), values[0]);
            // The physical group is at i = 0 and the virtual group at i = 4. In each, total = used
            // + free, and usage is used/total as a rounded percent, e.g. 3 of 8 gives 38.
            for (int i = 0; i < 8; i += 4)
            {
                Assert.Equal(values[i], values[i + 1] + values[i + 2]);
                Assert.Equal(Math.Round(values[i + 1] / values[i] * 100, 0), values[i + 3]);
            }
        }

        [Fact]
        public void DiskUsageOfAMountedVolume()
        {
            DriveInfo drive = DriveInfo.GetDrives().Last();
            double[] values = Cooked(Execute(new Hashtable(), "113", "volume", drive.Name),
                "DISK_TOTAL", "DISK_USED", "DISK_FREE", "DISK_USAGE").Select(double.Parse).ToArray();
            // Sizes are expected in KiB, by integer division by 1024.
            Assert.Equal(drive.TotalSize / 1024, values[0]);
            Assert.Equal(values[0], values[1] + values[2]);
            // Free space can change between reads, hence the 1% window.
            Assert.InRange(values[2], drive.AvailableFreeSpace / 1024 * 0.99, drive.AvailableFreeSpace / 1024 * 1.01);
            Assert.Equal(Math.Round(values[1] / values[0] * 100, 0), values[3]);

            // The volume is echoed upper-cased, so "q:" shows as "Q:".
            Assert.Equal("205 No volume found for specified input:Q:", Execute(new Hashtable(), "113", "volume", "q:").Error);
        }

        [Fact]
        public void ProcessInformationByName()
        {
            string ownName = Process.GetCurrentProcess().ProcessName + ".exe";
            string[] own = Cooked(Execute(new Hashtable(), "118", "process_name", ownName), "PROCESS_STATUS", "PROCESS_COUNT");
            // Status 1 means a match, and an unknown name gives status and count 0.
            Assert.Equal("1", own[0]);
            Assert.True(int.Parse(own[1]) >= 1);

            Assert.Equal(new[] { "0", "0" }, Cooked(Execute(new Hashtable(), "118", "process_name", "no_such_process_here"), "PROCESS_STATUS", "PROCESS_COUNT"));
        }

        [Fact]
        public void ErrorAnswers()
        {
            // A whitespace-only name counts as blank, and a missing CPU key gives the same 102
            // text.
            Assert.StartsWith("102 ", Execute(new Hashtable(), "111", "CPU", " ").Error);
            Assert.Equal("102 CPU name cannot be blank.", Execute(new Hashtable(), "111").Error);
            Assert.Equal("102 volume cannot be blank.", Execute(new Hashtable(), "113", "volume", " ").Error);
            Assert.Equal("102 process_name cannot be blank.", Execute(new Hashtable(), "118", "process_name", "").Error);
            Assert.Equal("201 Invalid service id", Execute(new Hashtable(), "").Error);
        }
    }
}
