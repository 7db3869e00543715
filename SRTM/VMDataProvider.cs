/*
 * Gathers storage latency between hosts and datastores, plus datastore IOPS for each VM, from a
 * VimApi SDK endpoint and returns them as VMData. GetData connects and checks the server version,
 * and it builds the counter catalog once per instance. It then loads hosts and VMs, then the
 * datastores those hosts reference, and derives NFS datastore UUIDs from host mount paths.
 * GetPerformanceInfo turns host counter values into HostToDatastore links keyed by datastore UUID,
 * adds IOPS from powered-on VMs, and sorts the results. A SoapException in that step is returned
 * as the Error text, while other failures are logged and rethrown; the connection is closed in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;

using VimApi;
namespace SRTM
{
public class VMDataProvider
	{
		private const string LogContext = "VMDataProvider";
		private const string WebServiceFormat = "https://{0}/sdk";

		/// <summary>
		/// The leading entry equals the object type that InitObjects dispatches on, and InitHost
		/// reads the remaining property paths by name.
		/// </summary>
		private static readonly string[] HostProps = {
			"HostSystem",
			"name", 
			"config.product.version",
			"config.product.build",
			"runtime.connectionState",
			"datastore",
			"vm",
			"config.fileSystemVolume.mountInfo",
			"config.storageDevice.scsiLun",
			"config.storageDevice.multipathInfo.lun"
		};

		/// <summary>
		/// These are fetched only for the datastore references collected from hosts; "info" yields
		/// a UUID in InitDatastore only for VMFS datastores.
		/// </summary>
		private static readonly string[] DatastoreProps = { "info", "summary.name", "summary.type", "vm" };

		private static readonly string[] VMProps = {
			"VirtualMachine",
			"name", 
			"config.uuid", 
			"runtime.connectionState",
			"runtime.powerState",
			"datastore"
		};

		/// <summary>
		/// Each entry is compared with "group.name.rollup" built from the server's counters in
		/// CreatePerfMetrics, and SplitHostPerformanceByDatastores switches on the same strings.
		/// </summary>
		private static readonly string[] HostCounters = {
			"datastore.totalReadLatency.average",
			"datastore.totalWriteLatency.average",
			"disk.deviceReadLatency.average",
			"disk.deviceWriteLatency.average",
			"disk.kernelReadLatency.average",
			"disk.kernelWriteLatency.average"
		};

		/// <summary>
		/// Values of both counters are added into one VMPerfInfo.IOPS per VM and datastore link.
		/// </summary>
		private static readonly string[] VMCounters = {
			"datastore.numberReadAveraged.average",
			"datastore.numberWriteAveraged.average",
		};

		/// <summary>
		/// This is static so CancelTestConnection can reach the connection that TestConnection is
		/// using; each TestConnection call replaces it for every instance.
		/// </summary>
		private static SvcConnection SvcTestConnection;

		/// <summary>
		/// Set when the performance query throws SoapException; GetData then reports
		/// noPerfMetricsError instead of throwing.
		/// </summary>
		private bool noPerfMetrics;
		/// <summary>
		/// Makes Connect rewrite Connection.IP only on the first connection of this instance.
		/// </summary>
		private bool ipAddressValidated;
		private SvcConnection connection;
		private VimApi.ServiceContent sic;
		private ServiceUtil util;

		/// <summary>
		/// Built once by CreatePerfMetrics and reused by later GetData calls, because _perfMetrics
		/// stays non-null after the first call.
		/// </summary>
		private List<VimApi.PerfMetricId> _hostMetricIds;
		private List<VimApi.PerfMetricId> _vmMetricIds;
		private List<HostToDatastore> _hostToDatastores;
		/// <summary>
		/// Maps a counter key to its info so that returned values, which carry only counterId, can
		/// be decoded back into metric names.
		/// </summary>
		private Dictionary<int, VimApi.PerfCounterInfo> _perfMetrics;

		private string noPerfMetricsError = "No metrics specified";
		/// <summary>
		/// Used wherever references from separate responses are matched: in Union, Intersect and
		/// Contains.
		/// </summary>
		private ManagedObjectReferenceComparer morComparer = new ManagedObjectReferenceComparer();

		public ConnectionInfo Connection { get; set; }

		/// <summary>
		/// Runs on every GetData call, so counts and links from an earlier call do not carry over.
		/// </summary>
		private void CreateObjects()
		{
            _hosts = new Dictionary<string, VMWareHost>();
			_vms = new Dictionary<string, VMWareVM>();
			_datastores = new Dictionary<string, VMWareDatastore>();

            _hostToDatastores = new List<HostToDatastore>();
		}

		private void DestroyObjects()
		{
		}

		/// <summary>
		/// Objects of other types are ignored. Because Dictionary.Add is used, the same reference
		/// value appearing twice throws ArgumentException.
		/// </summary>
		private void InitObjects(VimApi.ObjectContent[] objects)
		{
            foreach (VimApi.ObjectContent objectContent in objects)
			{
				switch (objectContent.obj.type)
				{
					case "HostSystem":
						VMWareHost host = InitHost(objectContent);
                        _hosts.Add(objectContent.obj.Value, host);
						break;

					case "VirtualMachine":
						VMWareVM vm = InitVM(objectContent);
						_vms.Add(objectContent.obj.Value, vm);
                        break;

					case "Datastore":
						VMWareDatastore datastore = InitDatastore(objectContent);
						_datastores.Add(objectContent.obj.Value, datastore);
						break;
				}
			}
		}

		/// <summary>
		/// The union drops repeats, so if two hosts both list datastore ds-1, the result holds ds-1
		/// once.
		/// </summary>
		private VimApi.ManagedObjectReference[] GetDatastoresMORs(VimApi.ObjectContent[] objects)
		{
			IEnumerable<VimApi.ManagedObjectReference> datastores = Enumerable.Empty<VimApi.ManagedObjectReference>();
			foreach (VimApi.ObjectContent objectContent in objects)
			{
				if (objectContent.obj.type == "HostSystem")
				{
					IEnumerable<VimApi.ManagedObjectReference> tmp = objectContent.propSet.Where(ps => ps.name == "datastore")
						.Select(ps => ps.val as VimApi.ManagedObjectReference[]).FirstOrDefault();

					// A host that reports no datastore property (no storage yet) adds none.
					datastores = datastores.Union(tmp ?? Enumerable.Empty<VimApi.ManagedObjectReference>(), morComparer);
				}
			}

			return datastores.ToArray();
		}

		/// <summary>
		/// NFS datastores get no UUID from their info property, so one is taken from the mount path
		/// on the first host that mounts a volume of the same name. This must run after both
		/// InitObjects passes, because it needs hosts and datastores.
		/// </summary>
		private void FillNFSDatastoresUUIDs()
		{
            foreach (VMWareDatastore datastore in _datastores.Values)
			{
                if (string.IsNullOrEmpty(datastore.UUID) && datastore.Type == "NFS")
				{
                    var hosts = _hosts.Values.Where(h => h.Datastores.Contains(datastore.MOR, morComparer));

					foreach (VMWareHost host in hosts)
					{
						string uuid = GetNFSDatastoreIdByName(host, datastore.Name);
						if (!string.IsNullOrEmpty(uuid))
						{
							datastore.UUID = uuid;
							break;
						}
					}
				}
			}
		}

        Dictionary<string, VMWareHost> _hosts;

        Dictionary<string, VMWareVM> _vms;

        Dictionary<string, VMWareDatastore> _datastores;

		/// <summary>
		/// Each call creates a new connection, util and sic, and later steps use all three. On
		/// failure it logs and rethrows, so it never returns false.
		/// </summary>
		private bool Connect()
		{
			bool result = false;
			try
			{
				connection = new SvcConnection("ServiceInstance");
				if (!ipAddressValidated)
				{
					// ValidateIPAddress changes Connection.IP in place, which the following
					// Connect call then uses.
					ValidateIPAddress(Connection);
					ipAddressValidated = true;
				}
				connection.ProxyCredentials = Connection.ProxyCredentials;
				connection.Connect(String.Format(WebServiceFormat, Connection.IP), Connection.UserName, Connection.Password);
				util = new ServiceUtil(connection);
				sic = connection.Service.RetrieveServiceContent(new VimApi.ManagedObjectReference()
				{
					type = "ServiceInstance",
					Value = "ServiceInstance"
				});
				result = true;
			}
			catch (Exception)
			{
				Logging.Instance.Error(LogContext, string.Format("Connection to {0} failed", Connection.IP));
				throw;
			}

			return result;
		}

		private static void ValidateIPAddress(ConnectionInfo connection)
		{
			IPAddress address = null;
			if (IPAddress.TryParse(connection.IP, out address) && address.AddressFamily == AddressFamily.InterNetworkV6 && !Regex.IsMatch(connection.IP, "^\\[.*\\]"))
			{
				connection.IP = string.Format("[{0}]", connection.IP);
			}
		}

		/// <summary>
		/// Order matters: the version check needs sic from Connect, the datastore query needs the
		/// host objects, and FillNFSDatastoresUUIDs and GetPerformanceInfo need all three
		/// dictionaries.
		/// </summary>
		public VMData GetData()
		{
			if (Connect())
			{
				try
				{
					try
					{
						ValidateVersion();

						// The counter catalog is fetched only on the first call of this instance.
						if (_perfMetrics == null)
							CreatePerfMetrics();

						VimApi.ObjectContent[] objects = null;

                        CreateObjects();

                        // The first pass starts at the root folder and returns host and VM
                        // objects.
                        objects = util.GetContentsRecursively(
										sic.propertyCollector,             //  Property collector MOR
										null,                              //  Use root folder
										new[] { HostProps, VMProps },      //  List of properties to retrieve
								  true);

                        InitObjects(objects);
						
						// Datastores are queried second because their references come from each
						// host's datastore property.
						objects = util.GetObjectsProperties(null, GetDatastoresMORs(objects), DatastoreProps);
                       
						InitObjects(objects);

						FillNFSDatastoresUUIDs();

						try 
						{  
							// Reset on each call so an earlier performance failure does not stay
							// in the result.
							noPerfMetrics = false;
							GetPerformanceInfo();
						}
						catch (SoapException)
						{
							noPerfMetrics = true;
						}
					}
					catch (Exception ex)
					{
						Logging.Instance.Error(LogContext, string.Format("Error {0}", ex.Message));
						throw;
					}
				}
				finally
				{
					// Disconnect runs even when a step throws, and the exception then passes on to
					// the caller.
					connection.Disconnect();
				}
			}

            // Reached only when no exception escaped; ServerInfo counts reflect this call's
            // freshly created collections.
            return new VMData
			{
				HTDConnections = _hostToDatastores,
				Error = noPerfMetrics ? noPerfMetricsError : null,
				ServerInfo = new ServerInfo
				{
					Type = sic.about.apiType,
					Description = sic.about.fullName,
					HostsCount = _hosts.Count,
					VMsCount = _vms.Count,
					DatastoresCount = _datastores.Count,
					HTDCount = _hostToDatastores.Count
				}
			};
		}

		/// <summary>
		/// Acts on the connection created by the latest Connect; before the first call it does
		/// nothing.
		/// </summary>
		public void CancelGetData()
		{
			if (connection != null)
			{
				connection.CancelTask();
			}
		}

		/// <summary>
		/// Versions are compared as strings character by character: "4.1.0" against "3.5.0" passes
		/// because '4' follows '3'. apiType values other than these two are not checked.
		/// </summary>
		private void ValidateVersion()
		{
			Logging.Instance.Info(LogContext, string.Format("{0} {1}.{2} ", sic.about.apiType, sic.about.version, sic.about.build));
			if (sic.about.apiType == "HostAgent")
			{
				if (String.Compare(sic.about.version, "3.5.0") < 0)
				{
					throw new Exception("Unsupported ESX version.\r\nOnly versions 3.5.0 and higher are supported");
				}
			}
			else if (sic.about.apiType == "VirtualCenter")
			{
				if (String.Compare(sic.about.version, "4.0.0") < 0)
				{
					throw new Exception("Unsupported vCenter version.");	
				}
			}
		}

		/// <summary>
		/// Returns true only when Connect succeeded. Any exception, including one from Disconnect,
		/// is handed back through exp instead of being thrown. info.IP may be rewritten with
		/// brackets.
		/// </summary>
		public static bool TestConnection(ConnectionInfo info, out Exception exp)
		{
			exp = null;
			bool result = false;
			SvcTestConnection = new SvcConnection("ServiceInstance");
			try
			{
				try
				{
					ValidateIPAddress(info);
					SvcTestConnection.ProxyCredentials = info.ProxyCredentials;
					SvcTestConnection.Connect(String.Format(WebServiceFormat, info.IP), info.UserName, info.Password);
					result = true;
				}
				finally
				{
					SvcTestConnection.Disconnect();
				}
			}
			catch (Exception e)
			{
				exp = e;
			}

			return result;
		}

		public static void CancelTestConnection()
		{
			if (SvcTestConnection != null)
			{
				SvcTestConnection.CancelTask();
			}
		}

		/// <summary>
		/// The link's VMs are the ones listed by both sides: host VMs {vm-1, vm-2} and datastore
		/// VMs {vm-2, vm-3} give {vm-2}.
		/// </summary>
		private HostToDatastore CreateHTDConnection(VMWareHost host, VMWareDatastore datastore, string type, DatastorePerfInfo perf)
		{
			return new HostToDatastore
			{
				Host = host,
				Datastore = datastore,
				Type = type,
				PerfInfo = perf,
				VMs = host.VMs.Intersect(datastore.VMs, morComparer).ToArray(),
				VMPerfInfos = new List<VMPerfInfo>()
			};
		}

		/// <summary>
		/// The plain Exception thrown for an empty host metric list is not a SoapException, so
		/// GetData logs it and rethrows.
		/// </summary>
		private void GetPerformanceInfo()
		{
			if (_hostMetricIds.Count == 0)
				throw new Exception("No performance metrics available.");

			// Only connected hosts with a version string of at least "3.5.0" are queried.
			var hostIds = _hosts.Values.Where(host => host.State == VimApi.HostSystemConnectionState.connected
													&& String.Compare(host.Version, "3.5.0") >= 0)
				.Select(host => host.MOR).ToArray();

			Logging.Instance.Info(LogContext, String.Format("Getting performance for {0} connected hosts", hostIds.Length));

			if (hostIds.Length > 0)
			{
				List<PerfMetric> hp = GetPerformance(connection, sic.perfManager, _hostMetricIds, hostIds);

				// Hosts are taken from the returned metrics, so a host with no values gets no
				// links.
				IEnumerable<string> hosts = hp.Select(pm => pm.Entity.Value).Distinct();

				foreach (string id in hosts)
				{
                    VMWareHost host = _hosts[id];

					List<PerfMetric> hostPerfMetrics = hp.Where(pm => pm.Entity.Value == id).Select(pm => pm).ToList();

					Dictionary<string, DatastorePerfInfo> hpi = SplitHostPerformanceByDatastores(host, hostPerfMetrics);

					foreach (string uuid in hpi.Keys)
					{
						// Per-host keys are datastore UUIDs; a UUID that matches no loaded
						// datastore gets no link.
						VMWareDatastore datastore = _datastores.Values.Where(ds => ds.UUID == uuid).Select(ds => ds).FirstOrDefault();
						if (datastore != null)
						{
                            // Set connection type - iSCSI, SCSI, FC or VMFS or NFS
                            string connType = datastore.Type;
                            // Only VMFS is refined by looking at the LUN's transport; NFS and
                            // other types keep their summary type.
                            if (connType == "VMFS")  
                                connType = GetVMFSDatastoreType(host, uuid, connType);                            

							HostToDatastore hd = CreateHTDConnection(host, datastore, connType, hpi[uuid]);
							_hostToDatastores.Add(hd);
							Logging.Instance.Info(LogContext, String.Format("HTD {0} -> {1} : {2} ms", hd.Host.Name, hd.Datastore.Name, hd.PerfInfo.Latency));
							Logging.Instance.Info(LogContext, String.Format("Type {0}  DeviceLatency {1} ms  KernelLatency {2} ms", hd.Type, hd.PerfInfo.DeviceLatency, hd.PerfInfo.KernelLatency));
						}
					}
				}

				Logging.Instance.Info(LogContext, String.Format("HTD count : {0}", _hostToDatastores.Count));
				
				if (_hostToDatastores.Count > 0)
				{
					// These are candidate VMs, the ones on any link, before filtering to connected
					// and powered-on VMs.
					IEnumerable<VimApi.ManagedObjectReference> vmIds = Enumerable.Empty<VimApi.ManagedObjectReference>();
					foreach (HostToDatastore htd in _hostToDatastores)
					{
						vmIds = vmIds.Union(htd.VMs);
					}

                    IEnumerable<VimApi.ManagedObjectReference> tmp =
						_vms.Values.Where(vm => vm.ConnectionState == VimApi.VirtualMachineConnectionState.connected &&
													vm.PowerState == VimApi.VirtualMachinePowerState.poweredOn)
						.Select(vm => vm.MOR);

					vmIds = vmIds.Intersect(tmp, morComparer);

					Logging.Instance.Info(LogContext, String.Format("Getting performance for {0} connected vms", vmIds.Count()));

					if (vmIds.Count() > 0)
					{
						List<PerfMetric> performanceObjects = GetPerformance(connection, sic.perfManager, _vmMetricIds, vmIds.ToArray());

						foreach (PerfMetric perfMetric in performanceObjects)
						{
                            // A VM counter is assigned to the link whose VM list contains the VM
                            // and whose datastore UUID equals the counter instance.
                            HostToDatastore htd = _hostToDatastores.Where(h => h.VMs.Contains(perfMetric.Entity, morComparer)
                                                                            && h.Datastore.UUID == perfMetric.instance).Select(h => h).FirstOrDefault();

							IEnumerable<VMWareVM> vms = _vms.Values.Where(vm => vm.MOR.Value == perfMetric.Entity.Value);

                            var tempName = vms.Select(vm => vm).FirstOrDefault();

							if (htd != null)
							{
								// Entries are matched by VM name, so the read and write counters
								// for one VM accumulate into a single IOPS value.
								IEnumerable<VMPerfInfo> vmInfos = htd.VMPerfInfos.Where(pi => pi.Name == tempName.Name).Select(pi => pi);

								VMPerfInfo vmInfo = vmInfos.FirstOrDefault();
								if (vmInfo == null) 
								{ 
									vmInfo = new VMPerfInfo
									{
										Name = tempName.Name,
										ConnectionState = tempName.ConnectionState.ToString(),
										PowerState = tempName.PowerState.ToString()
									};
									htd.VMPerfInfos.Add(vmInfo);
								}

								vmInfo.IOPS += perfMetric.Value;
							}
						}
					}
				}

				// Links are sorted by descending Latency, and the VMs within each link by
				// descending IOPS.
				_hostToDatastores.Sort((obj1, obj2) => obj2.PerfInfo.Latency.CompareTo(obj1.PerfInfo.Latency));
				foreach (HostToDatastore hd in _hostToDatastores)
					hd.VMPerfInfos.Sort((obj1, obj2) => obj2.IOPS.CompareTo(obj1.IOPS));
			}
		}

		/// <summary>
		/// The search goes from datastore UUID to the first extent's disk, then from that disk's
		/// canonical name to the LUN uuid, then to the multipath LUN's first path transport. Any
		/// missing step returns the type passed in.
		/// </summary>
		private string GetVMFSDatastoreType(VMWareHost host, string uuid, string type)
		{
			// Determinate disk for connection type detection
			string id = GetDiskIdByDatastoreId(host, uuid);
			if (!string.IsNullOrEmpty(id))
			{
				if (host.ScsiLuns != null)
				{
					string lunId = host.ScsiLuns.Where(l => l.canonicalName == id).Select(l => l.uuid)
						.FirstOrDefault();
					if (!string.IsNullOrEmpty(lunId))
					{
						VimApi.HostTargetTransport transport = host.Luns.Where(l => l.id == lunId)
							.Select(l => l.path.First().transport).FirstOrDefault();
						if (transport is VimApi.HostFibreChannelTargetTransport)
							type = "Fibre Channel";
						else if (transport is VimApi.HostParallelScsiTargetTransport)
							type = "SCSI";
						else if (transport is VimApi.HostInternetScsiTargetTransport)
							type = "iSCSI";
					}
				}
			}
			return type;
		}

		/// <summary>
		/// A null aboutInfo gives false. Otherwise it returns true for version "4.1.0" or later, or
		/// for "4.0.0" or later with a build of at least "261974"; both comparisons are string
		/// comparisons.
		/// </summary>
		private bool IsSupportedESXVersion(VimApi.AboutInfo aboutInfo)
		{
			bool result = false;

			if (aboutInfo != null)
			{
				result = String.Compare(aboutInfo.version, "4.1.0") >= 0
					|| (String.Compare(aboutInfo.version, "4.0.0") >= 0
						&& String.Compare(aboutInfo.build, "261974") >= 0);
			}

			return result;
		}

		/// <summary>
		/// Datastore counters use the datastore UUID as their instance, while disk counters use a
		/// disk name, which is mapped through VMFS extents. Read and write values are added, so
		/// read 3 and write 5 give Latency 8. Initialized is set only by datastore counters, and
		/// disk values with no matching extent are dropped.
		/// </summary>
		private Dictionary<string, DatastorePerfInfo> SplitHostPerformanceByDatastores(VMWareHost host, List<PerfMetric> hostPerfMetrics)
		{
            var retValue = new Dictionary<string, DatastorePerfInfo>();
			
            // Add DS latency
			foreach (PerfMetric pm in hostPerfMetrics)
			{
				VimApi.PerfCounterInfo counter = _perfMetrics[pm.counterId];
				
				string metricId = string.Format("{0}.{1}.{2}", counter.groupInfo.key, counter.nameInfo.key, counter.rollupType.ToString());

				switch (metricId)
				{
					case "datastore.totalReadLatency.average":
					case "datastore.totalWriteLatency.average":

                        ValidateDictionaryEntry(retValue, pm.instance);
                        retValue[pm.instance].Initialized = true;
						retValue[pm.instance].Latency += pm.Value;

						break;

					case "disk.deviceReadLatency.average":
					case "disk.deviceWriteLatency.average":

						string dsId = GetDatastoreIdByDiskId(host, pm.instance);
				
						if (String.IsNullOrEmpty(dsId))
							continue;

						ValidateDictionaryEntry(retValue, dsId);
						retValue[dsId].DeviceLatency += pm.Value;

						break;

					case "disk.kernelReadLatency.average":
					case "disk.kernelWriteLatency.average":

						dsId = GetDatastoreIdByDiskId(host, pm.instance);

						if (!String.IsNullOrEmpty(dsId))
						{
							ValidateDictionaryEntry(retValue, dsId);
							retValue[dsId].KernelLatency += pm.Value;
						}

						break;
				}
			}

            return retValue;
		}

        /// <summary>
        /// Inserts a new T for a missing key, so the callers' += always has an entry to add to.
        /// </summary>
        private void ValidateDictionaryEntry<T> (Dictionary <string, T> dict, string key) where T: new()
        {
            if (!dict.ContainsKey (key))
                 dict.Add (key, new T());
        }

		/// <summary>
		/// Returns the UUID of the first VMFS volume that has an extent on this disk. It returns
		/// null when Mounts is null or no extent matches.
		/// </summary>
		private string GetDatastoreIdByDiskId(VMWareHost host, string diskId)
		{
			string result = null;
			bool finded = false;
			if (host.Mounts != null)
			{
                foreach (VimApi.HostFileSystemMountInfo info in host.Mounts)
				{
					string type = info.volume.type;
                    if (type == "VMFS")
					{
						var volume = info.volume as VimApi.HostVmfsVolume;
						foreach (VimApi.HostScsiDiskPartition part in volume.extent)
						{
							if (part.diskName == diskId)
							{
								result = volume.uuid;
								finded = true;
								break;
							}
						}
					}

					if (finded)
						break;
				}
			}

			return result;
		}
			
		/// <summary>
		/// Only the first extent of the matching volume is returned, so a volume spanning several
		/// disks maps to its first disk.
		/// </summary>
		private string GetDiskIdByDatastoreId(VMWareHost host, string datastoreId)
		{
			string result = null;
			bool finded = false;
			if (host.Mounts != null)
			{
				foreach (VimApi.HostFileSystemMountInfo info in host.Mounts)
				{
					string type = info.volume.type;
					if (type == "VMFS")
					{
						var volume = info.volume as VimApi.HostVmfsVolume;
						if (volume.uuid == datastoreId)
						{
							foreach(VimApi.HostScsiDiskPartition part in volume.extent)
							{
								result = part.diskName;
								finded = true;
								break;
							}
						}
					}

					if (finded)
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// The UUID is the last path segment: "/vol/ds01" gives "ds01", and a path with no slash is
		/// returned whole. If the path is null, the exception is swallowed and the next mount is
		/// tried; a trailing slash gives an empty string, and the search continues.
		/// </summary>
		private string GetNFSDatastoreIdByName(VMWareHost host, string datastoreName)
		{
			string id = null;
			if (host.Mounts != null)
			{
                foreach (VimApi.HostFileSystemMountInfo info in host.Mounts)
				{
					if (info.volume.type == "NFS" && info.volume.name == datastoreName)
					{
						try
						{
							string tmpId = info.mountInfo.path;
							id = tmpId.Substring(tmpId.LastIndexOf('/') + 1);
						}
						catch
						{
						}
						
						if (! string.IsNullOrEmpty(id))
							break;
					}
				}
			}
			return id;
		}

		/// <summary>
		/// Properties missing from propSet keep their defaults; for example, Mounts stays null,
		/// which the lookup helpers check.
		/// </summary>
		private VMWareHost InitHost(VimApi.ObjectContent content)
		{
			VMWareHost host = new VMWareHost();
			
			host.MOR = content.obj;

            foreach (VimApi.DynamicProperty ps in content.propSet)
			{
                switch (ps.name)
				{
					case "name":
                        host.Name = ps.val.ToString();
						break;

					case "datastore":
						host.Datastores = ps.val as VimApi.ManagedObjectReference[];
						break;

					case "vm":
						host.VMs = ps.val as VimApi.ManagedObjectReference[];
						break;

					case "config.fileSystemVolume.mountInfo":
						host.Mounts = ps.val as VimApi.HostFileSystemMountInfo[];
						break;

					case "config.storageDevice.scsiLun":
						host.ScsiLuns = ps.val as VimApi.ScsiLun[];
						break;

					case "config.storageDevice.multipathInfo.lun":
						host.Luns = ps.val as VimApi.HostMultipathInfoLogicalUnit[];
						break;

					case "runtime.connectionState":
                        host.State = (VimApi.HostSystemConnectionState)ps.val;
						break;

					case "config.product.version":
                        host.Version = ps.val.ToString ();
						break;

					case "config.product.build":
                        host.Build = ps.val.ToString ();
						break;
				}
			}
			return host;
		}

		private VMWareVM InitVM(VimApi.ObjectContent content)
		{
			VMWareVM vm = new VMWareVM();

			vm.MOR = content.obj;

            foreach (VimApi.DynamicProperty ps in content.propSet)
			{
				switch (ps.name)
				{
					case "name":
                        vm.Name = ps.val.ToString ();
						break;

					case "config.uuid":
                        vm.UUID = ps.val.ToString ();
						break;

					case "runtime.connectionState":
                        vm.ConnectionState = (VimApi.VirtualMachineConnectionState)ps.val;
						break;

					case "runtime.powerState":
                        vm.PowerState = (VimApi.VirtualMachinePowerState)ps.val;
						break;

					case "datastore":
                        vm.Datastores = ps.val as VimApi.ManagedObjectReference[];
						break;
				}
			}

			return vm;
		}

		/// <summary>
		/// UUID and Version are set only when info is VmfsDatastoreInfo; NFS UUIDs are filled later
		/// by FillNFSDatastoresUUIDs.
		/// </summary>
		private VMWareDatastore InitDatastore(VimApi.ObjectContent content)
		{
			VMWareDatastore datastore = new VMWareDatastore();
			
			datastore.MOR = content.obj;
			
			foreach (VimApi.DynamicProperty ps in content.propSet)
			{
				switch (ps.name)
				{
					case "summary.name":
                        datastore.Name = ps.val.ToString ();
						break;

					case "summary.type":
                        datastore.Type = ps.val.ToString ();
						break;

					case "info":
						if (ps.val is VimApi.VmfsDatastoreInfo)
						{
							datastore.UUID = (ps.val as VimApi.VmfsDatastoreInfo).vmfs.uuid;
							datastore.Version = (ps.val as VimApi.VmfsDatastoreInfo).vmfs.version;
						}
						break;

					case "vm":
                        datastore.VMs = ps.val as VimApi.ManagedObjectReference[];
						break;
				}
			}
			
			return datastore;
		}

		/// <summary>
		/// Reads the perfManager's perfCounter list and keeps only the counters named in
		/// HostCounters or VMCounters. The instance "*" asks for every instance, such as each
		/// datastore or disk.
		/// </summary>
		private void CreatePerfMetrics()
		{
            _hostMetricIds = new List<VimApi.PerfMetricId>();
			_vmMetricIds = new List<VimApi.PerfMetricId>();

			_perfMetrics = new Dictionary<int, VimApi.PerfCounterInfo>();

			VimApi.ObjectContent[] contents = util.GetObjectProperties(sic.propertyCollector, sic.perfManager, new[] { "perfCounter" });

			var counters = (VimApi.PerfCounterInfo[])contents[0].propSet[0].val;
			foreach (VimApi.PerfCounterInfo counter in counters)
			{
				string metricId = String.Format("{0}.{1}.{2}", counter.groupInfo.key, counter.nameInfo.key, counter.rollupType.ToString());
				if (HostCounters.Contains(metricId))
				{
					_hostMetricIds.Add(new VimApi.PerfMetricId { counterId = counter.key, instance = "*" });
					_perfMetrics.Add(counter.key, counter);
				}

				if (VMCounters.Contains(metricId))
				{
					_vmMetricIds.Add(new VimApi.PerfMetricId { counterId = counter.key, instance = "*" });
					_perfMetrics.Add(counter.key, counter);
				}
			}

			Logging.Instance.Info(LogContext, String.Format("Got {0} performance counters for host and {1} for vm", _hostMetricIds.Count, _vmMetricIds.Count));
		}

		/// <summary>
		/// Sends one query spec per entity, asking for one sample per series in CSV format. It
		/// returns one PerfMetric per series.
		/// </summary>
		private List<PerfMetric> GetPerformance(SvcConnection connection, VimApi.ManagedObjectReference perfMgr, List<VimApi.PerfMetricId> metricIds, VimApi.ManagedObjectReference[] obj)
		{
			List<PerfMetric> result = new List<PerfMetric>();

			VimApi.PerfQuerySpec[] Querys = new VimApi.PerfQuerySpec[obj.Length];
			for (int i = 0; i < obj.Length; i++)
			{
				Querys[i] = new VimApi.PerfQuerySpec
				{
					entity = obj[i],
					intervalId = 20,
					intervalIdSpecified = true,
					maxSample = 1,
					maxSampleSpecified = true,
					metricId = metricIds.ToArray(),
					format = "csv",
				};
			}

			double t1 = DateTime.Now.TimeOfDay.TotalMilliseconds;

			VimApi.PerfEntityMetricBase[] PerformanceQryRes = connection.Service.QueryPerf(perfMgr, Querys);

			double total = DateTime.Now.TimeOfDay.TotalMilliseconds - t1;

			// Each result is cast to PerfEntityMetricCSV to match the "csv" format requested
			// above.
			foreach (VimApi.PerfEntityMetricCSV csv in PerformanceQryRes)
			{
				if (csv.value != null)
				{
					foreach (VimApi.PerfMetricSeriesCSV value in csv.value.OrderBy(s => s.id.counterId))
					{
						// The stored value is the integer mean of the CSV samples: "4,7" gives 11
						// / 2 = 5.
						string[] tmp = value.value.Split(new char[] { ',' });
						long summ = 0;
						foreach (string data in tmp)
						{
							summ += long.Parse(data);
						}

						result.Add(new PerfMetric
						{
							Entity = csv.entity,
							counterId = value.id.counterId,
							instance = value.id.instance,
							Value = summ / tmp.Length,
						});
					}
				}
			}

			return result;
		}
	}
}
