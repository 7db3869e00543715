/*
 * Defines plain data holders for a VMware inventory and for the rows built from it. These cover
 * hosts, datastores and virtual machines keyed by ManagedObjectReference, and host-to-datastore
 * pairs with latency figures and per-VM IOPS. VMData bundles the summary, an error string and the
 * pairs. HelperProperties and HTDConnectionItem add WPF dependency properties so that a status and
 * an expanded flag can take part in binding and styling. ManagedObjectReferenceComparer lets
 * references serve as keys in hash-based collections by their Value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SRTM.Controls;
using VimApi;

namespace SRTM
{
    public class VMWareHost
    {
        public String Name { get; set; }
        public ManagedObjectReference MOR { get; set; }
        public HostSystemConnectionState State { get; set; }
        public string Version { get; set; }
        public string Build { get; set; }
        /// <summary>
        /// Held as references, not as VMWareDatastore or VMWareVM objects;
        /// ManagedObjectReferenceComparer matches such references by Value.
        /// </summary>
        public ManagedObjectReference[] Datastores { get; set; }
        public ManagedObjectReference[] VMs { get; set; }
        public HostFileSystemMountInfo[] Mounts { get; set; }
        public HostMultipathInfoLogicalUnit[] Luns { get; set; }
        public ScsiLun[] ScsiLuns { get; set; }

        public VMWareHost() { }
    }

    public class VMWareDatastore
    {
        public String Name { get; set; }
        public ManagedObjectReference MOR { get; set; }
        public String Type { get; set; }
        public String UUID { get; set; }
        public String Version { get; set; }
        public ManagedObjectReference[] VMs { get; set; }

        public VMWareDatastore() { }
    }

    public class VMWareVM
    {
        public String Name { get; set; }
        public ManagedObjectReference MOR { get; set; }
        public String UUID { get; set; }
        public VirtualMachineConnectionState ConnectionState { get; set; }
        public VirtualMachinePowerState PowerState { get; set; }
        public ManagedObjectReference[] Datastores { get; set; }

        public VMWareVM() {}
    }

    /// <summary>
    /// Extends PerfMetricId with an entity reference and one long value.
    /// </summary>
    public class PerfMetric : PerfMetricId
    {
        public ManagedObjectReference Entity { get; set; }
        public long Value { get; set; }
    }

    /// <summary>
    /// Joins one host with one datastore and carries the type, perf figures and VM data for that
    /// pair.
    /// </summary>
    public class HostToDatastore
    {
        public VMWareHost Host { get; set; }
        public VMWareDatastore Datastore { get; set; }
        public String Type { get; set; }
        public DatastorePerfInfo PerfInfo { get; set; }
        public ManagedObjectReference[] VMs { get; set; }

        public List<VMPerfInfo> VMPerfInfos { get; set; }
    }


    /// <summary>
    /// A new instance has Initialized false and all three latencies at 0.
    /// </summary>
    public class DatastorePerfInfo
    {
        public bool Initialized { get; set; }
        public long Latency { get; set; }
        public long DeviceLatency { get; set; }
        public long KernelLatency { get; set; }
    }

    public class VMPerfInfo
    {
        public String Name { get; set; }
        public long IOPS { get; set; }
        public String ConnectionState { get; set; }
        public String PowerState { get; set; }
    }

    public class ServerInfo
    {
        public String Description { get; set; }
        public String Type { get; set; }

        public int HostsCount { get; set; }
        public int VMsCount { get; set; }
        public int DatastoresCount { get; set; }
        public int HTDCount { get; set; }
    }

    public class VMData
    {
        public ServerInfo ServerInfo { get; set; }
        public string Error { get; set; }
        public List<HostToDatastore> HTDConnections { get; set; }
    }

    public class ConnectionInfo
    {
        public string IP { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public PromptCredentialsResult ProxyCredentials { get; set; }
    }

    class ManagedObjectReferenceComparer : IEqualityComparer<ManagedObjectReference>
    {
        /// <summary>
        /// Two references are equal when both are null, when they are the same object, or when
        /// their Value strings are equal; no other field of the reference is compared.
        /// </summary>
        public bool Equals(ManagedObjectReference x, ManagedObjectReference y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;
            return string.Equals(x.Value, y.Value);
        }
        public int GetHashCode(ManagedObjectReference mor)
        {
            // Hashes the same Value that Equals compares, so equal references land in the same
            // bucket; null hashes to 0.
            if (ReferenceEquals(mor, null)) return 0;
            return mor.Value.GetHashCode();
        }
    }

    public class TestConnectionResult
    {
        public bool Connected { get; set; }
        public string Message { get; set; }
    }

    public static class HelperProperties
    {
        /// <summary>
        /// The static Get and Set pair is what lets the attached Status property be used from XAML.
        /// </summary>
        public static Status GetStatus(DependencyObject obj)
        {
            return (Status)obj.GetValue(StatusProperty);
        }

        public static void SetStatus(DependencyObject obj, Status value)
        {
            obj.SetValue(StatusProperty, value);
        }

        // Using a DependencyProperty as the backing store for Status.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.RegisterAttached("Status", typeof(Status), typeof(HelperProperties), new FrameworkPropertyMetadata(Status.Unknown, FrameworkPropertyMetadataOptions.AffectsRender));
    }

    /// <summary>
    /// Of its members, only IsItemExpanded is a dependency property; the rest are auto-properties,
    /// so changing them after binding raises no notification.
    /// </summary>
    public class HTDConnectionItem : DependencyObject
    {

        public string ID { get; set; }
        public string Status { get; set; }
        public string HostName { get; set; }
        public string DatastoreName { get; set; }
        public string Type { get; set; }
        public long Latency { get; set; }
        public string ErrorString { get; set; }
        public string LatencyString { get; set; }
        public string DeviceLatency { get; set; }
        public string KernelLatency { get; set; }

        public bool HasItems { get; set; }
        public List<VMItem> Items { get; set; }

        public String Description { get; set; }

        public bool IsItemExpanded
        {
            get { return (bool) GetValue(IsItemExpandedProperty); }
            set { SetValue(IsItemExpandedProperty, value); }
        }

        /// <summary>
        /// UIPropertyMetadata with no arguments gives the default false, so a new item reports
        /// IsItemExpanded as false.
        /// </summary>
        public static readonly DependencyProperty IsItemExpandedProperty =
            DependencyProperty.Register("IsItemExpanded", typeof (bool), typeof (HTDConnectionItem),
                new UIPropertyMetadata());


    }

    public class VMItem
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
