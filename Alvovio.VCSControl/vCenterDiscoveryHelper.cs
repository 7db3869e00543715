/*
 * Discovers a vCenter inventory over the VIM SOAP API and flattens it into a shared dataset of
 * parent-linked rows plus a table of virtual machine details. Connect opens a session whose
 * service, service content, property collector and root folder live in static fields, so every
 * instance and every later call works on that one session until Disconnect or the next Connect
 * replaces it. checkVersion and isPluginRegistered query that session. GetContainerContents issues
 * one full-inventory property retrieval from the root folder, turns each returned object into
 * rows, then collapses intermediate folder, root-pool and compute-resource levels. The static
 * repository is handed out through GetDataRW.
 */
using System;
using System.Data;
using System.Linq;
using CCCommonInterfaces;
using System.Reflection;
using VimApi;
using LogFrmWork;

namespace Alvovio.VCSControl
{
    public class vCenterDiscoveryHelper : CStep
    {

        // VIM version major.minor
        private const int MajorVersion = 4;
        private const int MinorVersion = 1;
        /// <summary>
        /// Static, so one session is shared by all instances; Connect sets these, and Disconnect
        /// clears _service and _sic.
        /// </summary>
        public static VimService _service;
        public static ServiceContent _sic;
        public static ManagedObjectReference _svcRef;

        /// <summary>
        /// Both are taken from the service content in Connect, and GetContainerContents retrieves
        /// through _propCol starting at _rootFolder, so a prior Connect must have set them.
        /// </summary>
        public static ManagedObjectReference _propCol;
        public static ManagedObjectReference _rootFolder;

        /// <summary>
        /// The apiType checkVersion requires before it looks at the version number.
        /// </summary>
        private const string VCenter = "VirtualCenter";

        /// <summary>
        /// Adds a single DomainCheck row holding true only when the table is empty, so constructing
        /// many instances over the static repository still leaves one row.
        /// </summary>
        private void InitializeRepository()
        {
            if (ds.DomainCheck.Count == 0)
            {
                ds.DomainCheck.AddDomainCheckRow(true);
            }
        }

        public vCenterDiscoveryHelper()
        {
            InitializeRepository();
        }

        /// <summary>
        /// Returns the static repository object itself, so the caller sees, and can change, the
        /// rows this class fills; the result code is always 0.
        /// </summary>
        public override int GetDataRW(ref global::System.Data.DataSet o_pdsStepDS)
        {
            o_pdsStepDS = ds;
            return 0;
        }

        /// <summary>
        /// Overwrites the static _svcRef with a reference of type ServiceInstance and the given
        /// value; Connect passes "ServiceInstance" as the value, and this is the reference
        /// RetrieveServiceContent is called with.
        /// </summary>
        public void CreateServiceRef(string svcRefVal)
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                _svcRef = new ManagedObjectReference();
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = svcRefVal;
            }
            catch (Exception ex)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns true only for a VirtualCenter apiType at version 4.1 or later; any exception,
        /// such as from a version string shorter than three characters, a non-digit character or
        /// missing service content, is logged and yields false.
        /// </summary>
        public bool checkVersion()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            bool bRet = false;
            try
            {
                AboutInfo about = _sic.about;

                // The major version is the first character and the minor the third, so "4.1.0"
                // gives 4 and 1 and passes, "4.0.0" gives 4 and 0 and fails, and "5.0" passes on
                // its major alone.
                char[] chs = about.version.ToCharArray();
                String major = chs[0].ToString();
                GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Type: {0}, Version:{1}", about.apiType, about.version));
                if (about.apiType.Equals(VCenter) && (int.Parse(major) >= MajorVersion))
                {
                    // With a higher major the || skips parsing the minor, but the third character
                    // must still exist or the index throws and the result is false.
                    string minor = chs[2].ToString();
                    if (int.Parse(major) > MajorVersion || int.Parse(minor) >= MinorVersion)
                    {
                        bRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
            return bRet;
        }

        /// <summary>
        /// Returns true only when the service content was retrieved and Login ran without an
        /// exception; a missing session manager or any exception is logged and returns false.
        /// </summary>
        public bool Connect(string url, string username, string password)
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            bool retVal = true;
            try
            {
                CreateServiceRef("ServiceInstance");

                // An existing session is logged out and disposed before the new VimService
                // replaces it.
                if (_service != null)
                {
                    Disconnect();
                }

                _service = new VimService();
                _service.Url = url;
                // The cookie container keeps the cookies the server returns, so the session cookie
                // from Login is sent on every later call through this _service.
                _service.CookieContainer = new System.Net.CookieContainer();
                _sic = _service.RetrieveServiceContent(_svcRef);

                // Cached for GetContainerContents, which retrieves the inventory through this
                // collector starting at the root folder.
                _propCol = _sic.propertyCollector;
                _rootFolder = _sic.rootFolder;

                if (_sic.sessionManager != null)
                {
                    // The last argument, the locale, is passed as null.
                    _service.Login( _sic.sessionManager, username, password, null );
                }
                else
                {
                    retVal = false;
                    GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, "Not able to find the session manager");
                }
            }
            catch (Exception e)
            {
                retVal = false;
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, e.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
            return retVal;
        }

        /// <summary>
        /// Looks up the extension by its fixed key through the extension manager and reports
        /// whether one was returned. It has no catch, so it needs a live session from Connect and
        /// any failure reaches the caller.
        /// </summary>
        public bool isPluginRegistered()
        {
            bool bRet = false;
            VimApi.Extension extn = _service.FindExtension(_sic.extensionManager, "com.alvovio.applicationha");
            if (extn != null)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Logs out only when service content is present, then disposes the service and clears
        /// _service and _sic; _svcRef, _propCol and _rootFolder keep their values until the next
        /// Connect overwrites them. With no service the call only logs entry and exit.
        /// </summary>
        public void Disconnect()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (_service != null)
                {
                    if (_sic != null)
                    {
                        _service.Logout(_sic.sessionManager);
                    }
                    _service.Dispose();
                    _service = null;
                    _sic = null;
                }
            }
            catch (Exception ex)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Decodes the escaped forms of slash, backslash and percent in inventory names, accepting
        /// both letter cases of the hex digits.
        /// </summary>
        private void ReplaceEscapeCharsInName(ref string Name)
        {
            Name = Name.Replace("%2f", "/");
            Name = Name.Replace("%2F", "/");
            Name = Name.Replace("%5c", "\\");
            Name = Name.Replace("%5C", "\\");
            // Percent is decoded last so a decoded "%" cannot start a new escape: "a%252fb" is
            // untouched by the "%2f" passes and then becomes "a%2fb", not "a/b".
            Name = Name.Replace("%25", "%");
        }

        /// <summary>
        /// Creates or updates the vCenterData row for one inventory object, keyed by its reference
        /// value in ReferenceValue, with Parent holding the parent's reference value. For a
        /// resource pool or vApp it also claims each of its VMs: those VMs' rows in both tables get
        /// this object as Parent, or a placeholder row is added when the VM has not been seen yet.
        /// Because AddVirtualMachineDetails and the update at the end never change an existing
        /// row's Parent, a VM ends with the pool or vApp as parent whichever object is returned
        /// first.
        /// </summary>
        private void AddVCenterDataRow(ManagedObjectReference mor, DynamicProperty[] propSet)
        {
            string Type = "";
            string Name = "";
            string Parent = "";
            string filter = "";
            DynamicProperty dp = null;

            Type = mor.type;
            for(int x = 0; x < propSet.Length; x++)
            {
                dp = propSet[x];
                if (mor.type.Equals("ResourcePool") || mor.type.Equals("VirtualApp"))
                {
                    if (dp.name.Equals("vm"))
                    {
                        // The vm property holds an array of VM references; each one is matched by
                        // its Value against both tables.
                        System.Array morVMs = (System.Array)dp.val;

                        for (int y = 0; y < morVMs.Length; y++)
                        {
                            ManagedObjectReference morv = (ManagedObjectReference)morVMs.GetValue(y);
                            string value = morv.Value;

                            filter = string.Format("ReferenceValue = \'{0}\'", value);

                            VCenterDiscoveryRepository.VirtualMachineRow[] vmIndRow = 
                                (VCenterDiscoveryRepository.VirtualMachineRow[])ds.VirtualMachine.Select(filter);

                            VCenterDiscoveryRepository.vCenterDataRow[] vmRows =
                                (VCenterDiscoveryRepository.vCenterDataRow[])ds.vCenterData.Select(filter);

                            if (vmIndRow.Length == 0)
                            {
                                // Placeholder with only Parent and ReferenceValue set and error
                                // code 0; AddVirtualMachineDetails fills in the rest when the VM
                                // itself is processed.
                                ds.VirtualMachine.AddVirtualMachineRow("", "", "", "", "", mor.Value, value, "", 0);
                            }
                            else
                            {
                                vmIndRow[0].Parent = mor.Value;
                            }

                            if (vmRows.Length != 0)
                            {
                                vmRows[0].Parent = mor.Value;
                            }
                            else
                            {
                                // Added with an empty Name; the name is filled in when the VM's
                                // own object reaches the update at the end of this method.
                                ds.vCenterData.AddvCenterDataRow("", mor.Value, morv.type, morv.Value);
                            }
                        }
                    }
                }
                if (dp.name.Equals("parent"))
                {
                    // Only the first parent property seen is kept.
                    if (Parent == "")
                    {
                        ManagedObjectReference morParent = (ManagedObjectReference)dp.val;
                        Parent = morParent.Value;
                    }
                }
                else if (dp.name.Equals("name"))
                {
                    // A scalar name is used as text; for an array, each element overwrites Name,
                    // and a reference element also replaces Type with its own type, so the last
                    // element decides both.
                    if (dp.val.GetType().IsArray == false)
                    {
                        Name = dp.val.ToString();
                    }
                    else
                    {
                        System.Array arr = (System.Array)dp.val;
                        for (int tempCnt = 0; tempCnt < arr.Length; tempCnt++)
                        {
                            object value = arr.GetValue(tempCnt);
                            if (value.GetType().Name.IndexOf("ManagedObjectReference") >= 0)
                            {
                                ManagedObjectReference morName = (ManagedObjectReference)value;
                                Name = morName.Value;
                                Type = morName.type;
                            }
                            else
                            {
                                Name = value.ToString();
                            }
                        }
                    }
                }
            }
            // An existing row, possibly a VM placeholder added by a pool, gets only its Name
            // updated, so its Parent and Type stay as first set.
            filter = string.Format("ReferenceValue = \'{0}\'", mor.Value);
            VCenterDiscoveryRepository.vCenterDataRow[] vmData = (VCenterDiscoveryRepository.vCenterDataRow[])
                ds.vCenterData.Select(filter);

            if (vmData.Length > 0)
            {
                ReplaceEscapeCharsInName(ref Name);
                vmData[0].Name = Name;
            }
            else
            {
                ReplaceEscapeCharsInName(ref Name);
                ds.vCenterData.AddvCenterDataRow(Name, Parent, Type, mor.Value);
            }
        }

        /// <summary>
        /// Builds one filter that starts at the root folder and walks the whole inventory: folders
        /// recurse through childEntity, datacenters enter their host and VM folders, compute
        /// resources lead to hosts and to their root resource pool, pools recurse into child pools
        /// and VMs, and hosts lead to VMs. A SelectionSpec refers to a traversal by the string in
        /// its name, not by the variable, so "dcToHf" and the others must match exactly; the
        /// top-level selectSet carries all eight, so each name used inside a selectSet has a
        /// definition in the filter. With skip false, each object reached is itself reported.
        /// </summary>
        private PropertyFilterSpec GetPropSpecForFullTraversal()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            TraversalSpec traversalSpec = new TraversalSpec();
            traversalSpec.name = "rpToVm";
            traversalSpec.type = "ResourcePool";
            traversalSpec.path = "vm";
            traversalSpec.skip = false;

            // Each pool reached applies rpToRp again along with rpToVm, so nested pools at any
            // depth and their VMs are visited.
            TraversalSpec rpToRp = new TraversalSpec();
            rpToRp.name = "rpToRp";
            rpToRp.type = "ResourcePool";
            rpToRp.path = "resourcePool";
            rpToRp.skip = false;
            rpToRp.selectSet = new SelectionSpec[2];
            rpToRp.selectSet[0] = new SelectionSpec();
            rpToRp.selectSet[0].name = "rpToRp";
            rpToRp.selectSet[1] = new SelectionSpec();
            rpToRp.selectSet[1].name = "rpToVm";

            TraversalSpec crToRp = new TraversalSpec();
            crToRp.name = "crToRp";
            crToRp.type = "ComputeResource";
            crToRp.path = "resourcePool";
            crToRp.skip = false;
            crToRp.selectSet = new SelectionSpec[2];
            crToRp.selectSet[0] = new SelectionSpec();
            crToRp.selectSet[0].name = "rpToRp";
            crToRp.selectSet[1] = new SelectionSpec();
            crToRp.selectSet[1].name = "rpToVm";

            // With no selectSet, hosts reached through a compute resource are reported but not
            // walked further; VMs are reached through the pool and VM-folder paths.
            TraversalSpec crToH = new TraversalSpec();
            crToH.name = "crToH";
            crToH.type = "ComputeResource";
            crToH.path = "host";
            crToH.skip = false;

            TraversalSpec dcToHF = new TraversalSpec();
            dcToHF.name = "dcToHf";
            dcToHF.type = "Datacenter";
            dcToHF.path = "hostFolder";
            dcToHF.skip = false;
            dcToHF.selectSet = new SelectionSpec[1];
            dcToHF.selectSet[0] = new SelectionSpec();
            dcToHF.selectSet[0].name = "visitFolders";

            TraversalSpec dcToVmF = new TraversalSpec();
            dcToVmF.name = "dcToVmf";
            dcToVmF.type = "Datacenter";
            dcToVmF.path = "vmFolder";
            dcToVmF.skip = false;
            dcToVmF.selectSet = new SelectionSpec[1];
            dcToVmF.selectSet[0] = new SelectionSpec();
            dcToVmF.selectSet[0].name = "visitFolders";

            TraversalSpec HTovm = new TraversalSpec();
            HTovm.name = "HToVm";
            HTovm.type = "HostSystem";
            HTovm.path = "vm";
            HTovm.skip = false;
            HTovm.selectSet = new SelectionSpec[1];
            HTovm.selectSet[0] = new SelectionSpec();
            HTovm.selectSet[0].name = "visitFolders";

            // Lists itself so nested folders recurse; the other names let a folder's children be
            // walked by the traversal matching their type, whether datacenter, compute resource,
            // host or pool.
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.selectSet = new SelectionSpec[7];
            visitFolders.selectSet[0] = new SelectionSpec();
            visitFolders.selectSet[0].name = "visitFolders";
            visitFolders.selectSet[1] = new SelectionSpec();
            visitFolders.selectSet[1].name = "dcToHf";
            visitFolders.selectSet[2] = new SelectionSpec();
            visitFolders.selectSet[2].name = "dcToVmf";
            visitFolders.selectSet[3] = new SelectionSpec();
            visitFolders.selectSet[3].name = "crToH";
            visitFolders.selectSet[4] = new SelectionSpec();
            visitFolders.selectSet[4].name = "crToRp";
            visitFolders.selectSet[5] = new SelectionSpec();
            visitFolders.selectSet[5].name = "HToVm";
            visitFolders.selectSet[6] = new SelectionSpec();
            visitFolders.selectSet[6].name = "rpToVm";

            SelectionSpec[] selectionSpecs = new SelectionSpec[8];
            selectionSpecs[0] = visitFolders;
            selectionSpecs[1] = dcToVmF;
            selectionSpecs[2] = dcToHF;
            selectionSpecs[3] = crToH;
            selectionSpecs[4] = crToRp;
            selectionSpecs[5] = rpToRp;
            selectionSpecs[6] = HTovm;
            selectionSpecs[7] = traversalSpec;

            // Four property sets: name and parent for every managed entity, guest details for VMs,
            // and the vm list for resource pools and vApps, which AddVCenterDataRow uses to
            // re-parent VMs.
            PropertySpec[] propertySpecs = new PropertySpec[4];

            propertySpecs[0] = new PropertySpec();
            propertySpecs[0].all = false;
            // Setting allSpecified makes the serializer send the all flag; without it the false
            // value would be left out of the request.
            propertySpecs[0].allSpecified = true;
            propertySpecs[0].pathSet = new System.String[] { "name", "parent" };
            propertySpecs[0].type = "ManagedEntity";

            propertySpecs[1] = new PropertySpec();
            propertySpecs[1].all = false;
            propertySpecs[1].allSpecified = true;
            propertySpecs[1].pathSet = new System.String[] { "name", "config.guestFullName",
                    "guest.toolsVersionStatus",
                    "guest.toolsRunningStatus", "guest.ipAddress", "guest.hostName", "guest.guestState" };
            propertySpecs[1].type = "VirtualMachine";

            propertySpecs[2] = new PropertySpec();
            propertySpecs[2].all = false;
            propertySpecs[2].allSpecified = true;
            propertySpecs[2].pathSet = new System.String[] { "name", "vm" };
            propertySpecs[2].type = "ResourcePool";

            propertySpecs[3] = new PropertySpec();
            propertySpecs[3].all = false;
            propertySpecs[3].allSpecified = true;
            propertySpecs[3].pathSet = new System.String[] { "name", "vm" };
            propertySpecs[3].type = "VirtualApp";

            PropertyFilterSpec propertyFilterSpec = new PropertyFilterSpec();
            propertyFilterSpec.propSet = propertySpecs;
            propertyFilterSpec.objectSet = new ObjectSpec[1];
            propertyFilterSpec.objectSet[0] = new ObjectSpec();
            propertyFilterSpec.objectSet[0].obj = _rootFolder;
            propertyFilterSpec.objectSet[0].skip = false;
            propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;

            return propertyFilterSpec;
        }

        /// <summary>
        /// Removes one level of the tree: for each row of objType, every direct child of childType
        /// is bypassed by moving that child's own children up to the objType row, then the child's
        /// ReferenceValue is set to "Dummy" so no row's Parent matches it any more. Example:
        /// datacenter dc1 with folder f1 holding cluster c1 ends with c1.Parent = dc1 and f1 marked
        /// Dummy. Only children found before the inner loop are removed, so a folder nested in f1
        /// moves up to dc1 but stays.
        /// </summary>
        private void EliminateDummyFolders(string objType, string childType)
        {
            string s = string.Format("Type = '{0}'", objType);
            VCenterDiscoveryRepository.vCenterDataRow[] dcRows = (VCenterDiscoveryRepository.vCenterDataRow[])
                ds.vCenterData.Select(s);

            for (int x = 0; x < dcRows.Length; x++)
            {
                s = string.Format("[Parent] = '{0}' AND Type = '{1}'", dcRows[x].ReferenceValue, childType);
                VCenterDiscoveryRepository.vCenterDataRow[] childRows = (VCenterDiscoveryRepository.vCenterDataRow[])
                    ds.vCenterData.Select(s);

                for (int y = 0; y < childRows.Length; y++)
                {
                    s = string.Format("[Parent] = '{0}'", childRows[y].ReferenceValue);
                    VCenterDiscoveryRepository.vCenterDataRow[] childsChildRows = (VCenterDiscoveryRepository.vCenterDataRow[])
                        ds.vCenterData.Select(s);

                    foreach (VCenterDiscoveryRepository.vCenterDataRow chRow in childsChildRows)
                    {
                        chRow.Parent = dcRows[x].ReferenceValue;
                    }

                    // The row stays in the table; it is renamed rather than deleted, and all such
                    // rows share the "Dummy" value.
                    childRows[y].ReferenceValue = "Dummy";
                }
            }
        }

        /// <summary>
        /// Folds each standalone compute resource into its host; the Type filter matches
        /// "ComputeResource" exactly, so clusters are untouched. Each non-pool child takes over the
        /// compute resource's ReferenceValue and Parent, and the compute resource becomes Dummy.
        /// Example: cr1 with Parent dc1, host h1 and root pool rp1 holding vm v1: h1 becomes
        /// ReferenceValue cr1 with Parent dc1, rp1's Parent cr1 now names the host, and the final
        /// call moves v1 to cr1 and marks rp1 Dummy, leaving dc1, the host, then v1.
        /// </summary>
        private void EliminateDummyComputeResource()
        {
            string s = string.Format("Type = '{0}'", "ComputeResource");
            VCenterDiscoveryRepository.vCenterDataRow[] crRows = (VCenterDiscoveryRepository.vCenterDataRow[])
                ds.vCenterData.Select(s);

            for (int x = 0; x < crRows.Length; x++)
            {
                // NOT LIKE without wildcards compares the whole value, so it selects every child
                // whose Type is not exactly ResourcePool.
                s = string.Format("[Parent] = '{0}' AND Type NOT LIKE '{1}'", crRows[x].ReferenceValue, "ResourcePool");
                VCenterDiscoveryRepository.vCenterDataRow[] childRows = (VCenterDiscoveryRepository.vCenterDataRow[])
                    ds.vCenterData.Select(s);

                for (int y = 0; y < childRows.Length; y++)
                {
                    childRows[y].ReferenceValue = crRows[x].ReferenceValue;
                    childRows[y].Parent = crRows[x].Parent;
                }
                crRows[x].ReferenceValue = "Dummy";
            }

            // Must run after the loop: only then does a root pool's Parent equal a HostSystem
            // row's ReferenceValue.
            EliminateDummyFolders("HostSystem", "ResourcePool");
        }

        /// <summary>
        /// Builds or refreshes the VirtualMachine row for one VM from its guest properties. An
        /// existing row, such as a placeholder from a resource pool, has every detail column
        /// overwritten but keeps its Parent and ReferenceValue.
        /// </summary>
        private void AddVirtualMachineDetails(ManagedObjectReference mor, DynamicProperty[] propSet)
        {
            DynamicProperty dp;
            int tempCnt;

            string osType = "";
            string ip = "";
            string hostName = "";
            string vmwareTools = "";
            string guestToolsRunningStatus = "";
            string vmName = "";
            string parent = "";
            string guestState = "";

            for (tempCnt = 0; tempCnt < propSet.Length; tempCnt++)
            {
                dp = propSet[tempCnt];
                switch (dp.name)
                {
                    case "config.guestFullName":
                        {
                            // Any guest full name containing "Windows" maps to "Windows"; every
                            // other name maps to "Other".
                            if (dp.val.ToString().Contains("Windows"))
                            {
                                osType = "Windows";
                            }
                            else
                            {
                                osType = "Other";
                            }
                            break;
                        }
                    case "guest.hostName":
                        {
                            hostName = dp.val.ToString();
                            break;
                        }
                    case "guest.ipAddress":
                        {
                            ip = dp.val.ToString();
                            break;
                        }
                    case "guest.toolsVersionStatus":
                        {
                            vmwareTools = dp.val.ToString();
                            break;
                        }
                    case "guest.toolsRunningStatus":
                        {
                            guestToolsRunningStatus = dp.val.ToString();
                            break;
                        }
                    case "guest.guestState":
                        {
                            guestState = dp.val.ToString();
                            break;
                        }
                    case "name":
                        {
                            vmName = dp.val.ToString();
                            ReplaceEscapeCharsInName(ref vmName);
                            break;
                        }
                    case "parent":
                        {
                            // The reference's Value, as the other rows' Parent holds it. It is used
                            // only when a new row is added here, because existing rows keep their
                            // Parent.
                            parent = ((ManagedObjectReference)dp.val).Value;
                            break;
                        }
                }
            }
            // The tools column and error code are chosen in order: not installed gives 1 with
            // "guestToolsNotInstalled"; otherwise not running gives 1 with "guestToolsNotRunning";
            // otherwise "guestToolsNeedUpgrade" gives 0 and is kept; anything else gives 0 and
            // stores the running status, so version "guestToolsCurrent" with running
            // "guestToolsRunning" stores "guestToolsRunning". Properties absent from propSet leave
            // empty strings, which fall to the last case.
            int errorCode = 0;
            if (vmwareTools.Equals("guestToolsNotInstalled"))
            {
                errorCode = 1;
            }
            else if (guestToolsRunningStatus.Equals("guestToolsNotRunning"))
            {
                errorCode = 1;
                vmwareTools = guestToolsRunningStatus;
            }
            else if (vmwareTools.Equals("guestToolsNeedUpgrade"))
            {
                errorCode = 0;
            }
            else
            {
                errorCode = 0;
                vmwareTools = guestToolsRunningStatus;
            }

            // Fill in the virtual machine details from dp
            string filter = string.Format("ReferenceValue = \'{0}\'", mor.Value);
            VCenterDiscoveryRepository.VirtualMachineRow[] vmRow = 
                (VCenterDiscoveryRepository.VirtualMachineRow[])ds.VirtualMachine.Select(filter);
            if (vmRow.Length == 0)
            {
                ds.VirtualMachine.AddVirtualMachineRow(ip, vmName, hostName, vmwareTools, osType, parent, mor.Value, guestState, errorCode);
            }
            else
            {
                vmRow[0].IP = ip;
                vmRow[0].VMName = vmName;
                vmRow[0].HostName = hostName;
                vmRow[0].vmwareTools = vmwareTools;
                vmRow[0].Platform = osType;
                vmRow[0].GuestState = guestState;
                vmRow[0].ErrorCode = errorCode;
            }
        }

        /// <summary>
        /// Refreshes both tables from one RetrieveProperties call and then collapses the tree. It
        /// needs a prior successful Connect; any exception is logged, not thrown. The tables are
        /// cleared only after a non-null result, so a null result or an exception before that keeps
        /// the previous data, while an exception during the loop leaves the tables partly filled.
        /// </summary>
        public void GetContainerContents()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                PropertyFilterSpec propertyFilterSpec = GetPropSpecForFullTraversal();

                ObjectContent[] objContArr = _service.RetrieveProperties(_propCol, new PropertyFilterSpec[] 
                    { propertyFilterSpec });

                if (objContArr != null)
                {
                    ds.VirtualMachine.Clear();
                    ds.vCenterData.Clear();

                    ObjectContent objCont = null;
                    ManagedObjectReference mor = null;
                    DynamicProperty[] propSet = null;

                    for (int tempCnt = 0; tempCnt < objContArr.Length; tempCnt++)
                    {
                        objCont = objContArr[tempCnt];
                        mor = objCont.obj;
                        propSet = objCont.propSet;

                        // Objects whose propSet is null are skipped and get no row.
                        if (propSet != null)
                        {
                            string Type = "";

                            Type = mor.type;
                            // VMs feed both tables; every other object only gets a vCenterData
                            // row.
                            if (Type.Equals("VirtualMachine"))
                            {
                                AddVirtualMachineDetails(mor, propSet);

                                AddVCenterDataRow(mor, propSet);
                            }
                            else
                            {
                                AddVCenterDataRow(mor, propSet);
                            }
                        }
                    }
                    // The collapses run after all rows exist, since each reparenting looks rows up
                    // by Parent across the whole table: first folders directly under datacenters,
                    // then each cluster's root resource pool, then standalone compute resources
                    // with their root pools.
                    EliminateDummyFolders("Datacenter", "Folder");
                    EliminateDummyFolders("ClusterComputeResource", "ResourcePool");
                    EliminateDummyComputeResource();
                }
                else
                {
                    GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, "No contents found from the vCenter Server.");
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, e.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Static and created once, so every instance, the constructor's DomainCheck row and
        /// GetDataRW all share this one repository.
        /// </summary>
        public static VCenterDiscoveryRepository ds = new VCenterDiscoveryRepository();
    }
}
