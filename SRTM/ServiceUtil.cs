/*
 * Builds vSphere property-collector queries from VimApi types and sends them through the
 * connection's service. The recursive query starts at one object and follows a fixed set of
 * traversal specs. The list query names each object directly. Both go through Retrieve, which
 * falls back to the connection's collector and turns a null reply into an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace SRTM
{
    /// <summary>
    /// Property look-ups through the connection's property collector.
    /// </summary>
    public class ServiceUtil
    {
        private readonly SvcConnection connection;

        public ServiceUtil(SvcConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Each typeinfo row is a managed object type followed by the property paths wanted of it.
        /// With recurse, the objects below root (the root folder when null) are reached through
        /// folders, datacenters, compute resources, hosts and resource pools.
        /// </summary>
        public ObjectContent[] GetContentsRecursively(ManagedObjectReference collector, ManagedObjectReference root, string[][] typeinfo, bool recurse)
        {
            // Row {"VirtualMachine","name","runtime.powerState"} asks VirtualMachine objects for
            // two paths with all=false, while row {"HostSystem"} sets all=true and asks for every
            // property. allSpecified makes the flag serialize even when it is false. An empty row
            // throws at row[0].
            PropertySpec[] propSet = typeinfo.Select(row => new PropertySpec
            {
                type = row[0],
                pathSet = row.Skip(1).ToArray(),
                all = row.Length == 1,
                allSpecified = true
            }).ToArray();
            // With skip false the root itself is reported when its type is in propSet. Without
            // recurse the selectSet is null, so only the root is examined.
            ObjectSpec objectSpec = new ObjectSpec
            {
                obj = root ?? connection.ServiceContent.rootFolder,
                skip = false,
                skipSpecified = true,
                selectSet = recurse ? BuildTraversal() : null
            };
            return Retrieve(collector, new PropertyFilterSpec { propSet = propSet, objectSet = new[] { objectSpec } });
        }

        public ObjectContent[] GetObjectsProperties(ManagedObjectReference collector, ManagedObjectReference[] objects, string[] props)
        {
            // One PropertySpec is made per type, because a spec names a single type, and every
            // type gets the same props. Two VMs and a host give two specs. An empty array returns
            // early without calling the server.
            var byType = objects.GroupBy(o => o.type).Select(g => new PropertySpec { type = g.Key, pathSet = props }).ToArray();
            if (byType.Length == 0)
                return new ObjectContent[0];
            return Retrieve(collector, new PropertyFilterSpec
            {
                propSet = byType,
                objectSet = objects.Select(o => new ObjectSpec { obj = o, skip = false, skipSpecified = true }).ToArray()
            });
        }

        public ObjectContent[] GetObjectProperties(ManagedObjectReference collector, ManagedObjectReference mor, string[] props)
        {
            return GetObjectsProperties(collector, new[] { mor }, props);
        }

        private ObjectContent[] Retrieve(ManagedObjectReference collector, PropertyFilterSpec spec)
        {
            // A null collector falls back to the connection's PropCol.
            return connection.Service.RetrieveProperties(collector ?? connection.PropCol, new[] { spec }) ?? new ObjectContent[0];
        }

        private static SelectionSpec[] BuildTraversal()
        {
            string[] all = { "folderTraversal", "datacenterHostTraversal", "datacenterVmTraversal", "computeResourceHostTraversal", "computeResourcePoolTraversal", "resourcePoolTraversal", "resourcePoolVmTraversal" };
            // Every traversal's selectSet names all seven traversals, so from each object reached
            // the collector may take any hop again. This lets it descend nested folders and
            // resource pools to any depth.
            SelectionSpec[] next = all.Select(name => new SelectionSpec { name = name }).ToArray();
            var specs = new List<SelectionSpec>();
            foreach (var hop in new[] {
                new[] { "folderTraversal", "Folder", "childEntity" },
                new[] { "datacenterHostTraversal", "Datacenter", "hostFolder" },
                new[] { "datacenterVmTraversal", "Datacenter", "vmFolder" },
                new[] { "computeResourceHostTraversal", "ComputeResource", "host" },
                new[] { "computeResourcePoolTraversal", "ComputeResource", "resourcePool" },
                new[] { "resourcePoolTraversal", "ResourcePool", "resourcePool" },
                new[] { "resourcePoolVmTraversal", "ResourcePool", "vm" } })
            {
                // Each hop follows property hop[2] from objects of type hop[1]. For example,
                // Datacenter goes through vmFolder to a Folder, and the Folder goes through
                // childEntity to its VMs.
                specs.Add(new TraversalSpec { name = hop[0], type = hop[1], path = hop[2], skip = false, skipSpecified = true, selectSet = next });
            }
            return specs.ToArray();
        }
    }
}
