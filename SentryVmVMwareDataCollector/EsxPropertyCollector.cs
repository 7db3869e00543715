using System;
using System.Collections;
using System.Collections.Generic;
using VimApi;
using System.Net;
using System.Web.Services.Protocols;
using System.Web;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Static helpers that query the host's property collector through the SOAP proxy and log what
    /// they find. Each public entry point builds its own filter, so the traversal names only have
    /// to be unique within one request.
    /// </summary>
    class EsxPropertyCollector
    {
        /// <summary>
        /// Each step catches and logs its own exceptions, so a failure in one query does not stop
        /// the later ones. dnsHostName keeps its incoming value unless GetHostName finds a host
        /// name.
        /// </summary>
        internal static void GetHostAndVmProperties(VimService service, ServiceContent svcContent, ref String dnsHostName)
        {
           // Logging here comes before the version override below, so the log shows the version
           // the host reported, not the default.
           GetEsxAbout(svcContent);
           GetVmNameAndIpAddress(service, svcContent);
           GetVmPowerState(service, svcContent);
           GetHostName(service, svcContent, ref dnsHostName);
           GetHostHardwareInfo(service, svcContent);
           GetHostIpInfo(service, svcContent);
        }

        /// build a list of PropertySpec objects
        ///   typeinfo[]
        ///     element[0]: the managed object type to get properties for
        ///       e.g. VirtualMachine
        ///     element[>0]: the property paths to retrieve
        ///       e.g. guest.ipaddress
        internal static PropertySpec[] BuildPropertySpecArray(String [][] typeinfo)
        {
            // There could be multiple specs for the same type,
            // This code creates PropertySpec objects with all the properties specified
            // the specs are placed in a map, using the type as the key
            Hashtable map = new Hashtable();
    
            // Every inner array must have at least one element, because element 0 is read as the
            // type. An empty inner array throws here.
            for(var i=0; i < typeinfo.Length ;i++)
            {
                // Specs for the same type are merged. For example, {"VirtualMachine","name"},
                // {"VirtualMachine","guest.ipAddress"}, {"HostSystem"} yields two specs:
                // VirtualMachine with both paths, and HostSystem with no paths.
                Hashtable pathList = (Hashtable) map[typeinfo[i][0]];
                if ( pathList == null)
                {
                    pathList = new Hashtable();
                    map[typeinfo[i][0]] = pathList;
                }
    
                bool typeInfoSpecified = false;
                for(var j=0; j < typeinfo[i].Length; j++)
                {
                    String path = typeinfo[i][j];
                    if( typeInfoSpecified ) // skip first element in the array
                    {
                        // Duplicate paths for a type are kept once, so the pathSet never lists a
                        // path twice.
                        if (! pathList.ContainsKey(path))
                        {
                          pathList[path] =String.Empty;
                        }
                    }
                    else
                    {
                        typeInfoSpecified = true;
                    }
                }
            }
    
            ArrayList pSpecs = new ArrayList();
            // Hashtable enumeration order is unspecified, so neither the order of the specs nor
            // the order of paths inside a pathSet follows the order in typeinfo.
            foreach(String type in map.Keys)
            {
                PropertySpec pSpec = new PropertySpec();
                Hashtable pathList = (Hashtable) map[type];
                pSpec.type = type;
                // A type given with no paths asks for all of its properties, and gets an empty
                // pathSet.
                pSpec.all = (pathList.Count == 0);
                pSpec.pathSet = new string[pathList.Count];
                int pathCounter = 0;
                foreach(String path in pathList.Keys)
                {
                    pSpec.pathSet[pathCounter++] = path;
                }
                pSpecs.Add(pSpec);
            }
    
            return (PropertySpec[]) pSpecs.ToArray(typeof(PropertySpec));
        }
   
        // These methods build the search path for objects.
        // SelectionSpecs are the links in the search

        static SelectionSpec[] BuildFullTraversal(bool hostOnly)
        {
            // Each SelectionSpec below refers to a TraversalSpec by name, so every name used in a
            // selectSet must match a spec returned in the same array. Renaming one side silently
            // cuts that branch of the search.
            TraversalSpec rpToVm = new TraversalSpec();
            rpToVm.name = "rpToVm";
            rpToVm.type = "ResourcePool";
            rpToVm.path = "vm";
            rpToVm.skip = false;
            // skipSpecified makes the SOAP serializer send the skip value. skip = false means
            // objects reached through this spec are themselves checked against the property specs.
            rpToVm.skipSpecified = true;
    
            TraversalSpec rpToRp = new TraversalSpec();
            rpToRp.name = "rpToRp";
            rpToRp.type = "ResourcePool";
            rpToRp.path = "resourcePool";
            rpToRp.skip = false;
            rpToRp.skipSpecified = true;
            // Selecting itself lets the search descend through resource pools nested to any depth.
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
            crToRp.skipSpecified = true;
            crToRp.selectSet = new SelectionSpec[2];
            crToRp.selectSet[0] = new SelectionSpec();
            crToRp.selectSet[0].name = "rpToRp";
            crToRp.selectSet[1] = new SelectionSpec();
            crToRp.selectSet[1].name = "rpToVm";
    
            TraversalSpec crToH = new TraversalSpec();
            crToH.name = "crToH";
            crToH.type = "ComputeResource";
            crToH.path = "host";
            crToH.skip = false;
            crToH.skipSpecified = true;
    
            TraversalSpec dcToHf = new TraversalSpec();
            dcToHf.name = "dcToHf";
            dcToHf.type = "Datacenter";
            dcToHf.path = "hostFolder";
            dcToHf.skip = false;
            dcToHf.skipSpecified = true;
            dcToHf.selectSet = new SelectionSpec[1];
            dcToHf.selectSet[0] = new SelectionSpec();
            dcToHf.selectSet[0].name = "visitFolders";
    
            TraversalSpec dcToVmf = new TraversalSpec();
            dcToVmf.name = "dcToVmf";
            dcToVmf.type = "Datacenter";
            dcToVmf.path = "vmFolder";
            dcToVmf.skip = false;
            dcToVmf.skipSpecified = true;
            dcToVmf.selectSet = new SelectionSpec[1];
            dcToVmf.selectSet[0] = new SelectionSpec();
            dcToVmf.selectSet[0].name = "visitFolders";
    
            TraversalSpec HToVm = new TraversalSpec();
            HToVm.name = "HToVm";
            HToVm.type = "HostSystem";
            HToVm.path = "vm";
            HToVm.skip = false;
            HToVm.selectSet = new SelectionSpec[1];
            HToVm.selectSet[0] = new SelectionSpec();
            HToVm.selectSet[0].name = "visitFolders";
    
            // For Folder -> Folder recursion
            TraversalSpec visitFolders = new TraversalSpec();
            visitFolders.name = "visitFolders";
            visitFolders.type = "Folder";
            visitFolders.path = "childEntity";
            visitFolders.skip = false;
            visitFolders.skipSpecified = true;

            // The host-only search goes folder -> datacenter hostFolder -> compute resource host
            // and never enters VM folders or resource pools. This keeps a HostSystem lookup from
            // walking the VM inventory.
            if (hostOnly)
            {
              visitFolders.selectSet = new SelectionSpec[3];
              visitFolders.selectSet[0] = new SelectionSpec();
              visitFolders.selectSet[0].name = "visitFolders";
              visitFolders.selectSet[1] = new SelectionSpec();
              visitFolders.selectSet[1].name = "dcToHf";
              visitFolders.selectSet[2] = new SelectionSpec();
              visitFolders.selectSet[2].name = "crToH";

              return new SelectionSpec[] { visitFolders, dcToHf, crToH };
            }
            else
            {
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

              return new SelectionSpec[]
                                    {
                                        visitFolders,
                                        dcToVmf,
                                        dcToHf,
                                        crToH,
                                        crToRp,
                                        rpToRp,
                                        HToVm,
                                        rpToVm
                                    };
            }
        }

        /// Look in rootFolder recursively for types
        static ObjectContent[] GetContentsRecursively(ServiceContent svcContent, VimService service,
            ManagedObjectReference collector,
            ManagedObjectReference root,
            string[][] typeinfo,
            bool recurse,
            bool hostOnly)
        {
            // Null or empty typeinfo returns null rather than an empty array, so callers must
            // check for null.
            if (typeinfo == null || typeinfo.Length == 0)
                return null;
            // Create Property Spec
            PropertySpec[] propspecary = BuildPropertySpecArray(typeinfo);

            // Now create Object Spec
            ManagedObjectReference usecoll = collector;
            // A null collector or null root falls back to the session's own property collector and
            // root folder.
            if( usecoll == null)
            {
              usecoll = svcContent.propertyCollector;
            }
    
            var userfolder = root;
            if( userfolder  == null)
            {
              userfolder = svcContent.rootFolder;
            }
    
            SelectionSpec[] selectionSpecs = null;
            // Without recursion selectionSpecs stays null, and only the root object itself is
            // examined.
            if( recurse )
            {
               selectionSpecs = BuildFullTraversal(hostOnly);
            }
            // Create PropertyFilterSpec using the PropertySpec and ObjectPec
            // created above.
            PropertyFilterSpec propertyFilterSpec = new PropertyFilterSpec();
            propertyFilterSpec.propSet = propspecary;

            propertyFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() };
            propertyFilterSpec.objectSet[0].obj = userfolder;
            // The root is not skipped, so it is reported too whenever its type has a matching
            // property spec.
            propertyFilterSpec.objectSet[0].skip = false;
            propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;

            ObjectContent[] ocs = service.RetrieveProperties( usecoll, new PropertyFilterSpec[] { propertyFilterSpec } );
            
            return ocs;
        }

        /// Get multiple managed object references for a given type
        /// in a container beginning from a given root (mo)
        ///
        /// This method indirectly calls the CreateFilter() method defined in
        /// interface PropertyCollector. 
        
        internal static ArrayList GetDecendentMoRefs(VimService service, ServiceContent svcContent,
                    ManagedObjectReference root, String type)
        {
          ArrayList mors = new ArrayList();
          try
          {
            // Recurse through all  inventory folders. The code has to go only through the folders that are of interest
            string[][] typeinfo =   { new String[] {type, "name"} };
            // A null type throws here, and the method then returns null through the catch below.
            Boolean hostOnly = type.Equals("HostSystem");  // protect against null 'type'

            ObjectContent[] ocs = GetContentsRecursively(svcContent, service, null, root, typeinfo, true, hostOnly);
            
            // An empty result gives an empty list. Only an exception gives null.
            if (ocs == null || ocs.Length == 0)
              return (mors);

            ObjectContent oc = null;
            ManagedObjectReference mor = null;
            DynamicProperty[] vmnPropertyArray = null;
            String vmnProperty = null;
            for(var o=0; o < ocs.Length; o++)
            {
              oc = ocs[o];
              mor = oc.obj;
              vmnPropertyArray = oc.propSet;
      
              // Only objects of the requested type are kept.
              if (type == null || (type != null && mor.type.Equals(type)))
              {
                // Only "name" is requested, so element 0 is the name. An object with no properties
                // is added with a null name.
                if(vmnPropertyArray.Length > 0) 
                  vmnProperty=(String) vmnPropertyArray[0].val;
          
                // Each entry is a two-element array: the reference, then its name.
                mors.Add( new Object[] {mor, vmnProperty});
                vmnProperty = null;
              }
            }
          }
          catch (Exception ex)
          {
              log.Event(MsgType.ERROR, "GetDecendentMoRefs() caught exception: ", ex.ToString());
              // Callers must tell null (query failed) apart from an empty list (nothing found).
              mors = null;
          }
          return mors;
        }

        /// <summary>
        /// Returns a table from each object's name to its second requested property, the DNS host
        /// name. It returns an empty table when nothing is found and null after an exception.
        /// </summary>
        internal static Hashtable GetHostSystemNames(VimService service, ServiceContent svcContent,
            ManagedObjectReference root, String type)
        {
          Hashtable mors = new Hashtable();
          try
          {
            // Recurse through all  inventory folders. The code has to go only through the folders that are of interest
            string[][] typeinfo = { new String[] { type, "name" },
                                    new String[] { type, "config.network.dnsConfig.hostName" } };
            Boolean hostOnly = type.Equals("HostSystem");  // protect against null 'type'

            ObjectContent[] ocs = GetContentsRecursively(svcContent, service, null, root, typeinfo, true, hostOnly);

            if (ocs == null || ocs.Length == 0)
            {
              log.Event(MsgType.WARNING, "GetHostSystemNames() could not retrieve host names");
              log.Flush();
              return mors;
            }

            ObjectContent oc = null;
            ManagedObjectReference mor = null;
            DynamicProperty[] mhnPropertyArray = null;
            String mhnProperty = null;

            for (var o = 0; o < ocs.Length; o++)
            {
              oc = ocs[o];
              mor = oc.obj;
              mhnPropertyArray = oc.propSet;

              if (type == null || (type != null && mor.type.Equals(type)))
              {
                // Objects with fewer than two properties are left out. Hashtable.Add throws on a
                // repeated name, which ends the loop in the catch, and the method returns null.
                if (mhnPropertyArray.Length > 1)
                  mors.Add((String) mhnPropertyArray[0].val, (String) mhnPropertyArray[1].val);
              }
            }
          }
          catch (Exception ex)
          {
            log.Event(MsgType.ERROR, "GetHostSystemNames() caught exception: ", ex.ToString());
            log.Flush();
            mors = null;
          }
          return mors;
        }

        internal static Object GetObjectProperty(VimService service, ManagedObjectReference moRef, String propertyName)
        {
            // Returns null when the server does not report the property.
            return GetProperties(service, moRef, new String[] { propertyName })[ 0 ];
        }
        
        /// <summary>
        /// Returns one value per requested name, at the same index as in properties. A name the
        /// server does not return stays null, and a name listed twice gets the value in both slots.
        /// </summary>
        private static object[] GetProperties(VimService service, ManagedObjectReference moRef, String[] properties)
        {
          Object[] objValues = new Object[properties.Length];
          //Contruct the Object Spec
          ObjectSpec oSpec = new ObjectSpec();
          oSpec.obj = moRef;

          // Contruct the Property Spec
          PropertySpec pSpec = new PropertySpec();

          // The spec type is taken from the reference, so each name must be a property of that
          // object's type.
          pSpec.type = moRef.type;
          pSpec.pathSet = properties;

          // Contruct the Property Filter Spec
          //
          PropertyFilterSpec pfSpec = new PropertyFilterSpec();
          pfSpec.propSet = new PropertySpec[] { pSpec };
          pfSpec.objectSet = new ObjectSpec[] { oSpec };

          ManagedObjectReference sic = new ManagedObjectReference();
          sic.type = "ServiceInstance";
          sic.Value = "ServiceInstance";

          // The service content is fetched again on every call through the fixed ServiceInstance
          // reference. That costs one extra round trip before the RetrieveProperties call.
          ServiceContent serviceContent = service.RetrieveServiceContent(sic);

          
          // Retrieveing the result
          ObjectContent[] ocs = service.RetrieveProperties(serviceContent.propertyCollector, new PropertyFilterSpec[] { pfSpec });
          if( ocs != null)
          {
              for(int i=0; i < ocs.Length; i++)
              {
                  ObjectContent oc = ocs[ i ];
                  DynamicProperty[] dps  = oc.propSet;
                  if(dps != null)
                  {
                      for( int j = 0; j < dps.Length; j++)
                      {
                        DynamicProperty dp = dps[ j ];
                        for(int p = 0; p < objValues.Length; p++)
                        {
                            if(properties[ p ].Equals( dp.name ))
                            {
                                objValues[ p ] = dp.val;
                            }
                        }
                      }
                  }
              }
          }

          return objValues;
        }

        /// <summary>
        /// Builds root folder -&gt; child entities -&gt; datacenter vmFolder -&gt; child entities,
        /// reaching virtual machines inside nested folders. Only the returned folder spec needs to
        /// go into an ObjectSpec, because it carries the datacenter spec in its own selectSet.
        /// </summary>
        private static TraversalSpec BuildVmTraversalSpec()
        {
            //From Datacenter to VM folder
            TraversalSpec vmTraversal = new TraversalSpec ();
            vmTraversal.name   = "DataCenterToVMFolder";
            vmTraversal.type   = "Datacenter";
            vmTraversal.path   = "vmFolder";
            vmTraversal.skip   = false;
            SelectionSpec visitFolders = new SelectionSpec ();
            // This name refers back to the folder spec built below, which is what makes the folder
            // search recursive.
            visitFolders.name = "VisitFolders";
            SelectionSpec[] selectTraversal = new SelectionSpec[] { visitFolders };
            vmTraversal.selectSet = selectTraversal;

            //Folder to Folder recursion
            TraversalSpec vmTraversal1 = new TraversalSpec ();
            vmTraversal1.name   = "VisitFolders";
            vmTraversal1.type   = "Folder";
            vmTraversal1.path   = "childEntity";
            vmTraversal1.skip   = false;
            // The folder spec lists both itself, by name, and the datacenter spec, so the search
            // continues from a datacenter into its vmFolder and from there through further
            // folders.
            vmTraversal1.selectSet = new SelectionSpec[] { visitFolders,vmTraversal };

            return vmTraversal1;
        }

        private static void GetVmPowerState(VimService service, ServiceContent svcContent)
        {
            try
            {
              TraversalSpec vmTraversal1 = BuildVmTraversalSpec();

              //Contruct the Property Spec for Host VM : We set it here so that the call is optimized to retrieve only the needed Properties
              PropertySpec pSpecVm = new PropertySpec();
              pSpecVm.all = false;
              pSpecVm.pathSet = new string[] { "name", "runtime.powerState" };
              pSpecVm.type = "VirtualMachine";

              PropertySpec[] pSpecVmArray = new PropertySpec[]{ pSpecVm };

              //Contruct the Object Spec
              //Used to start the retreival at a point in the inventory hierarchy
              // We are starting at the root folder and hence specifying the rootFolder as MOR for the
              // ObjectSpec - MOR is obtained for rootFolder from ServiceContent.
              // The ObjectSpec will retreive the properties for 'rootFolder'
              // However, the 'propSet' will be set only for the host, as property specified
              // under 'propSet' corresponds to the ManagedEntity type
              ObjectSpec oSpecRoot = new ObjectSpec ();
              oSpecRoot.obj = svcContent.rootFolder;
              // Skipping the root keeps the root folder out of the results. Only objects reached
              // through the traversal are reported.
              oSpecRoot.skip = true; // This is set as false by default. However no properties are reported for root as the 'type' does not match the attibutes in rootFolder
              oSpecRoot.selectSet = new SelectionSpec[1] { vmTraversal1 };

              // Contruct the Property Filter Spec
              //
              PropertyFilterSpec pfSpecVm = new PropertyFilterSpec ();
              pfSpecVm.propSet = pSpecVmArray;
              pfSpecVm.objectSet = new ObjectSpec[] { oSpecRoot };

              // Retreive and Process the Result
              ObjectContent[] ocsForVm = service.RetrieveProperties( svcContent.propertyCollector, new PropertyFilterSpec[]{ pfSpecVm });
              if (ocsForVm != null)
              {
                  // Each VM adds "name : state" and a line break. The name and the state stay on
                  // one line only when "name" comes before the power state in that VM's property
                  // set.
                  String stringToLog = "Virtual machine list power states\r\n\t\t";

                  for (int i=0; i < ocsForVm.Length; i++)
                  {
                      DynamicProperty[] dpsVm = ocsForVm[i].propSet;
                      if (dpsVm != null)
                      {
                        for (int j=0; j < dpsVm.Length; j++)
                        {
                            // Only "name" is tested by name, so any other property value is
                            // treated as the end of a line.
                            if (dpsVm[j].name.Equals( "name" ))
                            {
                                stringToLog += dpsVm[j].val;
                                stringToLog += " : ";
                            }
                            else
                            {
                              stringToLog += dpsVm[j].val;
                              stringToLog += "\r\n\t\t";
                            }
                        }
                      }
                  }
                  log.Event(MsgType.INFO, stringToLog);
                  DtsConsole.CmdConsole(stringToLog);
              }
            }
            catch (Exception ex)
            {
                log.Event(MsgType.ERROR, "GetVmPowerStateInfo() caught exception: ", ex.ToString());
            }
        }

        internal static void UpdateDatastores(VimService service, ServiceContent svcContent, IDictionary<String, String> Datastores)
        {
            try
            {
                // The dictionary is cleared first. After an exception it holds only the datastores
                // added before the failure.
                Datastores.Clear();
                //Contruct the Property Spec for Datastores
                PropertySpec pSpecDs = new PropertySpec();
                pSpecDs.pathSet = new string[] { "info" };
                pSpecDs.type = "Datastore";

                //From Datacenter to datastore folder
                TraversalSpec dcToDs = new TraversalSpec();
                dcToDs.name = "dcToDs";
                dcToDs.type = "Datacenter";
                dcToDs.path = "datastoreFolder";
                dcToDs.skip = false;
                dcToDs.skipSpecified = true;
                dcToDs.selectSet = new SelectionSpec[1];
                dcToDs.selectSet[0] = new SelectionSpec();
                dcToDs.selectSet[0].name = "visitFolders";

                //Folder to Folder recursion
                TraversalSpec visitFolders = new TraversalSpec();
                visitFolders.name = "visitFolders";
                visitFolders.type = "Folder";
                visitFolders.path = "childEntity";
                visitFolders.skip = false;
                visitFolders.skipSpecified = true;
                visitFolders.selectSet = new SelectionSpec[2];
                visitFolders.selectSet[0] = new SelectionSpec();
                visitFolders.selectSet[0].name = "visitFolders";
                visitFolders.selectSet[1] = new SelectionSpec();
                visitFolders.selectSet[1].name = "dcToDs";

                //Contruct the Object Spec
                ObjectSpec oSpecRoot = new ObjectSpec();
                oSpecRoot.obj = svcContent.rootFolder;
                // Unlike the other queries, the root is not skipped here. The root folder does not
                // match the Datastore property spec, so it adds no properties.
                oSpecRoot.skip = false;
                oSpecRoot.skipSpecified = true;
                // Both specs go into the ObjectSpec. visitFolders refers to dcToDs by name, so
                // dcToDs must be present in this request.
                oSpecRoot.selectSet = new SelectionSpec[2] { visitFolders, dcToDs };

                //Contruct the Property Filter Spec
                PropertyFilterSpec pfSpecDs = new PropertyFilterSpec();
                pfSpecDs.propSet = new PropertySpec[] { pSpecDs };
                pfSpecDs.objectSet = new ObjectSpec[] { oSpecRoot };

                ObjectContent[] ocsForDs = service.RetrieveProperties(svcContent.propertyCollector, new PropertyFilterSpec[] { pfSpecDs });
                String stringToLog = "";
                // No objects come back as null.
                for (int i = 0; ocsForDs != null && i < ocsForDs.Length; i++)
                {
                    DynamicProperty[] dpsDs = ocsForDs[i].propSet;
                    if (dpsDs != null)
                    {
                        for (int j = 0; j < dpsDs.Length; j++)
                        {
                            // Only VMFS datastore info is kept; a network or other datastore is
                            // skipped. The key is the VMFS volume uuid, and a uuid already present
                            // keeps the name it was first added with.
                            VmfsDatastoreInfo vmfsInfo = dpsDs[j].val as VmfsDatastoreInfo;
                            if (vmfsInfo != null && !Datastores.ContainsKey(vmfsInfo.vmfs.uuid))
                            {
                                Datastores.Add(vmfsInfo.vmfs.uuid, vmfsInfo.name);
                                stringToLog += "ESXPropertyCollector::UpdateDatastores Found new datastore "
                                    + vmfsInfo.vmfs.uuid + " with name " + vmfsInfo.name + "\r\n\t\t";
                            }
                        }
                    }
                }
                // Something is logged only when at least one datastore was added.
                if (stringToLog.Length > 0)
                    log.Event(MsgType.UPDATE, stringToLog);
            }
            catch (Exception ex)
            {
                log.Event(MsgType.ERROR, "GetDatastores() caught exception: ", ex.ToString());
            }
        }
        
        private static void GetVmNameAndIpAddress(VimService service, ServiceContent svcContent)
        {
            String ipAddress;

            try
            {
                TraversalSpec vmTraversal1 = BuildVmTraversalSpec();

                //Contruct the Property Spec for Host VM : We set it here so that the call is optimized to retrieve only the needed Properties
                //Used to retreive the properties which correspond to 'managed entity type' - currently hostsystem and vm are supported as managed entities.
                PropertySpec pSpecVm = new PropertySpec();
                pSpecVm.all = false;
                pSpecVm.pathSet = new string[] { "guest.hostName", "guest.ipAddress" };
                pSpecVm.type = "VirtualMachine";

                PropertySpec[] pSpecVmArray = new PropertySpec[] { pSpecVm };

                //Contruct the Object Spec
                //Used to start the retreival at a point in the inventory hierarchy
                // We are starting at the root folder and hence specifying the rootFolder as MOR for the
                // ObjectSpec - MOR is obtained for rootFolder from ServiceContent.
                // The ObjectSpec will retreive the properties for 'rootFolder'
                // However, the 'propSet' will be set only for the host, as property specified
                // under 'propSet' corresponds to the ManagedEntity type
                ObjectSpec oSpecRoot = new ObjectSpec();
                oSpecRoot.obj = svcContent.rootFolder;
                // Skipping the root keeps the root folder out of the results. Only virtual
                // machines reached through the traversal are reported.
                oSpecRoot.skip = true; // This is set as false by default. However no properties are reported for root as the 'type' does not match the attibutes in rootFolder

                oSpecRoot.selectSet = new SelectionSpec[1] { vmTraversal1 };
                //Contruct the Property Filter Spec
                PropertyFilterSpec pfSpecVm = new PropertyFilterSpec();
                pfSpecVm.propSet = pSpecVmArray;
                pfSpecVm.objectSet = new ObjectSpec[] { oSpecRoot };

                // Retreive and Process the Result
                ObjectContent[] ocsForVm = service.RetrieveProperties(svcContent.propertyCollector, new PropertyFilterSpec[] { pfSpecVm });

                // When the query returns null, nothing is logged at all, including the
                // missing-guest warning below.
                if (ocsForVm != null )
                {
                    bool foundGuestIp = false;
                    String stringToLog = "Virtual machine list IP Addresses\r\n\t\t\t";
                    if (ocsForVm.Length == 0)
                    {
                      stringToLog += "no Virtual Machine instances found in data";
                    }

                    for (int i=0; i < ocsForVm.Length; i++)
                    {
                      DynamicProperty[] dpsVm = ocsForVm[ i ].propSet;
                      if( dpsVm != null)
                      {
                        // The properties are read in pairs. Element j is logged as the guest host
                        // name, and element j + 1 is taken as the address that is logged and
                        // checked; a guest without tools that returns one of them has no pair.
                        for(int j=0; j + 1 < dpsVm.Length; j += 2)
                        {
                          stringToLog += dpsVm[ j ].val.ToString();
                          stringToLog += " : ";
                          ipAddress = dpsVm[ j + 1 ].val.ToString();
                          stringToLog += ipAddress;
                          stringToLog += "\r\n\t\t";

                          // One matching address anywhere in the list is enough to count the
                          // monitoring guest as found.
                          if (RalmedexWinRunEnvironment.IsGuestIp(ipAddress))
                          {
                            foundGuestIp = true;
                          }
                        }
                      }
                    }
                    log.Event(MsgType.INFO, stringToLog);

                    // If no address matches, the boxed error is logged so that an operator can
                    // compare the host address with the configured one.
                    if (foundGuestIp)
                    {
                      stringToLog = "Sentry VM Guest ipAddress found in guests list\r\n";
                      log.Event(MsgType.UPDATE, stringToLog);
                    }
                    else
                    {
                      stringToLog = "\r\n\r\n\t\t*********************************************************\r\n\t\t*** Sentry VM Guest ipAddress NOT found in guests list ***\r\n\t\t*** Guest may be running on a different Host          ***\r\n\t\t*** Compare Host IP address to the IP address in      ***\r\n\t\t*** the SentryVMParameter.xml file                    ***\r\n\t\t*********************************************************\r\n";
                      log.Event(MsgType.ERROR, stringToLog);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Event(MsgType.ERROR, "GetVmIpInfo() caught exception: ", ex.ToString());
            }
        }
      
        //This method return the the host System, all the properties are traversed and hence a 2-level hierarchy is done
        private static TraversalSpec BuildHostTraversalSpec()
        {
            //From ComputeResource to HostSystem
            TraversalSpec computeResource = new TraversalSpec();
            // Starts at a compute resource and follows "host" to its HostSystem objects. Together
            // with the two specs below, this gives root folder -> datacenter hostFolder -> folders
            // -> compute resource -> host.
            computeResource.name = "computeResourceToHostSystem";
            computeResource.type = "ComputeResource";
            computeResource.path = "host";
            computeResource.skip = false;
            SelectionSpec visitFolders = new SelectionSpec();
            visitFolders.name = "VisitFolders";
            SelectionSpec[] selectTraversal = new SelectionSpec[] { visitFolders };
            computeResource.selectSet = selectTraversal;

            //From Datacenter to host (Folder)
            TraversalSpec dcToHostFolder = new TraversalSpec ();
            dcToHostFolder.name = "DataCenterToHostFolder";
            dcToHostFolder.type = "Datacenter";
            dcToHostFolder.path = "hostFolder";
            dcToHostFolder.skip = false;
            // This shares the selectSet array with the compute resource spec. Both return to the
            // folder spec through the "VisitFolders" name.
            dcToHostFolder.selectSet = selectTraversal;

            TraversalSpec visitFolders1 = new TraversalSpec ();
            visitFolders1.name = "VisitFolders";
            visitFolders1.type = "Folder";
            visitFolders1.path = "childEntity";
            visitFolders1.skip = false;
            // The folder spec selects itself and both traversal specs, so the search passes
            // through any depth of nested folders on the way.
            visitFolders1.selectSet = new SelectionSpec[3] { visitFolders, dcToHostFolder, computeResource };

            return visitFolders1;
        }
        
      /// <summary>
      /// Stores the reported product name, version and API version in CollectorUtils statics for
      /// the rest of the collector to read.
      /// </summary>
      private static void GetEsxAbout(ServiceContent svcContent)
      {
        try
        {
          CollectorUtils.esxFullName = svcContent.about.fullName;
          CollectorUtils.esxVersion = svcContent.about.version;
          CollectorUtils.esxApiVersion = svcContent.about.apiVersion;
          //Prints the host Host Information
          String stringToLog = "ESX Host about information\r\n\t\t\tfullName: \t" + CollectorUtils.esxFullName + "\r\n\t\t\tversion: \t" + CollectorUtils.esxVersion
            + "\r\n\t\t\tapiVersion: \t" + CollectorUtils.esxApiVersion + "\r\n";
          log.Event(MsgType.UPDATE, stringToLog);


          // When none of the version checks match, only esxVersion is replaced. esxFullName and
          // esxApiVersion keep the values the host reported.
          if (!CollectorUtils.IsESXv3() && !CollectorUtils.IsESXv40() && !CollectorUtils.IsESXv41() && !CollectorUtils.IsESXv50())
          {
            stringToLog = "ESX Host version not recognized - defaulting to ESX 5.0.0\r\n";
            log.Event(MsgType.ERROR, stringToLog);
            CollectorUtils.esxVersion = "5.0.0";
          }
        }
        catch (Exception e)
        {
          log.Event(MsgType.ERROR, "GetEsxAbout() caught exception: ", e.ToString());
        }
      }

      private static void GetHostHardwareInfo(VimService service, ServiceContent svcContent)
        {
            try
            {
                TraversalSpec visitFolders = BuildHostTraversalSpec();

                //Contruct the Property Spec
                //Used to retreive the properties which correspond to 'managed entity type' - currently hostsystem and vm are supported as managed entities.
                PropertySpec pSpecHost = new PropertySpec();
                pSpecHost.all = false;
                // memorySize is reported in bytes and hz in cycles per second, and both are logged
                // unconverted. For example, 17179869184 bytes is 16 GiB.
                pSpecHost.pathSet = new string[] { "hardware.cpuInfo.numCpuCores", "hardware.cpuInfo.numCpuPackages", "hardware.memorySize", "hardware.cpuInfo.hz" };
                pSpecHost.type = "HostSystem";

                PropertySpec[] pSpecHostArray = new PropertySpec[] { pSpecHost };

                //Contruct the Object Spec
                //Used to start the retreival at a point in the inventory hierarchy
                // We are starting at the root folder and hence specifying the rootFolder as MOR for the
                // ObjectSpec - MOR is obtained for rootFolder from ServiceContent.
                // The ObjectSpec will retreive the properties for 'rootFolder'
                // However, the 'propSet' will be set only for the host, as property specified
                // under 'propSet' corresponds to the ManagedEntity type
                ObjectSpec oSpecRoot = new ObjectSpec();
                oSpecRoot.obj = svcContent.rootFolder;
                // Skipping the root keeps the root folder out of the results. Only HostSystem
                // objects reached through the traversal are reported.
                oSpecRoot.skip = true; // This is set as false by default. However no properties are reported for root as the 'type' does not match the attibutes in rootFolder
                oSpecRoot.selectSet = new SelectionSpec[1] { visitFolders };

                //Contruct the Property Filter Spec
                PropertyFilterSpec pfSpecHost = new PropertyFilterSpec();
                pfSpecHost.propSet = pSpecHostArray;
                pfSpecHost.objectSet = new ObjectSpec[] { oSpecRoot };

                // Retreive and Process the Result
                ObjectContent[] ocsForHost = service.RetrieveProperties(svcContent.propertyCollector, new PropertyFilterSpec[] { pfSpecHost });
                
                if (ocsForHost != null )
                {
                  String stringToLog = "Host attributes:\r\n";
                    for (int i=0; i < ocsForHost.Length; i++)
                    {
                        DynamicProperty[] dpsHost = ocsForHost[i].propSet;
                        if( dpsHost != null)
                        {
                            for (int j=0; j < dpsHost.Length; j++)
                            {
                            switch (dpsHost[j].name)
                            {
                              case "hardware.cpuInfo.numCpuCores":
                                stringToLog += "\tcpu cores:\t" + dpsHost[j].val.ToString() + "\r\n";
                                break;
                              case "hardware.cpuInfo.numCpuPackages":
                                stringToLog += "\tcpu pkgs:\t" + dpsHost[j].val.ToString() + "\r\n";
                                break;
                              case "hardware.memorySize":
                                stringToLog += "\t\tmemory:\t" + dpsHost[j].val.ToString() + "\r\n";
                                break;
                              case "hardware.cpuInfo.hz":
                                stringToLog += "\tcpu speed(hz):\t" + dpsHost[j].val.ToString() + "\r\n";
                                break;
                              default:
                                stringToLog += "Host attribute not found or unexpected name: " + dpsHost[j].name;
                                break;
                            }
                            }
                        }
                    }
                    log.Event(MsgType.INFO, stringToLog);
                    DtsConsole.CmdConsole(stringToLog);
                }
            }
            catch (Exception ex)
            {
                log.Event(MsgType.ERROR, "GetHostInfo() caught exception: ", ex.ToString());
            }
        }

        /// <summary>
        /// When more than one host is found, dnsHostName ends up holding the name of the last host
        /// in the result.
        /// </summary>
        private static void GetHostName(VimService service, ServiceContent svcContent, ref String dnsHostName)
        {
            try
            {
              TraversalSpec visitFolders = BuildHostTraversalSpec();

              //Contruct the Property Spec
              //Used to retreive the properties which correspond to 'managed entity type' - currently hostsystem and vm are supported as managed entities.
              PropertySpec pSpecHost = new PropertySpec();
              pSpecHost.all = false;
              pSpecHost.pathSet = new string[] { "config.network.dnsConfig.hostName" };
              pSpecHost.type = "HostSystem";
    
              PropertySpec[] pSpecHostArray = new PropertySpec[]{ pSpecHost };
    
              //Contruct the Object Spec
              //Used to start the retreival at a point in the inventory hierarchy
              // We are starting at the root folder and hence specifying the rootFolder as MOR for the
              // ObjectSpec - MOR is obtained for rootFolder from ServiceContent.
              // The ObjectSpec will retreive the properties for 'rootFolder'
              // However, the 'propSet' will be set only for the host, as property specified
              // under 'propSet' corresponds to the ManagedEntity type
              ObjectSpec oSpecRoot = new ObjectSpec ();
              oSpecRoot.obj = svcContent.rootFolder;
              // Skipping the root keeps the root folder out of the results. Only hosts reached
              // through the traversal are reported.
              oSpecRoot.skip = true; // This is set as false by default. However no properties are reported for root as the 'type' does not match the attibutes in rootFolder
              oSpecRoot.selectSet = new SelectionSpec[1] { visitFolders };

              //Contruct the Property Filter Spec
              PropertyFilterSpec pfSpecHost = new PropertyFilterSpec ();
              pfSpecHost.propSet = pSpecHostArray;
              pfSpecHost.objectSet = new ObjectSpec[] { oSpecRoot };

              // Retreive and Process the Result
              ObjectContent[] ocsForHost = service.RetrieveProperties( svcContent.propertyCollector, new PropertyFilterSpec[]{ pfSpecHost });
              
              if (ocsForHost != null )
              {
                  String stringToLog = "Host name: ";
                  for (int i=0; i < ocsForHost.Length; i++)
                  {
                      DynamicProperty[] dpsHost = ocsForHost[i].propSet;
                      if( dpsHost != null)
                      {
                        // Only the DNS host name is requested, so a host normally returns exactly
                        // one property.
                        if (dpsHost.Length < 2)
                        {
                          dnsHostName = dpsHost[0].val.ToString();
                          stringToLog += (dnsHostName + "\r\n");
                        }
                        else
                        {
                          stringToLog += "GetHostName found or unexpected structure, length: " + dpsHost.Length.ToString();
                        }
                      }
                  }
                  log.Event(MsgType.INFO, stringToLog);
                  DtsConsole.CmdConsole(stringToLog);
              }
            }
            catch (Exception ex)
            {
                log.Event(MsgType.ERROR, "GetHostInfo() caught exception: ", ex.ToString());
            }
        }

        /// <summary>
        /// Builds a folder search that also lists traversal specs keyed on HostConfigInfo and
        /// HostNetworkInfo. Every inner SelectionSpec points back to the returned folder spec
        /// through the "VisitFolders" name.
        /// </summary>
        private static TraversalSpec BuildHostIpTraversalSpec()
        {
          //From network info to network
          TraversalSpec computeResource = new TraversalSpec();
          computeResource.name = "ConfigToNetwork";
          computeResource.type = "HostNetworkInfo";
          computeResource.path = "network";
          computeResource.skip = false;
          SelectionSpec visitFolders = new SelectionSpec();
          visitFolders.name = "VisitFolders";
          SelectionSpec[] selectTraversal = new SelectionSpec[] { visitFolders };
          computeResource.selectSet = selectTraversal;

          //From host config to network info
          TraversalSpec hostToNetworkInfo = new TraversalSpec();
          hostToNetworkInfo.name = "HostSystemToConfig";
          hostToNetworkInfo.type = "HostConfigInfo";
          hostToNetworkInfo.path = "config";
          hostToNetworkInfo.skip = false;
          SelectionSpec visitFolders0 = new SelectionSpec();
          visitFolders0.name = "VisitFolders";
          SelectionSpec[] selectTraversal0 = new SelectionSpec[] { visitFolders0 };
          hostToNetworkInfo.selectSet = selectTraversal0;

          //From ComputeResource to host
          TraversalSpec computeResourceToHostSystem = new TraversalSpec();
          computeResourceToHostSystem.name = "computeResourceToHostSystem";
          computeResourceToHostSystem.type = "ComputeResource";
          computeResourceToHostSystem.path = "host";
          computeResourceToHostSystem.skip = false;
          SelectionSpec visitFolders1 = new SelectionSpec();
          visitFolders1.name = "VisitFolders";
          SelectionSpec[] selectTraversal1 = new SelectionSpec[] { visitFolders1, visitFolders0, visitFolders };
          computeResourceToHostSystem.selectSet = selectTraversal1;

          //From Datacenter to host (Folder)
          TraversalSpec dcToHostFolder = new TraversalSpec();
          dcToHostFolder.name = "DataCenterToHostFolder";
          dcToHostFolder.type = "Datacenter";
          dcToHostFolder.path = "hostFolder";
          dcToHostFolder.skip = false;
          dcToHostFolder.selectSet = selectTraversal1;

          // For Folder -> Folder recursion
          TraversalSpec visitFolders2 = new TraversalSpec();
          visitFolders2.name = "VisitFolders";
          visitFolders2.type = "Folder";
          visitFolders2.path = "childEntity";
          visitFolders2.skip = false;
          visitFolders2.selectSet = new SelectionSpec[5] { visitFolders1, dcToHostFolder, computeResourceToHostSystem, hostToNetworkInfo, computeResource};

          return visitFolders2;
        }

        private static void GetHostIpInfo(VimService service, ServiceContent svcContent)
        {
          try
          {
            // This uses the plain host traversal, so the results are HostSystem objects.
            TraversalSpec visitFolders = BuildHostTraversalSpec();

            //Contruct the Property Spec
            //Used to retreive the properties which correspond to 'managed entity type' - currently hostsystem and vm are supported as managed entities.
            PropertySpec pSpecHost = new PropertySpec();
            pSpecHost.type = "HostNetworkInfo";
            pSpecHost.all = false;
            // This asks the host for its virtual NIC list as a nested property path. No traversal
            // into the network objects is needed for it.
            pSpecHost.pathSet = new string[] { "config.network.vnic" };
            pSpecHost.type = "HostSystem";

            PropertySpec[] pSpecHostArray = new PropertySpec[] { pSpecHost };

            //Contruct the Object Spec
            //Used to start the retreival at a point in the inventory hierarchy
            // We are starting at the root folder and hence specifying the rootFolder as MOR for the
            // ObjectSpec - MOR is obtained for rootFolder from ServiceContent.
            // The ObjectSpec will retreive the properties for 'rootFolder'
            // However, the 'propSet' will be set only for the host, as property specified
            // under 'propSet' corresponds to the ManagedEntity type
            ObjectSpec oSpecRoot = new ObjectSpec();
            oSpecRoot.obj = svcContent.rootFolder;
            oSpecRoot.skip = true; // This is set as false by default. However no properties are reported for root as the 'type' does not match the attibutes in rootFolder
            oSpecRoot.selectSet = new SelectionSpec[1] { visitFolders };

            //Contruct the Property Filter Spec
            PropertyFilterSpec pfSpecHost = new PropertyFilterSpec();
            pfSpecHost.propSet = pSpecHostArray;
            pfSpecHost.objectSet = new ObjectSpec[] { oSpecRoot };

            // Retreive and Process the Result
            ObjectContent[] ocsForHost = service.RetrieveProperties(svcContent.propertyCollector, new PropertyFilterSpec[] { pfSpecHost });

            if (ocsForHost != null)
            {
              String stringToLog = "what: ";
              for (int i = 0; i < ocsForHost.Length; i++)
              {
                DynamicProperty[] dpsHost = ocsForHost[i].propSet;
                if (dpsHost != null)
                {
                  // Only the first property of each host is logged. That is the virtual NIC list,
                  // the single path requested.
                  if (dpsHost.Length >= 1)
                  {
                    stringToLog += (dpsHost[0].val + "\r\n");
                  }
                  else
                  {
                    stringToLog += "returned " + dpsHost.Length.ToString() + "things";
                  }
                }
              }
              log.Event(MsgType.INFO, stringToLog);
              DtsConsole.CmdConsole(stringToLog);
            }
          }
          catch (SoapException e)
          {
            // A SoapException carries the server fault, so its actor, code and detail XML are
            // logged rather than only the message.
            log.Event(MsgType.ERROR, "GetHostIpInfo() SoapException - Actor: " + e.Actor + ": Code: " + e.Code.ToString() + ": Detail XML: " + (e.Detail != null ? e.Detail.OuterXml : "") + "\r\n");
          }
          catch (WebException e)
          {
            // WebException covers transport failures such as a refused or timed-out connection,
            // and its Status names which one occurred.
            log.Event(MsgType.ERROR, "GetHostIpInfo() Web Exception, status: ", e.Status.ToString(), " : full message: ", e.Message + "\r\n");
          }
          catch (Exception e)
          {
            log.Event(MsgType.ERROR, "GetHostIpInfo() caught exception: ", e.ToString() + "\r\n");
          }
        }
    }
}
