// Stand-in for System.Diagnostics.PerformanceData, the Windows performance counter provider API
// (in the .NET Framework's System.Core, which Mono's lacks): the members that the Sentry VM collector
// calls. Counter sets, their instances and the counters' values live in this process's memory.
using System;
using System.Collections.Generic;

namespace System.Diagnostics.PerformanceData
{
    public enum CounterSetInstanceType { Single, Multiple, GlobalAggregate, GlobalAggregateWithHistory, MultipleAggregate, InstanceAggregate }

    public enum CounterType { RawData32, RawData64, RawDataHex32, RawDataHex64, RawFraction32, RawFraction64, RawBase32, RawBase64, Delta32, Delta64 }

    public class CounterSet : IDisposable
    {
        internal readonly Dictionary<int, CounterType> counters = new Dictionary<int, CounterType>();
        bool instancesCreated;

        public CounterSet(Guid providerGuid, Guid counterSetGuid, CounterSetInstanceType instanceType)
        {
        }

        public void AddCounter(int counterId, CounterType counterType)
        {
            if (instancesCreated)
                throw new InvalidOperationException("Counters cannot be added once instances exist.");
            counters.Add(counterId, counterType);
        }

        public CounterSetInstance CreateCounterSetInstance(string instanceName)
        {
            if (instanceName == null)
                throw new ArgumentNullException(nameof(instanceName));
            instancesCreated = true;
            return new CounterSetInstance(this);
        }

        public void Dispose()
        {
        }
    }

    public sealed class CounterSetInstance : IDisposable
    {
        internal CounterSetInstance(CounterSet set)
        {
            Counters = new CounterSetInstanceCounterDataSet(set);
        }

        public CounterSetInstanceCounterDataSet Counters { get; }

        public void Dispose()
        {
        }
    }

    public sealed class CounterSetInstanceCounterDataSet
    {
        readonly Dictionary<int, CounterData> data = new Dictionary<int, CounterData>();

        internal CounterSetInstanceCounterDataSet(CounterSet set)
        {
            foreach (int id in set.counters.Keys)
                data[id] = new CounterData();
        }

        /// <summary>The counter of that id, or null when the counter set has none.</summary>
        public CounterData this[int counterId]
        {
            get
            {
                CounterData counter;
                return data.TryGetValue(counterId, out counter) ? counter : null;
            }
        }
    }

    public sealed class CounterData
    {
        public long RawValue { get; set; }
    }
}
