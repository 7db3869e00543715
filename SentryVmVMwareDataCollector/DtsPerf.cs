using System;
using System.Collections.Generic;
using System.Diagnostics.PerformanceData;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// The vSphere counters and groups that Sentry VM publishes, by the counter keys of the ESX
    /// performance manager, and the base counters that its percentage counters are read against.
    /// A base counter's id is its counter's key plus BaseOffset, above every key a host reports.
    /// </summary>
    internal static class DtsPerf
    {
        internal const int BaseOffset = 100000;

        // percentages in hundredths of a percent, read against a base of 10000
        private static readonly int[] cpuUsage = { 2 };                                  // cpu.usage.average
        private static readonly int[] sysCpuPct = { 157 };                               // sys.resourceCpuUsage.average
        private static readonly int[] rescpuPct = { 158, 159, 160, 161, 162, 163, 164, 165, 166 }; // rescpu.act*, run*
        private static readonly int[] memoryUsage = { 24 };                              // mem.usage.average
        private static readonly int[] datastoreUsedPct = { 240 };                        // datastore used, % of capacity
        private static readonly int[] vsanCapacity = { 270 };                            // vsan max capacity

        private static readonly int[] otherCounters =
        {
            6, 12, 14,                      // cpu.usagemhz, cpu.ready, cpu.used
            29, 33, 90, 98,                 // mem.granted, mem.active, mem.swapused, mem.consumed
            125, 130, 131, 133, 134,        // disk.usage, disk.read, disk.write, disk.numberRead, disk.numberWrite
            143, 146, 147,                  // net.usage, net.received, net.transmitted
            155,                            // sys.uptime
            172, 173, 174, 175, 178, 179    // datastore read/write averages and latencies
        };

        private static readonly string[] knownGroups =
        {
            "CPU", "Memory", "Disk", "Network", "System", "Resource group CPU", "Datastore",
            "Storage adapter", "Storage path", "Virtual disk", "Power", "Virtual SAN"
        };

        private static bool In(int[] keys, int counterId)
        {
            return Array.IndexOf(keys, counterId) >= 0;
        }

        internal static bool IsHostCpuUsage(int counterId)
        {
            return In(cpuUsage, counterId);
        }

        internal static bool IsVmCpuUsage(int counterId)
        {
            return In(cpuUsage, counterId);
        }

        internal static bool IsSysCpuPct(int counterId)
        {
            return In(sysCpuPct, counterId);
        }

        internal static bool IsRescpuPct(int counterId)
        {
            return In(rescpuPct, counterId);
        }

        internal static bool IsVmMemoryUsage(int counterId)
        {
            return In(memoryUsage, counterId);
        }

        internal static bool IsHostDatastoreBase(int counterId)
        {
            return In(datastoreUsedPct, counterId);
        }

        internal static bool IsVSANBase(int counterId)
        {
            return In(vsanCapacity, counterId);
        }

        internal static int GetHostCpuBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetVmCpuBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetSysCpuBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetRescpuBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetVmMemoryBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetHostDatastoreBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        internal static int GetVSANBase(int counterId)
        {
            return counterId + BaseOffset;
        }

        /// <summary>True for a counter read against a base: it is published as a fraction.</summary>
        internal static bool HasBase(int counterId)
        {
            return In(cpuUsage, counterId) || In(sysCpuPct, counterId) || In(rescpuPct, counterId) || In(memoryUsage, counterId)
                || In(datastoreUsedPct, counterId) || In(vsanCapacity, counterId);
        }

        internal static bool IsUnKnownCounter(int counterId)
        {
            return !HasBase(counterId) && !In(otherCounters, counterId);
        }

        internal static bool IsUnKnownGroup(string groupLabel)
        {
            return Array.IndexOf(knownGroups, groupLabel) < 0;
        }

        /// <summary>
        /// Disposes of the counter set instances that were not updated in this interval: their
        /// host, guest or datastore is gone.
        /// </summary>
        internal static void DisposeOfStaleInstances(int interval, Dictionary<string, CounterSetInstance> activeInstances,
                                                     Dictionary<string, int> activeInterval)
        {
            List<string> stale = new List<string>();
            foreach (KeyValuePair<string, int> entry in activeInterval)
                if (entry.Value < interval)
                    stale.Add(entry.Key);
            foreach (string key in stale)
            {
                CounterSetInstance instance;
                if (activeInstances.TryGetValue(key, out instance))
                {
                    instance.Dispose();
                    activeInstances.Remove(key);
                }
                activeInterval.Remove(key);
                log.Event(LV.VERY_NOISY, "DisposeOfStaleInstances() removed instance ", key);
            }
        }
    }
}
