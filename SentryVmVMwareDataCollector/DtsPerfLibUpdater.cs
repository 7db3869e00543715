using System;
using System.Collections.Generic;
using System.Diagnostics.PerformanceData;
using System.Security.Cryptography;
using System.Text;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Publishes each interval's values as performance counters: one counter set per object type
    /// and counter group ("VMware.Host cpu"), one instance per host, guest or resource and vSphere
    /// instance, one counter per vSphere counter key (and base counter) of the group.
    /// </summary>
    internal static class DtsPerfLibUpdater
    {
        private static readonly Guid providerGuid = new Guid("5d1b8f3c-7a0e-4c9b-9a53-0f4d3e6b2a11");
        private static readonly Dictionary<string, CounterSet> counterSets = new Dictionary<string, CounterSet>();

        /// <summary>A host or resource pool value: the instance is the host's name and the vSphere instance.</summary>
        internal static void UpdateCounterSetCounter(EsxHostDataCollector collector, string objectType, string hostName, string group,
            int counterId, string instance, long value, Dictionary<string, CounterSetInstance> activeInstances, Dictionary<string, int> activeInterval)
        {
            Update(collector, objectType, group, InstanceName(hostName, instance), counterId, value, activeInstances, activeInterval);
        }

        /// <summary>A guest's value: the instance is the guest's name and the vSphere instance.</summary>
        internal static void UpdateCounterSetCounter(EsxHostDataCollector collector, string objectType, string hostName, string guest, string group,
            int counterId, string instance, long value, Dictionary<string, CounterSetInstance> activeInstances, Dictionary<string, int> activeInterval)
        {
            Update(collector, objectType, group, InstanceName(guest, instance), counterId, value, activeInstances, activeInterval);
        }

        private static string InstanceName(string owner, string instance)
        {
            return String.IsNullOrEmpty(instance) ? owner : owner + "/" + instance;
        }

        private static void Update(EsxHostDataCollector collector, string objectType, string group, string instanceName, int counterId, long value,
            Dictionary<string, CounterSetInstance> activeInstances, Dictionary<string, int> activeInterval)
        {
            string key = objectType + "|" + group + "|" + instanceName;
            CounterSetInstance instance;
            if (!activeInstances.TryGetValue(key, out instance))
            {
                instance = GetCounterSet(collector, objectType, group).CreateCounterSetInstance(instanceName);
                activeInstances[key] = instance;
            }
            activeInterval[key] = collector.GetIntervalNumber();
            CounterData counter = instance.Counters[counterId];
            if (counter == null)
            {
                log.Event(LV.VERY_NOISY, "UpdateCounterSetCounter() no counter " + counterId + " in ", key);
                return;
            }
            counter.RawValue = value;
        }

        /// <summary>
        /// The group's counter set, made on first use with a counter for each of the host's counter
        /// keys in the group: a fraction with its base for percentages, raw data otherwise.
        /// </summary>
        private static CounterSet GetCounterSet(EsxHostDataCollector collector, string objectType, string group)
        {
            string name = objectType + " " + group;
            lock (counterSets)
            {
                CounterSet set;
                if (counterSets.TryGetValue(name, out set))
                    return set;
                byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(name));
                set = new CounterSet(providerGuid, new Guid(hash), CounterSetInstanceType.Multiple);
                foreach (KeyValuePair<int, string> counter in collector.PerfById)
                {
                    if (counter.Value != group)
                        continue;
                    if (DtsPerf.HasBase(counter.Key))
                    {
                        set.AddCounter(counter.Key, CounterType.RawFraction64);
                        set.AddCounter(counter.Key + DtsPerf.BaseOffset, CounterType.RawBase64);
                    }
                    else
                        set.AddCounter(counter.Key, CounterType.RawData64);
                }
                counterSets[name] = set;
                return set;
            }
        }
    }
}
