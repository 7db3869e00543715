// Stand-in for AppUtil, the vSphere SDK's sample helper library, written from its callers in
// ESXTool: "--name value" options (and acceptance of the hosts' self-signed certificates),
// the connection (VimService and Login) and property, descendant and task look-ups through
// RetrieveProperties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using VimApi;

namespace AppUtil
{
    public class OptionSpec
    {
        public string optionName, optionType, optionDesc, defaultValue;
        public int optionRequired;

        public OptionSpec(string optionName, string optionType, int optionRequired, string optionDesc, string defaultValue)
        {
            this.optionName = optionName;
            this.optionType = optionType;
            this.optionRequired = optionRequired;
            this.optionDesc = optionDesc;
            this.defaultValue = defaultValue;
        }
    }

    public class AppUtil
    {
        static readonly string[] builtInOptions = { "url", "username", "password" };
        readonly Dictionary<string, string> options = new Dictionary<string, string>();
        readonly SvcConnection connection = new SvcConnection();
        readonly ServiceUtil serviceUtil;

        AppUtil()
        {
            serviceUtil = new ServiceUtil(connection);
        }

        /// <summary>
        /// Reads "--name value" pairs; the names are the built-in url, username and password and
        /// those of the given specs, whose defaults apply when a name is absent.
        /// </summary>
        public static AppUtil initialize(string name, OptionSpec[] userOptions, string[] args)
        {
            // The hosts' certificates are self-signed: every HTTPS request of the program accepts them.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            var util = new AppUtil();
            var known = builtInOptions.Concat(userOptions.Select(o => o.optionName)).ToList();
            foreach (OptionSpec spec in userOptions.Where(o => o.defaultValue != null))
                util.options[spec.optionName] = spec.defaultValue;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--") || !known.Contains(args[i].Substring(2)))
                    throw new ArgumentException(name + ": unknown option " + args[i]);
                util.options[args[i].Substring(2)] = args[i + 1];
            }
            foreach (OptionSpec spec in userOptions.Where(o => o.optionRequired != 0))
                if (!util.options.ContainsKey(spec.optionName))
                    throw new ArgumentException(name + ": missing option --" + spec.optionName);
            return util;
        }

        public string get_option(string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : null;
        }

        public void connect()
        {
            connection.Connect(get_option("url"), get_option("username"), get_option("password"));
        }

        public void disConnect()
        {
            connection.Disconnect();
        }

        public SvcConnection getConnection()
        {
            return connection;
        }

        public ServiceUtil getServiceUtil()
        {
            return serviceUtil;
        }
    }

    public class SvcConnection
    {
        public VimService _service;
        public ServiceContent _sic;

        public void Connect(string url, string username, string password)
        {
            _service = new VimService { Url = url, CookieContainer = new CookieContainer() };
            _sic = _service.RetrieveServiceContent(new ManagedObjectReference { type = "ServiceInstance", Value = "ServiceInstance" });
            _service.Login(_sic.sessionManager, username, password, null);
        }

        public void Disconnect()
        {
            if (_service == null)
                return;
            _service.Logout(_sic.sessionManager);
            _service.Dispose();
            _service = null;
        }
    }

    public class ServiceUtil
    {
        readonly SvcConnection connection;

        public ServiceUtil(SvcConnection connection)
        {
            this.connection = connection;
        }

        ObjectContent[] Retrieve(ManagedObjectReference obj, string type, string[] paths, SelectionSpec[] selectSet)
        {
            var spec = new PropertyFilterSpec
            {
                propSet = new[] { new PropertySpec { type = type, pathSet = paths, all = paths == null } },
                objectSet = new[] { new ObjectSpec { obj = obj, selectSet = selectSet } }
            };
            return connection._service.RetrieveProperties(connection._sic.propertyCollector, new[] { spec });
        }

        public object GetDynamicProperty(ManagedObjectReference mor, string propertyName)
        {
            ObjectContent[] contents = Retrieve(mor, mor.type, new[] { propertyName }, null);
            DynamicProperty property = contents.SelectMany(c => c.propSet).FirstOrDefault(p => p.name == propertyName);
            return property == null ? null : property.val;
        }

        public ManagedObjectReference GetMoRefProp(ManagedObjectReference mor, string propertyName)
        {
            return (ManagedObjectReference)GetDynamicProperty(mor, propertyName);
        }

        /// <summary>The containment traversal: folders, datacenters, compute resources, resource pools.</summary>
        static SelectionSpec[] Containment()
        {
            Func<string, string, string, TraversalSpec> spec = (name, type, path) => new TraversalSpec
            {
                name = name, type = type, path = path,
                selectSet = new[] { "folderTraversal", "datacenterVmTraversal", "datacenterHostTraversal", "datacenterDatastoreTraversal", "computeResourceHostTraversal", "computeResourcePoolTraversal", "resourcePoolTraversal", "resourcePoolVmTraversal" }.Select(n => new SelectionSpec { name = n }).ToArray()
            };
            return new SelectionSpec[]
            {
                spec("folderTraversal", "Folder", "childEntity"),
                spec("datacenterVmTraversal", "Datacenter", "vmFolder"),
                spec("datacenterHostTraversal", "Datacenter", "hostFolder"),
                spec("datacenterDatastoreTraversal", "Datacenter", "datastoreFolder"),
                spec("computeResourceHostTraversal", "ComputeResource", "host"),
                spec("computeResourcePoolTraversal", "ComputeResource", "resourcePool"),
                spec("resourcePoolTraversal", "ResourcePool", "resourcePool"),
                spec("resourcePoolVmTraversal", "ResourcePool", "vm")
            };
        }

        /// <summary>Each descendant of root (the root folder when null) of the type, as {mor, name}.</summary>
        public ArrayList GetDecendentMoRefs(ManagedObjectReference root, string type)
        {
            var list = new ArrayList();
            foreach (ObjectContent content in Retrieve(root ?? connection._sic.rootFolder, type, new[] { "name" }, Containment()))
                if (content.obj.Value != (root ?? connection._sic.rootFolder).Value)
                    list.Add(new object[] { content.obj, content.propSet.Length > 0 ? content.propSet[0].val : null });
            return list;
        }

        /// <summary>The descendants of the type whose properties equal each {path, value} of the filter.</summary>
        public ArrayList GetDecendentMoRefs(ManagedObjectReference root, string type, string[][] filter)
        {
            var list = new ArrayList();
            string[] paths = filter == null ? new[] { "name" } : filter.Select(f => f[0]).ToArray();
            foreach (ObjectContent content in Retrieve(root ?? connection._sic.rootFolder, type, paths, Containment()))
            {
                bool match = filter == null || filter.All(f => content.propSet.Any(p => p.name == f[0] && Convert.ToString(p.val) == f[1]));
                if (match && content.obj.Value != (root ?? connection._sic.rootFolder).Value)
                    list.Add(content.obj);
            }
            return list;
        }

        public ManagedObjectReference GetDecendentMoRef(ManagedObjectReference root, string type, string name)
        {
            return GetDecendentMoRefs(root, type).Cast<object[]>().Where(i => Equals(i[1], name)).Select(i => (ManagedObjectReference)i[0]).FirstOrDefault();
        }

        public ManagedObjectReference GetFirstDecendentMoRef(ManagedObjectReference root, string type)
        {
            return GetDecendentMoRefs(root, type).Cast<object[]>().Select(i => (ManagedObjectReference)i[0]).FirstOrDefault();
        }

        /// <summary>Polls the task until it succeeds (its result) or fails (an exception).</summary>
        public object WaitForTask(ManagedObjectReference taskmor)
        {
            while (true)
            {
                string state = Convert.ToString(GetDynamicProperty(taskmor, "info.state"));
                if (state == "success")
                    return GetDynamicProperty(taskmor, "info.result");
                if (state == "error")
                    throw new Exception(Convert.ToString(GetDynamicProperty(taskmor, "info.error.localizedMessage")));
                Thread.Sleep(500);
            }
        }
    }
}
