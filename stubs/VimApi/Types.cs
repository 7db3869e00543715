// Stand-in for the vSphere web-service proxy: the data object types, with the fields that the
// callers read and write (see VimService.cs).
using System;

namespace VimApi
{
    public class ManagedObjectReference
    {
        public string type;
        public string Value;
    }

    public class AboutInfo
    {
        public string name, fullName, vendor, version, build, osType, productLineId, apiType, apiVersion;
    }

    public class ServiceContent
    {
        public AboutInfo about;
        public ManagedObjectReference rootFolder, propertyCollector, sessionManager, perfManager, extensionManager;
    }

    public class UserSession
    {
        public string key, userName, fullName;
        public DateTime loginTime;
    }

    public class Extension
    {
        public string key, version;
    }

    public class DynamicProperty
    {
        public string name;
        public object val;
    }

    public class ObjectContent
    {
        public ManagedObjectReference obj;
        public DynamicProperty[] propSet;
    }

    public class PropertySpec
    {
        public string type;
        public bool all;
        public bool allSpecified;
        public string[] pathSet;
    }

    public class SelectionSpec
    {
        public string name;
    }

    public class TraversalSpec : SelectionSpec
    {
        public string type;
        public string path;
        public bool skip;
        public bool skipSpecified;
        public SelectionSpec[] selectSet;
    }

    public class ObjectSpec
    {
        public ManagedObjectReference obj;
        public bool skip;
        public bool skipSpecified;
        public SelectionSpec[] selectSet;
    }

    public class PropertyFilterSpec
    {
        public PropertySpec[] propSet;
        public ObjectSpec[] objectSet;
    }

    public enum TaskInfoState { queued, running, success, error }

    public class VirtualMachineSnapshotTree
    {
        public ManagedObjectReference snapshot, vm;
        public string name, description;
        public int id;
        public DateTime createTime;
        public VirtualMachineSnapshotTree[] childSnapshotList;
    }

    public class VirtualMachineSnapshotInfo
    {
        public ManagedObjectReference currentSnapshot;
        public VirtualMachineSnapshotTree[] rootSnapshotList;
    }

    public class VirtualMachineFileLayoutDiskLayout
    {
        public int key;
        public string[] diskFile;
    }

    public class VirtualMachineFileLayoutSnapshotLayout
    {
        public ManagedObjectReference key;
        public string[] snapshotFile;
    }

    public class VirtualMachineFileLayout
    {
        public string[] configFile, logFile;
        public VirtualMachineFileLayoutDiskLayout[] disk;
        public VirtualMachineFileLayoutSnapshotLayout[] snapshot;
    }

    public class VirtualMachineFileInfo
    {
        public string vmPathName, logDirectory;
    }

    public class VirtualMachineConfigInfo
    {
        public string name, guestFullName, version, uuid;
        public bool template;
        public VirtualMachineFileInfo files;
    }
}

namespace VimApi
{
    public class Description
    {
        public string label, summary;
    }

    public class ElementDescription : Description
    {
        public string key;
    }

    public enum PerfSummaryType { average, maximum, minimum, latest, summation, none }

    public enum PerfStatsType { absolute, delta, rate }

    public class PerfCounterInfo
    {
        public int key;
        public ElementDescription nameInfo, groupInfo, unitInfo;
        public PerfSummaryType rollupType;
        public PerfStatsType statsType;
        public int level;
    }

    public class PerfMetricId
    {
        public int counterId;
        public string instance;
    }

    public class PerfQuerySpec
    {
        public ManagedObjectReference entity;
        public DateTime startTime, endTime;
        public bool startTimeSpecified, endTimeSpecified;
        public int maxSample, intervalId;
        public bool maxSampleSpecified, intervalIdSpecified;
        public PerfMetricId[] metricId;
        public string format;
    }

    public class PerfSampleInfo
    {
        public DateTime timestamp;
        public int interval;
    }

    public class PerfEntityMetricBase
    {
        public ManagedObjectReference entity;
    }

    public class PerfMetricSeries
    {
        public PerfMetricId id;
    }

    public class PerfMetricIntSeries : PerfMetricSeries
    {
        public long[] value;
    }

    public class PerfEntityMetric : PerfEntityMetricBase
    {
        public PerfSampleInfo[] sampleInfo;
        public PerfMetricSeries[] value;
    }

    public class PerfMetricSeriesCSV : PerfMetricSeries
    {
        public string value;
    }

    public class PerfEntityMetricCSV : PerfEntityMetricBase
    {
        public string sampleInfoCSV;
        public PerfMetricSeriesCSV[] value;
    }

    public class PerfProviderSummary
    {
        public ManagedObjectReference entity;
        public bool currentSupported, summarySupported;
        public int refreshRate;
        public bool refreshRateSpecified;
    }
}

namespace VimApi
{
    public class DatastoreInfo
    {
        public string name, url;
        public long freeSpace;
    }

    public class HostFileSystemVolume
    {
        public string type, name;
        public long capacity;
    }

    public class HostVmfsVolume : HostFileSystemVolume
    {
        public string uuid, version;
        public HostScsiDiskPartition[] extent;
    }

    public class VmfsDatastoreInfo : DatastoreInfo
    {
        public HostVmfsVolume vmfs;
    }
}

namespace VimApi
{
    public enum HostSystemConnectionState { connected, notResponding, disconnected }

    public enum VirtualMachineConnectionState { connected, disconnected, orphaned, inaccessible, invalid }

    public enum VirtualMachinePowerState { poweredOff, poweredOn, suspended }

    public class HostMountInfo
    {
        public string path;
    }

    public class HostFileSystemMountInfo
    {
        public HostMountInfo mountInfo;
        public HostFileSystemVolume volume;
    }

    public class HostScsiDiskPartition
    {
        public string diskName;
        public int partition;
    }

    public class HostNasVolume : HostFileSystemVolume
    {
        public string remotePath;
    }

    public class ScsiLun
    {
        public string key, uuid, canonicalName;
    }

    public class HostTargetTransport
    {
    }

    /// <summary>
    /// This stub leaves the class empty, but in vSphere it carries the port and node world wide
    /// names. ReadObject fills only the fields a type declares, so inventory elements of those
    /// names are skipped.
    /// </summary>
    public class HostFibreChannelTargetTransport : HostTargetTransport
    {
    }

    public class HostParallelScsiTargetTransport : HostTargetTransport
    {
    }

    /// <summary>
    /// This stub leaves the class empty, but in vSphere it carries the target's iSCSI name, alias
    /// and address. ReadObject reads none of these from the inventory file.
    /// </summary>
    public class HostInternetScsiTargetTransport : HostTargetTransport
    {
    }

    public class HostMultipathInfoPath
    {
        public string key, name, adapter, lun;
        public HostTargetTransport transport;
    }

    public class HostMultipathInfoLogicalUnit
    {
        public string key, id, lun;
        public HostMultipathInfoPath[] path;
    }
}
