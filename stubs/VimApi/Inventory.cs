// Stand-in for a vCenter/ESX server: its inventory of managed objects, users, perf counters and
// their values, read from the XML file named by the environment variable VIMAPI_INVENTORY (see
// SampleInventory.xml for the format). When it names a folder, each server answers from its own
// file there: a connection to https://NAME/sdk reads NAME.xml. Changes made by tasks stay in this
// process's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace VimApi
{
    public class ManagedObject
    {
        public ManagedObjectReference Mor;
        public XmlElement Source;
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
    }

    public class PerfValues
    {
        public ManagedObjectReference Entity;
        public int CounterId;
        public string Instance;
        public long[] Values;
    }

    public class Inventory
    {
        public const string Setting = "VIMAPI_INVENTORY";
        static readonly Dictionary<string, Inventory> loaded = new Dictionary<string, Inventory>();

        public string FilePath;
        public AboutInfo About = new AboutInfo();
        public ManagedObjectReference RootFolder;
        public readonly Dictionary<string, string> Users = new Dictionary<string, string>();
        public readonly Dictionary<string, ManagedObject> Objects = new Dictionary<string, ManagedObject>();
        public readonly List<PerfValues> Values = new List<PerfValues>();
        public readonly List<Extension> Extensions = new List<Extension>();
        public int Interval = 20;
        public string PerfManager = "PerfMgr";
        int nextId = 1;

        /// <summary>The inventory of the server at url: the file that the setting names, or the
        /// server's own file in the folder that it names; loaded once per process.</summary>
        public static Inventory Of(string url)
        {
            string path = Environment.GetEnvironmentVariable(Setting);
            if (String.IsNullOrEmpty(path))
                throw new InvalidOperationException("Set " + Setting + " to the inventory file of the vSphere stand-in.");
            path = Path.GetFullPath(path);
            if (Directory.Exists(path))
                path = Path.Combine(path, new Uri(url).Host + ".xml");
            lock (loaded)
            {
                Inventory inventory;
                if (!loaded.TryGetValue(path, out inventory))
                    loaded[path] = inventory = new Inventory(path);
                return inventory;
            }
        }

        public Inventory(string path)
        {
            FilePath = path;
            var doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            RootFolder = new ManagedObjectReference { type = "Folder", Value = root.GetAttribute("rootFolder") };
            if (root.HasAttribute("interval"))
                Interval = Int32.Parse(root.GetAttribute("interval"));
            if (root.HasAttribute("perfManager"))
                PerfManager = root.GetAttribute("perfManager");
            foreach (XmlElement e in root.ChildNodes.OfType<XmlElement>())
            {
                switch (e.Name)
                {
                    case "About": About = (AboutInfo)ReadObject(e, typeof(AboutInfo), true); break;
                    case "User": Users[e.GetAttribute("name")] = e.GetAttribute("password"); break;
                    case "Extension": Extensions.Add((Extension)ReadObject(e, typeof(Extension), true)); break;
                    case "PerfValues":
                        string[] entity = e.GetAttribute("entity").Split(':');
                        Values.Add(new PerfValues
                        {
                            Entity = new ManagedObjectReference { type = entity[0], Value = entity[1] },
                            CounterId = Int32.Parse(e.GetAttribute("counter")),
                            Instance = e.GetAttribute("instance"),
                            Values = e.GetAttribute("values").Split(',').Select(v => Int64.Parse(v.Trim())).ToArray()
                        });
                        break;
                    case "Object":
                        var mo = new ManagedObject { Mor = new ManagedObjectReference { type = e.GetAttribute("type"), Value = e.GetAttribute("id") }, Source = e };
                        foreach (XmlElement p in e.GetElementsByTagName("Property"))
                            mo.Properties[p.GetAttribute("name")] = ReadProperty(p);
                        Objects[mo.Mor.Value] = mo;
                        break;
                }
            }
        }

        public ManagedObject Find(ManagedObjectReference mor)
        {
            ManagedObject mo;
            if (mor == null || !Objects.TryGetValue(mor.Value, out mo))
                throw new VimFault("ManagedObjectNotFound", "The object has already been deleted or has not been completely created");
            return mo;
        }

        public ManagedObject Add(string type, string prefix)
        {
            var mo = new ManagedObject { Mor = new ManagedObjectReference { type = type, Value = prefix + "-stand-in-" + nextId++ } };
            Objects[mo.Mor.Value] = mo;
            return mo;
        }

        /// <summary>
        /// The value of a property path: a property stored under the whole path, or the fields
        /// below the longest stored property that the path starts with.
        /// </summary>
        public static bool TryGetPath(ManagedObject mo, string path, out object value)
        {
            value = null;
            if (mo.Properties.TryGetValue(path, out value))
                return true;
            string[] parts = path.Split('.');
            for (int n = parts.Length - 1; n > 0; n--)
            {
                if (!mo.Properties.TryGetValue(String.Join(".", parts, 0, n), out value))
                    continue;
                for (int i = n; i < parts.Length && value != null; i++)
                {
                    var dictionary = value as IDictionary<string, object>;
                    if (dictionary != null)
                    {
                        dictionary.TryGetValue(parts[i], out value);
                        continue;
                    }
                    FieldInfo field = value.GetType().GetField(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (field == null)
                        return false;
                    value = field.GetValue(value);
                }
                return value != null;
            }
            return false;
        }

        /// <summary>
        /// A property: text by default; attribute type names a primitive, an enum or a data object
        /// type of VimApi (whose fields are its child elements); attribute mor makes a reference;
        /// array="true" reads each Item child the same way (mor on an Item makes them references).
        /// </summary>
        static object ReadProperty(XmlElement p)
        {
            var items = p.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Item").ToList();
            Type type = ResolveType(p.GetAttribute("type"), p.HasAttribute("mor") || items.Any(e => e.HasAttribute("mor")));
            if (p.GetAttribute("array") != "true")
                return ReadValue(p, type);
            Array array = Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
                array.SetValue(ReadValue(items[i], type), i);
            return array;
        }

        static Type ResolveType(string name, bool mor)
        {
            if (mor) return typeof(ManagedObjectReference);
            switch (name)
            {
                case "": case "string": return typeof(string);
                case "int": return typeof(int);
                case "long": return typeof(long);
                case "boolean": return typeof(bool);
                case "double": return typeof(double);
                case "dateTime": return typeof(DateTime);
            }
            return typeof(ManagedObjectReference).Assembly.GetType("VimApi." + name, true);
        }

        static object ReadValue(XmlElement e, Type type)
        {
            // A field or item element may name a subtype of the declared one (as xsi:type does).
            if (e.HasAttribute("type") && !e.HasAttribute("mor") && e.Name != "Property")
                type = ResolveType(e.GetAttribute("type"), false);
            if (type == typeof(ManagedObjectReference))
                return new ManagedObjectReference { type = e.GetAttribute("mor"), Value = e.InnerText.Trim() };
            if (type == typeof(string))
                return e.InnerText;
            if (type.IsEnum)
                return Enum.Parse(type, e.InnerText.Trim());
            if (type.IsPrimitive || type == typeof(DateTime))
                return Convert.ChangeType(e.InnerText.Trim(), type, CultureInfo.InvariantCulture);
            return ReadObject(e, type, false);
        }

        /// <summary>A data object whose fields are the element's children (or attributes).</summary>
        static object ReadObject(XmlElement e, Type type, bool fromAttributes)
        {
            object obj = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields())
            {
                if (fromAttributes)
                {
                    if (e.HasAttribute(field.Name))
                        field.SetValue(obj, e.GetAttribute(field.Name));
                    continue;
                }
                var children = e.ChildNodes.OfType<XmlElement>().Where(c => c.Name == field.Name).ToList();
                if (children.Count == 0)
                    continue;
                if (field.FieldType.IsArray)
                {
                    Type elementType = field.FieldType.GetElementType();
                    Array array = Array.CreateInstance(elementType, children.Count);
                    for (int i = 0; i < children.Count; i++)
                        array.SetValue(ReadValue(children[i], elementType), i);
                    field.SetValue(obj, array);
                }
                else
                {
                    field.SetValue(obj, ReadValue(children[0], field.FieldType));
                    FieldInfo specified = type.GetField(field.Name + "Specified");
                    if (specified != null)
                        specified.SetValue(obj, true);
                }
            }
            return obj;
        }

        /// <summary>
        /// Only the types listed here have a base in this stub, so IsA can match only those
        /// supertypes. A type that is missing from the list, such as StoragePod, matches nothing
        /// but its own name, whereas in vSphere StoragePod is a subtype of Folder.
        /// </summary>
        static readonly Dictionary<string, string> baseTypes = new Dictionary<string, string>
        {
            { "Folder", "ManagedEntity" }, { "Datacenter", "ManagedEntity" }, { "ComputeResource", "ManagedEntity" },
            { "ClusterComputeResource", "ComputeResource" }, { "HostSystem", "ManagedEntity" }, { "VirtualMachine", "ManagedEntity" },
            { "ResourcePool", "ManagedEntity" }, { "VirtualApp", "ResourcePool" }, { "Datastore", "ManagedEntity" },
            { "Network", "ManagedEntity" }, { "DistributedVirtualPortgroup", "Network" }
        };

        public static bool IsA(string type, string wanted)
        {
            for (string t = type; t != null; baseTypes.TryGetValue(t, out t))
            {
                if (t == wanted)
                    return true;
            }
            return false;
        }
    }
}
