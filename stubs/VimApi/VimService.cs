// Stand-in for a vCenter/ESX server and its vSphere web-service proxy (VimService): the calls
// that the callers make, answered from the inventory (Inventory.cs) in this process. Logins are
// checked against its users; tasks complete at once and change the inventory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace VimApi
{
    /// <summary>The fault that a server raises, named as the vSphere fault.</summary>
    public class VimFault : SoapException
    {
        public VimFault(string fault, string message)
            : base(message, new XmlQualifiedName(fault, "urn:vim25"))
        {
        }
    }

    [WebServiceBinding(Name = "VimBinding", Namespace = "urn:vim25")]
    public class VimService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The login is kept per proxy object, so a second VimService is not logged in even if it
        /// shares a CookieContainer, unlike a real server, which ties the session to its cookie.
        /// </summary>
        UserSession session;

        Inventory Server
        {
            get { return Inventory.Of(Url); }
        }

        void CheckSession()
        {
            if (session == null)
                throw new VimFault("NotAuthenticated", "The session is not authenticated.");
        }

        static ManagedObjectReference Mor(string type, string value)
        {
            return new ManagedObjectReference { type = type, Value = value };
        }

        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
        {
            return new ServiceContent
            {
                about = Server.About,
                rootFolder = Server.RootFolder,
                propertyCollector = Mor("PropertyCollector", "propertyCollector"),
                sessionManager = Mor("SessionManager", "SessionManager"),
                perfManager = Mor("PerformanceManager", Server.PerfManager),
                extensionManager = Mor("ExtensionManager", "ExtensionManager")
            };
        }

        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale)
        {
            string expected;
            if (!Server.Users.TryGetValue(userName ?? "", out expected) || expected != password)
                throw new VimFault("InvalidLogin", "Cannot complete login due to an incorrect user name or password.");
            session = new UserSession { key = Guid.NewGuid().ToString(), userName = userName, fullName = userName, loginTime = DateTime.Now };
            return session;
        }

        public void Logout(ManagedObjectReference _this)
        {
            session = null;
        }

        public DateTime CurrentTime(ManagedObjectReference _this)
        {
            return DateTime.Now;
        }

        public Extension FindExtension(ManagedObjectReference _this, string extensionKey)
        {
            CheckSession();
            return Server.Extensions.FirstOrDefault(e => e.key == extensionKey);
        }

        /// <summary>
        /// The objects that each filter reaches from its object set through its traversal specs,
        /// with the properties that its property specs ask for their types.
        /// </summary>
        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet)
        {
            CheckSession();
            var result = new List<ObjectContent>();
            foreach (PropertyFilterSpec spec in specSet)
            {
                var named = new Dictionary<string, TraversalSpec>();
                foreach (ObjectSpec os in spec.objectSet)
                    CollectNamed(os.selectSet, named);
                var reached = new List<ManagedObject>();
                foreach (ObjectSpec os in spec.objectSet)
                {
                    ManagedObject start = Server.Find(os.obj);
                    if (!os.skip && !reached.Contains(start))
                        reached.Add(start);
                    Traverse(start, os.selectSet, named, reached, new HashSet<string>());
                }
                foreach (ManagedObject mo in reached)
                {
                    var props = new List<DynamicProperty>();
                    bool wanted = false;
                    foreach (PropertySpec ps in spec.propSet.Where(ps => Inventory.IsA(mo.Mor.type, ps.type)))
                    {
                        wanted = true;
                        IEnumerable<string> paths = ps.all ? mo.Properties.Keys : (ps.pathSet ?? new string[0]);
                        foreach (string path in paths)
                        {
                            object value;
                            // A path that the object lacks is left out here, while vSphere fails
                            // the call with an InvalidProperty fault for a path that is not a
                            // property of the type.
                            if (props.All(p => p.name != path) && Inventory.TryGetPath(mo, path, out value))
                                props.Add(new DynamicProperty { name = path, val = value });
                        }
                    }
                    if (wanted)
                        result.Add(new ObjectContent { obj = mo.Mor, propSet = props.ToArray() });
                }
            }
            return result.ToArray();
        }

        static void CollectNamed(SelectionSpec[] set, Dictionary<string, TraversalSpec> named)
        {
            foreach (TraversalSpec ts in (set ?? new SelectionSpec[0]).OfType<TraversalSpec>())
            {
                if (ts.name != null && named.ContainsKey(ts.name))
                    continue;
                if (ts.name != null)
                    named[ts.name] = ts;
                CollectNamed(ts.selectSet, named);
            }
        }

        void Traverse(ManagedObject from, SelectionSpec[] set, Dictionary<string, TraversalSpec> named, List<ManagedObject> reached, HashSet<string> seen)
        {
            foreach (SelectionSpec ss in set ?? new SelectionSpec[0])
            {
                TraversalSpec ts = ss as TraversalSpec;
                if (ts == null && (ss.name == null || !named.TryGetValue(ss.name, out ts)))
                    continue;
                if (!Inventory.IsA(from.Mor.type, ts.type) || !seen.Add(from.Mor.Value + ">" + ts.GetHashCode()))
                    continue;
                object value;
                if (!Inventory.TryGetPath(from, ts.path, out value))
                    continue;
                var next = value as ManagedObjectReference[] ?? (value is ManagedObjectReference ? new[] { (ManagedObjectReference)value } : new ManagedObjectReference[0]);
                foreach (ManagedObjectReference mor in next)
                {
                    ManagedObject child;
                    if (!Server.Objects.TryGetValue(mor.Value, out child))
                        continue;
                    if (!ts.skip && !reached.Contains(child))
                        reached.Add(child);
                    Traverse(child, ts.selectSet, named, reached, seen);
                }
            }
        }

        IEnumerable<PerfValues> ValuesOf(ManagedObjectReference entity)
        {
            Server.Find(entity);
            return Server.Values.Where(v => v.Entity.Value == entity.Value);
        }

        /// <summary>Real-time statistics at the inventory's interval for every entity that has values.</summary>
        public PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference _this, ManagedObjectReference entity)
        {
            CheckSession();
            bool current = ValuesOf(entity).Any();
            return new PerfProviderSummary { entity = entity, currentSupported = current, summarySupported = !current, refreshRate = current ? Server.Interval : -1, refreshRateSpecified = true };
        }

        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference _this, ManagedObjectReference entity, DateTime beginTime, bool beginTimeSpecified, DateTime endTime, bool endTimeSpecified, int intervalId, bool intervalIdSpecified)
        {
            CheckSession();
            if (intervalIdSpecified && intervalId != Server.Interval)
                return new PerfMetricId[0];
            return ValuesOf(entity).Select(v => new PerfMetricId { counterId = v.CounterId, instance = v.Instance }).ToArray();
        }

        /// <summary>
        /// The newest maxSample values (all when not given) of the metrics asked ("*" any instance),
        /// sampled at the inventory's interval up to now; in CSV text when format is "csv".
        /// </summary>
        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, PerfQuerySpec[] querySpec)
        {
            CheckSession();
            var result = new List<PerfEntityMetricBase>();
            foreach (PerfQuerySpec spec in querySpec)
            {
                if (spec.intervalIdSpecified && spec.intervalId != Server.Interval)
                    throw new VimFault("InvalidArgument", "A specified parameter was not correct: querySpec.interval");
                var series = ValuesOf(spec.entity).Where(v => spec.metricId == null || spec.metricId.Any(m => m.counterId == v.CounterId && (m.instance == "*" || m.instance == v.Instance))).ToList();
                int count = series.Count == 0 ? 0 : series.Max(v => v.Values.Length);
                if (spec.maxSampleSpecified && spec.maxSample > 0)
                    count = Math.Min(count, spec.maxSample);
                DateTime now = DateTime.Now;
                DateTime[] times = Enumerable.Range(0, count).Select(i => now.AddSeconds(-Server.Interval * (count - 1 - i))).ToArray();
                Func<PerfValues, long[]> newest = v => v.Values.Skip(Math.Max(0, v.Values.Length - count)).ToArray();
                Func<PerfValues, PerfMetricId> id = v => new PerfMetricId { counterId = v.CounterId, instance = v.Instance };
                if (spec.format == "csv")
                    result.Add(new PerfEntityMetricCSV
                    {
                        entity = spec.entity,
                        sampleInfoCSV = String.Join(",", times.Select(t => Server.Interval + "," + t.ToString("s"))),
                        value = series.Select(v => new PerfMetricSeriesCSV { id = id(v), value = String.Join(",", newest(v)) }).ToArray()
                    });
                else
                    result.Add(new PerfEntityMetric
                    {
                        entity = spec.entity,
                        sampleInfo = times.Select(t => new PerfSampleInfo { timestamp = t, interval = Server.Interval }).ToArray(),
                        value = series.Select(v => new PerfMetricIntSeries { id = id(v), value = newest(v) }).ToArray()
                    });
            }
            return result.ToArray();
        }

        ManagedObjectReference Task(ManagedObjectReference entity, Func<object> work)
        {
            CheckSession();
            ManagedObject task = Server.Add("Task", "task");
            var info = new Dictionary<string, object> { { "entity", entity }, { "progress", 100 } };
            try
            {
                lock (Server)
                    info["result"] = work();
                info["state"] = TaskInfoState.success;
            }
            catch (VimFault fault)
            {
                info["state"] = TaskInfoState.error;
                info["error"] = new Dictionary<string, object> { { "localizedMessage", fault.Message } };
            }
            task.Properties["info"] = info;
            return task.Mor;
        }

        /// <summary>
        /// Adds a snapshot under the current one; its layout holds the memory file and the disk
        /// files that the snapshot keeps.
        /// </summary>
        public ManagedObjectReference CreateSnapshot_Task(ManagedObjectReference _this, string name, string description, bool memory, bool quiesce)
        {
            return Task(_this, () =>
            {
                ManagedObject vm = Server.Find(_this);
                var info = vm.Properties.ContainsKey("snapshot") ? (VirtualMachineSnapshotInfo)vm.Properties["snapshot"] : new VirtualMachineSnapshotInfo();
                var layout = (VirtualMachineFileLayout)vm.Properties["layout"];
                ManagedObject snapshot = Server.Add("VirtualMachineSnapshot", "snapshot");
                var node = new VirtualMachineSnapshotTree { snapshot = snapshot.Mor, vm = _this, name = name, description = description, createTime = DateTime.Now };
                VirtualMachineSnapshotTree parent = Flatten(info.rootSnapshotList).FirstOrDefault(t => info.currentSnapshot != null && t.snapshot.Value == info.currentSnapshot.Value);
                if (parent == null)
                    info.rootSnapshotList = Append(info.rootSnapshotList, node);
                else
                    parent.childSnapshotList = Append(parent.childSnapshotList, node);
                info.currentSnapshot = snapshot.Mor;
                vm.Properties["snapshot"] = info;

                string vmx = ((VirtualMachineConfigInfo)vm.Properties["config"]).files.vmPathName;
                string memoryFile = vmx.Substring(0, vmx.LastIndexOf('.')) + "-Snapshot" + (Flatten(info.rootSnapshotList).Count()) + ".vmsn";
                var files = new List<string> { memoryFile };
                foreach (VirtualMachineFileLayoutDiskLayout disk in layout.disk ?? new VirtualMachineFileLayoutDiskLayout[0])
                    files.AddRange(disk.diskFile);
                layout.snapshot = Append(layout.snapshot, new VirtualMachineFileLayoutSnapshotLayout { key = snapshot.Mor, snapshotFile = files.ToArray() });
                return snapshot.Mor;
            });
        }

        /// <summary>Removes a snapshot; its children move up to its parent.</summary>
        public ManagedObjectReference RemoveSnapshot_Task(ManagedObjectReference _this, bool removeChildren)
        {
            return Task(_this, () =>
            {
                foreach (ManagedObject vm in Server.Objects.Values.Where(o => o.Properties.ContainsKey("snapshot")).ToList())
                {
                    var info = (VirtualMachineSnapshotInfo)vm.Properties["snapshot"];
                    if (!Flatten(info.rootSnapshotList).Any(t => t.snapshot.Value == _this.Value))
                        continue;
                    info.rootSnapshotList = Remove(info.rootSnapshotList, _this.Value, removeChildren);
                    if (info.currentSnapshot != null && info.currentSnapshot.Value == _this.Value)
                        info.currentSnapshot = null;
                    if (info.rootSnapshotList == null)
                        vm.Properties.Remove("snapshot");
                    var layout = (VirtualMachineFileLayout)vm.Properties["layout"];
                    layout.snapshot = layout.snapshot.Where(s => s.key.Value != _this.Value).ToArray();
                    // Only this snapshot's object leaves the inventory; with removeChildren set,
                    // its descendants leave the tree but their objects and layout entries stay,
                    // whereas vSphere deletes the whole subtree.
                    Server.Objects.Remove(_this.Value);
                    return null;
                }
                throw new VimFault("ManagedObjectNotFound", "The snapshot does not exist.");
            });
        }

        /// <summary>Adds a virtual machine of the given .vmx to a folder and a resource pool.</summary>
        public ManagedObjectReference RegisterVM_Task(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host)
        {
            return Task(_this, () =>
            {
                ManagedObject folder = Server.Find(_this);
                var children = (ManagedObjectReference[])folder.Properties["childEntity"];
                if (children.Any(c => Server.Objects.ContainsKey(c.Value) && Equals(Server.Objects[c.Value].Properties["name"], name)))
                    throw new VimFault("DuplicateName", "The name '" + name + "' already exists.");
                ManagedObject vm = Server.Add("VirtualMachine", "vm");
                vm.Properties["name"] = name;
                vm.Properties["parent"] = _this;
                vm.Properties["resourcePool"] = pool;
                vm.Properties["config"] = new VirtualMachineConfigInfo { name = name, template = asTemplate, files = new VirtualMachineFileInfo { vmPathName = path } };
                vm.Properties["layout"] = new VirtualMachineFileLayout { configFile = new string[0] };
                vm.Properties["runtime.powerState"] = "poweredOff";
                folder.Properties["childEntity"] = Append(children, vm.Mor);
                ManagedObject owner = Server.Find(pool);
                owner.Properties["vm"] = Append(owner.Properties.ContainsKey("vm") ? (ManagedObjectReference[])owner.Properties["vm"] : null, vm.Mor);
                return vm.Mor;
            });
        }

        static T[] Append<T>(T[] array, T item)
        {
            return (array ?? new T[0]).Concat(new[] { item }).ToArray();
        }

        static IEnumerable<VirtualMachineSnapshotTree> Flatten(VirtualMachineSnapshotTree[] trees)
        {
            return (trees ?? new VirtualMachineSnapshotTree[0]).SelectMany(t => new[] { t }.Concat(Flatten(t.childSnapshotList)));
        }

        static VirtualMachineSnapshotTree[] Remove(VirtualMachineSnapshotTree[] trees, string snapshot, bool removeChildren)
        {
            var kept = new List<VirtualMachineSnapshotTree>();
            foreach (VirtualMachineSnapshotTree t in trees ?? new VirtualMachineSnapshotTree[0])
            {
                if (t.snapshot.Value == snapshot)
                {
                    if (!removeChildren && t.childSnapshotList != null)
                        kept.AddRange(t.childSnapshotList);
                    continue;
                }
                t.childSnapshotList = Remove(t.childSnapshotList, snapshot, removeChildren);
                kept.Add(t);
            }
            return kept.Count == 0 ? null : kept.ToArray();
        }
    }
}
