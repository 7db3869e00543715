/*
 * Runs one collection thread per ESX host through the VimApi web service. It connects, takes an
 * inventory of host systems, resource pools and virtual machines with their provider refresh
 * rates, then loops: each interval it queries the latest sample for every entity and publishes the
 * values as counter-set counters and, when enabled, as .smfdata records. InitializeVmHostCollector
 * must run before CollectorCollect, because it sets pmRef, the counter-id maps and the entity
 * arrays that every query and update reads. Each interval the three Get...IntervalData queries run
 * while holding the shared EsxHostManager.dispatcher semaphore, and the matching Update...Counters
 * methods then read their results from fields, outside the semaphore. A failed interval returns
 * false to VmHostCollector, which reconnects and resumes the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.PerformanceData;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;
using VimApi;

namespace SentryVmVMwareDataCollector
{

    /// <summary>
    /// Holds one host's credentials, connection, inventory and per-interval query results, and is
    /// driven by its own thread through VmHostCollector. The static thread counter and the
    /// dispatcher semaphore are shared with other instances.
    /// </summary>
    internal class EsxHostDataCollector
    {
        /// <summary>
        /// Managed-object type names passed to GetDecendentMoRefs to list each kind of entity, and
        /// reused as labels when query timings are recorded.
        /// </summary>
        internal const string hostSystem = "HostSystem";
        internal const string virtualMachine = "VirtualMachine";
        internal const string resourcePool = "ResourcePool";
        /// <summary>
        /// Passed by ref to SentryConnect and SentryReConnect, so those calls may replace it; every
        /// service call in this class goes through its getService() and getSvcContent().
        /// </summary>
        internal EsxConnectionManager connectionMgr = new EsxConnectionManager();
        /// <summary>
        /// Records how long each query pass takes per entity type; CollectorCollect asks it to
        /// report every 540 intervals.
        /// </summary>
        internal DtsInternalInstrumentation instrumentation = new DtsInternalInstrumentation();
        /// <summary>
        /// Kept after construction because every reconnect attempt sends the same credentials
        /// again.
        /// </summary>
        internal string password = "";
        internal string userId = "";

        // declarations and initializations
        static internal int nextThreadNumber = 0;   // track only threads created in our app's address space
        /// <summary>
        /// Copied from the static counter in the constructor and shown in the thread name, so log
        /// lines from different host threads can be told apart.
        /// </summary>
        internal int threadNumber;                  // the thread number created by DTS (Data Collection Thread)
        /// <summary>
        /// Set by BuildObjectCounterDictionary from the service content; every
        /// QueryPerfProviderSummary, QueryAvailablePerfMetric and QueryPerf call passes it, so that
        /// method has to run before the provider and interval methods.
        /// </summary>
        internal VimApi.ManagedObjectReference pmRef = null;
        /// <summary>
        /// Filled by GetHostAndVmProperties at the end of initialization and passed with every
        /// counter update, so counters carry this host's DNS name.
        /// </summary>
        internal string dnsHostName = null;

        internal string hostIdentity;
        internal bool smfDataOut;     // turns on|off the smfdata output file stream
        /// <summary>
        /// Forwarded unchanged to both the first connect and every reconnect.
        /// </summary>
        internal int retryCount;
        internal int retryDelayMsecs;

        /// <summary>
        /// Live instance map handed to every counter update and to DisposeOfStaleInstances;
        /// together with activeInterval and the current interval number it lets instances that
        /// stopped reporting be removed.
        /// </summary>
        private Dictionary<string, CounterSetInstance> activeInstances = new Dictionary<string, CounterSetInstance>();
        private Dictionary<string, int> activeInterval = new Dictionary<string, int>();

        /// <summary>
        /// Maps a performance counter key to its group key; each returned value looks up its group
        /// here, and a counterId missing from the map throws inside the update method, ending that
        /// method's pass for the interval.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, string> PerfById;
        /// <summary>
        /// Maps a counter key to "group,label" for .smfdata records; it is built only when
        /// smfDataOut is true at initialization time.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, string> PerfByIdSmf;
        /// <summary>
        /// Copy of the host's full counter catalogue, searched by GetCounterInfo.
        /// </summary>
        internal VimApi.PerfCounterInfo[] counterInfoDb = null;

        /// <summary>
        /// hostMOR and hostPerfSum are index-matched: entry i of the summary holds the refresh rate
        /// used when querying entity i.
        /// </summary>
        internal VimApi.ManagedObjectReference[] hostMOR = null;
        internal VimApi.PerfProviderSummary[] hostPerfSum = null;
        /// <summary>
        /// Replaced by each host's QueryPerf result, so after a pass it holds the data of the last
        /// host that returned metric ids.
        /// </summary>
        internal VimApi.PerfEntityMetricBase[] hostPerfData = null;

        /// <summary>
        /// Parallel lists: entry ix in each belongs to the same virtual machine.
        /// GetVirtualMachineIntervalData fills them and UpdateVirtualMachineDataCounters empties
        /// them.
        /// </summary>
        internal ArrayList virtualMachineData = new ArrayList();
        internal ArrayList virtualMachineMORs = new ArrayList();
        /// <summary>
        /// Index-matched pair, like hostMOR and hostPerfSum, built once per provider pass.
        /// </summary>
        internal VimApi.ManagedObjectReference[] vmMOR = null;
        internal VimApi.PerfProviderSummary[] vmPerfSum = null;
        /// <summary>
        /// Maps a VM's managed object value to its guest OS name; rebuilt on each provider pass and
        /// extended by RetrieveGuestOsName for unknown keys.
        /// </summary>
        internal Dictionary<string, string> GuestOSid = null;

        /// <summary>
        /// Resource pool counterparts of the host arrays; respoolPerfData is rebuilt during each
        /// pool query pass.
        /// </summary>
        internal VimApi.ManagedObjectReference[] respoolMOR = null;
        internal VimApi.PerfProviderSummary[] respoolPerfSum = null;
        internal VimApi.PerfEntityMetricBase[] respoolPerfData = null;

        /// <summary>
        /// Counts completed waits in CollectorCollect, starting at 0, so the first collection is
        /// interval 1; it is written into every .smfdata header and used to age out stale
        /// instances.
        /// </summary>
        internal int interval = 0;
        internal string logMsg;       // used for logging
        /// <summary>
        /// Stays false once the first collection is done, so after a reconnect the first-interval
        /// normalization is not repeated.
        /// </summary>
        internal bool firstTime = true;


        /// <summary>
        /// Budget of ten "no metric ids" log messages shared by the host, pool and VM query
        /// methods; each message uses one, and nothing in this class refills it.
        /// </summary>
        internal int localThold = 10;

        //local disposable items
        internal Dictionary<string, string> Datastores = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Datastore names a refresh of Datastores did not find; a name listed here no longer
        /// triggers another refresh.
        /// </summary>
        internal ArrayList MissingDatastores = new System.Collections.ArrayList();


        //*****************
        public EsxHostDataCollector(string userid, string password, string hostIdentity, bool smfDataOut,
                                                             int retryCount, int retryDelayMsecs)
        {

            this.hostIdentity = hostIdentity;
            this.smfDataOut = smfDataOut;   // true the write .smfdata, false no write
            this.userId = userid;
            this.password = password;
            this.retryCount = retryCount;
            this.retryDelayMsecs = retryDelayMsecs;
            // Each construction bumps the static counter, so collectors are numbered in creation
            // order; for example the third collector built gets threadNumber 3.
            nextThreadNumber++;
            this.threadNumber = nextThreadNumber;
        }
        
        internal string getHostIdentity()
        {
            return hostIdentity;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller sees and changes this collector's
        /// state.
        /// </summary>
        internal System.Collections.Generic.Dictionary<string, CounterSetInstance> getActiveInstances()
        {
            return activeInstances;
        }

        internal System.Collections.Generic.Dictionary<string, int> getActiveInterval()
        {
            return activeInterval;
        }

        internal int GetIntervalNumber()
        {
            return interval;
        }


        /// <summary>
        /// Thread entry point. The argument is expected to be this collector; connection,
        /// initialization and the collect/reconnect loop all run on this thread until an event is
        /// signaled or reconnection fails.
        /// </summary>
        public void VmHostCollector(Object data)
        {
            EsxHostDataCollector hostColl = null;
            try
            {
                // A null or non-collector argument leaves hostColl null; the exception from using
                // it lands in the general catch below and the thread ends.
                hostColl = data as EsxHostDataCollector;
                Thread.CurrentThread.Name = "VmHostCollector Esx=" + hostColl.getHostIdentity() + ",DtsThreadNum=" + threadNumber
                                         + ", ManagedThread=" + System.Threading.Thread.CurrentThread.ManagedThreadId;

                log.Event(LV.DATA_NOISE, OP.THRDCOLL, Thread.CurrentThread.Name, " thread started\r\n");

                // If the first connection cannot be made, the thread ends without any collection;
                // the finally block still logs the end.
                if (!SentryVMControl.SentryConnect(hostIdentity, userId, password, retryCount, retryDelayMsecs, ref connectionMgr))
                {
                    log.Event(LV.TIP_TOP, OP.THRDCOLL, Thread.CurrentThread.Name, " unable to connect to host");
                    log.Flush();
                    return;
                }

                // Passes false so initialization takes and releases the dispatcher semaphore
                // itself.
                if (!hostColl.InitializeVmHostCollector(false))
                {
                    log.Event(LV.TIP_TOP, OP.THRDCOLL, Thread.CurrentThread.Name, " had initialization problem");
                    log.Flush();
                    return;
                }

                // driving execution thread
                while (!hostColl.CollectorCollect())
                {
                    // CollectorCollect returns false only after an exception, which leads here;
                    // SentryReConnect may replace connectionMgr and hostColl through the refs. On
                    // success the loop calls CollectorCollect again, on failure it breaks; a true
                    // result (an event was signaled) ends the loop with no reconnect.
                    if (!SentryVMControl.SentryReConnect(hostIdentity, userId, password, retryCount, retryDelayMsecs,
                                                                                    ref connectionMgr, ref hostColl))
                        break;  // unable to reconnect, exit host loop
                }
            }
            catch (System.Threading.ThreadInterruptedException te)
            {
                // Every catch only logs, none rethrows, so the thread always leaves through the
                // finally block.
                log.Event(LV.TIP_TOP, OP.THRDCOLL, " ThreadInterruptedException: ", te.Message);
            }
            catch (System.Threading.ThreadStateException ts)
            {
                log.Event(LV.TIP_TOP, OP.THRDCOLL, " caught ThreadStateException: ", ts.Message);
            }
            catch (MissingMethodException me)
            {
                log.Event(LV.TIP_TOP, OP.THRDCOLL, "Collector() caught MissingMethodException:\r\n", me.Message);
            }
            catch (System.Exception one)
            {
                log.Event(LV.TIP_TOP, OP.THRDCOLL, " caught general Exception:\r\n", one.Message);
            }
            finally
            {
                // Runs on every exit path, including the early returns after a failed connect or
                // initialization.
                log.Event(LV.DATA_NOISE, OP.THRDCOLL, Thread.CurrentThread.Name, " thread ending");
                log.Flush();
                DtsConsole.CmdConsole("\r\n");
                DtsConsole.CmdConsole(Thread.CurrentThread.Name, " thread ending");
            }
        }


        /// <summary>
        /// Collection loop for one connection. Returns true when one of the synchronization events
        /// is signaled, meaning the thread should stop, and false after any exception, which makes
        /// the caller reconnect. Each pass queries under the dispatcher, updates counters, disposes
        /// stale instances and trims the output files.
        /// </summary>
        internal bool CollectorCollect()
        {
            int timeout;
            int expire;
            int eventIdx;
            bool keepGoing = false;

            try
            {
                // A zero timeout makes the first WaitAny return at once, so collection starts
                // immediately on entry, including after a reconnect.
                timeout = 0;    // primed for the first time 
                expire = DtsRunParameters.GetCollectIntervalMsecs();
                while (true)
                {
                    // WaitAny returns the index of a signaled event or WaitTimeout; only a timeout
                    // means it is time to collect another interval.
                    eventIdx = WaitHandle.WaitAny(DtsThreadSynch.EventArray, timeout, false);
                    if (eventIdx != WaitHandle.WaitTimeout)
                    {
                        keepGoing = true;
                        break;
                    }
                    interval++;
                    // Example: with a 10-second collect interval, 540 intervals take 5,400
                    // seconds, which is 1.5 hours, so the summary and query timings are logged at
                    // that rate.
                    if ((interval % 540) == 0)    // every 1.5 hours
                    {
                        TimeSpan elapsed = System.DateTime.Now.Subtract(CollectorUtils.startTime);
                        log.Event(LV.INFO, "interval ", interval.ToString(), " total time: ", elapsed);
                        instrumentation.ReportProviderQueries();
                        DtsConsole.CmdConsole("interval ", interval.ToString(), " total time: ", elapsed);
                        log.Flush();
                    }
                    // serialize all collector threads
                    try
                    {
                        // The shared semaphore lets only one collector thread query its host at a
                        // time. Release sits in the finally block so it runs exactly once whether
                        // the queries finish or throw.
                        EsxHostManager.dispatcher.WaitOne(); // Release() called within try/finally block
                        // Each query method catches errors inside its loop, but its CurrentTime
                        // call runs before that try and can still throw, which reaches the catch
                        // below.
                        GetHostSystemIntervalData();
                        GetResourcePoolIntervalData();
                        GetVirtualMachineIntervalData();
                    }
                    catch (System.Exception two)
                    {
                        // Rethrown so the outer catches turn it into a false result; the finally
                        // block below still does the single release.
                        throw two;  // pass this on up, do not release twice !!
                    }
                    finally
                    {
                        EsxHostManager.dispatcher.Release();
                    }
                    // update counterset counters - doesn't required a mutex until counter values are set
                    UpdateHostDataCounters();
                    UpdateResourcePoolDataCounters();
                    UpdateVirtualMachineDataCounters();

                    // Called once per interval after all updates, so every instance refreshed this
                    // interval has already been stamped with the current interval number.
                    DtsPerf.DisposeOfStaleInstances(interval, activeInstances, activeInterval);

                    // the purpose of initial empty data collection is to spin the sample pump for
                    // guranteed stream of interval data
                    if (!firstTime)
                    {
                        // After the first interval each wait lasts the full configured collect
                        // interval.
                        timeout = expire;
                    }
                    else
                    {
                        // Taken only once per collector: the flag is a field, so a reconnect goes
                        // straight to full-interval waits after its immediate first pass.
                        firstTime = false;
                        logMsg = "Sentry VM first interval, ok to start Performance Sentry";
                        log.Event(LV.DATA_NOISE, logMsg);
                        DtsConsole.CmdConsole(logMsg);
                        log.Flush();
                        // The second wait uses the normalized timeout instead of the full
                        // interval.
                        timeout = SentryVMControl.NormalizeInterval();
                    }
                    // Output size limits are checked once per interval, after all records for it
                    // are written.
                    DtsDataLog.StreamSizeLimit();      // .smfdata file size limiting logic
                    RalmedexTextLog.CycleLogFileStream();   // .inf file, size limiting logic
                    // continue in the while(true) loop
                }
            }
            catch (SoapException soe)
            {
                // Service faults are logged with actor, code and detail XML, if present, then
                // handled like any other failure: false, so the caller reconnects.
                log.Event(LV.TIP_TOP, "CollectorCollect SoapException - Actor: " +
                            soe.Actor + ": Code: " + soe.Code.ToString() + ": Detail XML:\r\n\t\t" + (soe.Detail != null ? soe.Detail.OuterXml : ""));
                keepGoing = false;
            }
            catch (WebException wex)
            {
                log.Event(LV.WARNING, "CollectorCollect Web Exception, status: ", wex.Status.ToString(), " : full message:\r\n\t\t", wex.Message );
                keepGoing = false;
            }
            catch (Exception e)
            {
                log.Event(LV.WARNING, "CollectorCollect caught exception:\r\n\t\t", e.ToString());
                keepGoing = false;
            }
            finally
            {
                log.Flush();
            }

            return keepGoing;
        }

        
        /// <summary>
        /// Builds the per-host inventory in a fixed order: datastores, counter maps with pmRef,
        /// then host, pool and VM provider summaries, then host properties. Returns false as soon
        /// as one step fails; exceptions propagate to the caller. hasSemaphore tells whether the
        /// caller already holds the dispatcher.
        /// </summary>
        internal bool InitializeVmHostCollector(bool hasSemaphore)
        {
            try
            {
                try
                {
                    // A caller that already holds the dispatcher passes true, so it is neither
                    // taken nor released here.
                    if (!hasSemaphore)
                        EsxHostManager.dispatcher.WaitOne(); // Release() called in finally block
                    // Every host may have different datastore names
                    // without Datastore property Performance Sentry will have a memory of the name first encountered
                    EsxPropertyCollector.UpdateDatastores(connectionMgr.getService(), connectionMgr.getSvcContent(), Datastores);
                    // Re-read from the run parameters, replacing the constructor value; it must be
                    // set before BuildObjectCounterDictionary, which decides from it whether to
                    // build PerfByIdSmf.
                    smfDataOut = DtsRunParameters.GetEmitSmfDataOutput();
                    // Must come first among the steps below, because it sets pmRef, which the
                    // provider queries pass.
                    if (!BuildObjectCounterDictionary())
                        return false;
                    if (!GetHostSystemProviderInformation())
                        return false;
                    if (!GetResourcePoolProviderInformation())
                        return false;
                    if (!GetVirtualMachineProviderInformation())
                        return false;
                    // Fills dnsHostName only once all provider steps have succeeded.
                    EsxPropertyCollector.GetHostAndVmProperties(connectionMgr.getService(), connectionMgr.getSvcContent(), ref dnsHostName);
                }
                catch (System.Exception ex)
                {
                    // Rethrown to the caller; the outer finally block still releases the semaphore
                    // first.
                    throw ex;// pass the problem on up to the caller
                }
            }
            finally
            {
                // Runs on the false returns too, so a failed step never leaves the dispatcher
                // held.
                if (!hasSemaphore)
                    EsxHostManager.dispatcher.Release(); // must be called to avoid application dead lock
            }
            return true;
        }

        /// <summary>
        /// Empties the counter maps, guest OS map and VM result lists and drops the host and pool
        /// arrays so a new inventory pass can rebuild them. vmMOR, the provider summaries and
        /// counterInfoDb are not reset here. Errors are logged, not thrown.
        /// </summary>
        internal void ReleaseVmHostProviders()
        {
            try
            {   // these items release all the local references to local items,
                // ref counters get decremented which makes items available for GC
                if (PerfById != null)
                    PerfById.Clear();

                if (PerfByIdSmf != null)
                    PerfByIdSmf.Clear();

                for (int i = 0; i < hostMOR.Length; i++)
                {
                    VimApi.ManagedObjectReference mRef = hostMOR[i];
                }
                // Setting the arrays to null drops this collector's references to the old entity
                // lists.
                hostMOR = null;

                if (GuestOSid != null)
                    GuestOSid.Clear(); // remove contents and prepare for snapshot of vm's

                if (virtualMachineData.Count > 0)
                    virtualMachineData.Clear();

                if (virtualMachineMORs.Count > 0)
                    virtualMachineMORs.Clear();

                for (int i = 0; i < respoolMOR.Length; i++)
                {
                    VimApi.ManagedObjectReference mRef = respoolMOR[i];
                }
                respoolMOR = null;
            }
            catch (Exception e)
            {
                log.Event(LV.TIP_TOP, "ReleaseVmHostProviders() caught exception:\r\n", e.Message);
                log.Flush();
            }
        }

        /// <summary>
        /// Reads the host's full counter catalogue through pmRef, keeps a copy and builds the
        /// id-to-group maps used by every update method. Returns false, after logging, if any step
        /// throws.
        /// </summary>
        internal bool BuildObjectCounterDictionary()
        {
            bool exito = true;

            try
            {
                // Read from the service content of the current connection, so it matches the host
                // this collector is bound to.
                pmRef = connectionMgr.getSvcContent().perfManager; // every host has a perfmanager
                VimApi.PerfCounterInfo[] counterinfo =
                                (VimApi.PerfCounterInfo[])EsxPropertyCollector.GetObjectProperty(connectionMgr.getService(), pmRef, "perfCounter");
                // save a copy
                this.counterInfoDb = new VimApi.PerfCounterInfo[counterinfo.Length];
                // counterInfoDb is a new array holding the same PerfCounterInfo references as the
                // property result.
                counterinfo.CopyTo(counterInfoDb, 0);

                PerfById = new System.Collections.Generic.Dictionary<int, string>();
                if (smfDataOut)
                    PerfByIdSmf = new System.Collections.Generic.Dictionary<int, string>();
                // Logs the whole catalogue before the maps are built, only at the most verbose log
                // level.
                this.LogCounters(counterinfo);
                for (int loop = 0; loop < counterinfo.Length; loop++)
                {
                    int key = counterinfo[loop].key;
                    string sgroup = counterinfo[loop].groupInfo.key;
                    string slabel = counterinfo[loop].nameInfo.label;
                    CheckForNewCountersOrGroups(counterinfo[loop]); // check for unmapped counters or groups
                    // Dictionary.Add throws on a repeated counter key; that ends the method with
                    // false and leaves the maps partly filled.
                    PerfById.Add(key, sgroup);
                    if (smfDataOut)
                        PerfByIdSmf.Add(key, sgroup + "," + slabel);
                }
            }
            catch (System.Exception e)
            {
                exito = false;
                log.Event(LV.TIP_TOP, "BuildObjectCounterDictionary() caught exception:\r\n", e.Message);
            }
            finally
            {
                log.Flush();
            }
            return exito;
        }


        /// <summary>
        /// Lists the host systems, queries each one's provider summary and keeps both in
        /// index-matched arrays. When no hosts are found, the arrays are left as they were and the
        /// method still returns true.
        /// </summary>
        internal bool GetHostSystemProviderInformation()
        {
            bool exito = true;

            try
            {
                // Each returned item is an object array whose element 0 is the managed object
                // reference; null is passed as the root argument.
                ArrayList mHsMOR = EsxPropertyCollector.GetDecendentMoRefs(connectionMgr.getService(), connectionMgr.getSvcContent(), null, hostSystem);
                if (mHsMOR != null && mHsMOR.Count > 0)
                {
                    hostMOR = new VimApi.ManagedObjectReference[mHsMOR.Count];
                    hostPerfSum = new VimApi.PerfProviderSummary[mHsMOR.Count];
                    for (int i = 0; i < mHsMOR.Count; i++)
                    {
                        // likely one time deal
                        hostMOR[i] = (VimApi.ManagedObjectReference)((object[])mHsMOR[i])[0];
                        // The summary's refresh rate is used later as the interval id when this
                        // host is queried.
                        hostPerfSum[i] = connectionMgr.getService().QueryPerfProviderSummary(pmRef, hostMOR[i]); // refresh rate, current supported etc
                        logMsg = "Entity: " + hostMOR[i].Value + " provider refreshRate: "
                                            + hostPerfSum[i].refreshRate + "\r\n";
                        log.Event(LV.INFO, logMsg);
                    }
                }
            }
            catch (System.Exception e)
            {
                exito = false;
                log.Event(LV.TIP_TOP, "GetHostSystemProviderInformation() caught exception:\r\n", e.Message);
            }
            finally
            {
                log.Flush();
            }
            return exito;
        }


        /// <summary>
        /// Queries the latest sample of every available metric for each host, using a one-hour
        /// window on the server clock to find which metric ids exist. Failures inside the loop are
        /// logged and end the pass for this entity type without being rethrown.
        /// </summary>
        internal void GetHostSystemIntervalData()
        {
            VimApi.PerfQuerySpec perfSpec;
            VimApi.PerfQuerySpec[] perfQuerySpecA;
            DateTime before, after;

            // Uses the server's current time, so the window follows the host clock and not the
            // collector's local clock.
            DateTime curTime = connectionMgr.getService().CurrentTime(connectionMgr.getSvcRef());
            DateTime startTime = curTime.Subtract(new TimeSpan(1, 0, 0));    // back one hour
            DateTime endTime = curTime;                                      // present

            int refreshRate;
            int ii = 999;
            try
            {
                before = System.DateTime.Now;
                for (ii = 0; ii < hostMOR.Length; ii++)     // system level data collection
                {
                    VimApi.ManagedObjectReference mRef = hostMOR[ii];                           // hosts have host level VM RefId,
                    refreshRate = hostPerfSum[ii].refreshRate;
                    // Lists the metric ids with data at this refresh rate during the last hour;
                    // only those ids are then requested.
                    VimApi.PerfMetricId[] perfIdA = connectionMgr.getService().QueryAvailablePerfMetric(pmRef, mRef, startTime,
                                                                                        false, endTime, false, refreshRate, true);// QueryAvailableMetric(...)
                    if (perfIdA != null && perfIdA.Length > 0)       // supply the attributes for which to collect data
                    {
                        perfSpec = new VimApi.PerfQuerySpec();
                        perfSpec.entity = mRef;
                        perfSpec.metricId = perfIdA;
                        perfSpec.maxSample = 1;                      // most recent
                        perfSpec.maxSampleSpecified = true;
                        // Requests data at the provider's own refresh rate, the same interval id
                        // used to list the metric ids.
                        perfSpec.intervalId = refreshRate;
                        perfSpec.intervalIdSpecified = true;
                        perfQuerySpecA = new VimApi.PerfQuerySpec[] { perfSpec };       // an array of one
                        // Overwrites hostPerfData for each host that returned ids, so only the
                        // last such host's result reaches UpdateHostDataCounters.
                        hostPerfData = connectionMgr.getService().QueryPerf(pmRef, perfQuerySpecA);  // QueryPerf()
                    }
                    else
                    {
                        // Each message uses one unit of the shared budget; once it reaches zero
                        // these messages stop for all three entity types.
                        if (localThold > 0)
                        {
                            log.Event(LV.INFO, OP.NODATA, "GetHostSystemIntervalData call to QueryAvailablePerfMetric returned no Ids");
                            localThold--;
                        }
                    }
                }
                after = System.DateTime.Now;
                // Records the wall-clock time of the whole host loop for the instrumentation
                // report.
                instrumentation.TrackProviderQueries(hostSystem, after, before);
            }
            catch (System.Exception e)
            {
                string logMsg = "GetHostSystemIntervalData() caught exception: \r\n" +
                                        "\t\t\tvmMOR.Length: " + (vmMOR != null ? vmMOR.Length.ToString() : "none") + "  current iterator: " + ii.ToString() + "\r\n" +
                                        e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
        }

        //  there must be  a problem if connection to the type is established but no values found
        internal void UpdateHostDataCounters()
        {

            // Publishes hostPerfData as counters. The field is not cleared here, so it holds
            // whatever the last host query stored. For certain counters an extra base counter is
            // written with value 10000 so the pair can be read as a ratio.
            VimApi.PerfEntityMetricBase[] pValArray = hostPerfData;
            string group = "";
            string instance = "";
            int counterId = 0;
            try
            {
                // Nothing to publish: returns before writing the .smfdata interval header.
                if (pValArray == null || pValArray.Length <= 0)
                {
                    log.Event(LV.INFO, OP.NODATA, "UpdateHostDataCounters() found empty PerfEntityBase[] object");
                    return;
                }

                // The header comes before any record of this interval.
                if (smfDataOut)
                    DtsDataLog.WriteSentryVmIntervalHeader(CollectorUtils.hostVMwareName, interval);

                // for each p-metric type
                for (int ii = 0; ii < pValArray.Length; ii++)
                {
                    // Each entity is cast to PerfEntityMetric and each series to
                    // PerfMetricIntSeries; any other subtype throws, and the catch below ends the
                    // pass.
                    VimApi.PerfEntityMetric pMetric = (VimApi.PerfEntityMetric)pValArray[ii];
                    VimApi.PerfMetricSeries[] pSeries = pMetric.value;

                    // A null series returns from the whole method, so entities after this one are
                    // not published this interval, unlike the VM method, which moves on.
                    if (pSeries == null)
                    {
                        log.Event(LV.INFO, OP.NODATA, "GetHostDataCounters found QueryPerf returned no data");
                        return;
                    }

                    for (int ai = 0; ai < pSeries.Length; ai++)
                    {
                        VimApi.PerfMetricIntSeries intSeries = (VimApi.PerfMetricIntSeries)pSeries[ai];
                        long[] aLongValues = intSeries.value;

                        for (int iy = 0; iy < aLongValues.Length; iy++)
                        {
                            instance = pSeries[ai].id.instance.ToString();
                            long lValue = aLongValues[iy];
                            counterId = pSeries[ai].id.counterId;
                            // The group comes from the counter key; a key missing from PerfById
                            // throws and abandons the rest of the pass.
                            group = PerfById[counterId].ToString();  // mapping done when attributes attained

                            // if Datastore instance, change from MOR.Value to CANONICAL Name
                            OverrideInstanceNamesIfNecessary(group, ref instance); // datasource

                            // Publishes the raw value under this collector's host name, the DNS
                            // name, the group and the possibly renamed instance.
                            DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, counterId, instance, lValue, this.activeInstances, this.activeInterval);
                            // At most one base counter from this chain is written per value: the
                            // first matching check wins. Each base uses 10000 as its value.
                            if (DtsPerf.IsHostCpuUsage(counterId))
                            {   // host cpu usage base value
                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, DtsPerf.GetHostCpuBase(counterId), instance, 10000, this.activeInstances, this.activeInterval);
                            }
                            else if (DtsPerf.IsSysCpuPct(counterId))
                            {   // ESX service console usage base value
                                int counterIdB = DtsPerf.GetSysCpuBase(counterId);

                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, counterIdB, instance, 10000, this.activeInstances, this.activeInterval);
                            }
                            else if (DtsPerf.IsRescpuPct(counterId))
                            {   // VMkernal core usage base value
                                int counterIdB = DtsPerf.GetRescpuBase(counterId);
                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, counterIdB, instance, 10000, this.activeInstances, this.activeInterval);
                            }
                            else if (DtsPerf.IsVmMemoryUsage(counterId))
                            {   // host memory usage base value
                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, DtsPerf.GetVmMemoryBase(counterId), instance, 10000, this.activeInstances, this.activeInterval);
                            }
                            else if (DtsPerf.IsHostDatastoreBase(counterId)) // datastore base
                            {   // report disk %used as (used/total * 10,000)
                                // Example from the rule above: a datastore 25% full reports
                                // used/total * 10,000 = 2,500 against this base of 10,000.
                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, DtsPerf.GetHostDatastoreBase(counterId), 
                                                                                         instance, // override name of instance
                                                                                        10000, this.activeInstances, this.activeInterval);
                            }


                            // Checked separately from the chain above. A VSAN base counter gets
                            // its own 10000 base and is not written to .smfdata; every other
                            // counter is written there when smfDataOut is on.
                            if (DtsPerf.IsVSANBase(counterId)) // max capacity
                            {
                                DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.hostVMwareName, dnsHostName, group, DtsPerf.GetVSANBase(counterId), instance,
                                                                       10000, this.activeInstances, this.activeInterval);  // base is 10,000
                            }
                            else if (smfDataOut)
                            {
                                DtsDataLog.WriteSentryVmData(CollectorUtils.hostVMwareName, interval, PerfByIdSmf[counterId], counterId, instance, lValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // One failing value abandons the rest of the host pass; the log shows the last
                // group, counter and instance seen.
                string logMsg = "UpdateHostDataCounters() caught exception for group: " + group + 
                                                " counterId : " + counterId.ToString() +
                                                " instance: " + instance + "\r\n" +
                                                e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
        }


        // change the instance name for datasource
        private string OverrideInstanceNamesIfNecessary(string group, ref string instance)
        {
            // Applies only to the DATASTORE group, compared case-insensitively, and to a non-empty
            // instance. A known managed object value is replaced by its canonical name; an unknown
            // one causes a refresh of Datastores unless it is already listed as missing, and if
            // that refresh does not find it, the name is added to MissingDatastores so it does not
            // trigger another refresh.
            if (group.ToUpper() == "DATASTORE"
              && instance != null && instance.Length > 0
              && this.Datastores != null)
            {
                if (Datastores.ContainsKey(instance))
                {
                    // Known datastore: the ref parameter now carries the canonical name back to
                    // the caller.
                    instance = Datastores[instance];
                }
                else    // new DataStore added to host
                {
                    // future: this can be costly in real-time
                    if (!MissingDatastores.Contains(instance)) // update the list
                        EsxPropertyCollector.UpdateDatastores(connectionMgr.getService(), connectionMgr.getSvcContent(), Datastores);
                    // either it got added after update or it is missing from the host querried
                    if (!Datastores.ContainsKey(instance) && !MissingDatastores.Contains(instance))
                        MissingDatastores.Add(instance);  // ok, provide "missing" zero results
                    else
                        instance = Datastores[instance];  // good, provide the canonical name
                }
            }
            // The callers here use the ref parameter and ignore this return value.
            return instance;
        }

        /// <summary>
        /// Lists the virtual machines, queries each one's provider summary and records its guest OS
        /// name. GuestOSid is rebuilt even when no VMs are found, while vmMOR and vmPerfSum then
        /// keep their earlier value.
        /// </summary>
        internal bool GetVirtualMachineProviderInformation()
        {
            bool exito = true;

            try
            {
                ArrayList mVmMOR = EsxPropertyCollector.GetDecendentMoRefs(connectionMgr.getService(), connectionMgr.getSvcContent(), null, virtualMachine);
                // A new map on every call, so names from an earlier inventory do not carry over.
                GuestOSid = new Dictionary<string, string>(); // hash table containing ["VmRefId"]{"Guest OS")
                if (mVmMOR != null && mVmMOR.Count > 0)
                {
                    vmMOR = new VimApi.ManagedObjectReference[mVmMOR.Count];
                    vmPerfSum = new VimApi.PerfProviderSummary[mVmMOR.Count];
                    logMsg = "Virtual machine count: " + mVmMOR.Count.ToString();
                    for (int i = 0; i < mVmMOR.Count; i++)
                    {
                        // Element 0 of each item is the VM's managed object reference and element
                        // 1 its guest OS name.
                        vmMOR[i] = (VimApi.ManagedObjectReference)((object[])mVmMOR[i])[0];
                        string entity = vmMOR[i].Value;                         // one time only inventory
                        string gos = (string)((object[])mVmMOR[i])[1];          // one time only Guest OS Name
                        vmPerfSum[i] = connectionMgr.getService().QueryPerfProviderSummary(pmRef, vmMOR[i]); // fresh rate and availability of real time stats
                        // A repeated entity value makes Add throw, which ends the method with
                        // false.
                        GuestOSid.Add(entity,gos);                              // maintain a static GuestOS inventory
                        logMsg += ("\r\n\t\tGuest OS: " + entity + " - " + gos + " refresh rate:" + vmPerfSum[i].refreshRate.ToString());
                    }
                    logMsg += "\r\n";
                    log.Event(LV.INFO, logMsg);
                }
            }
            catch (System.Exception e)
            {
                log.Event(LV.TIP_TOP, "GetVirtualMachineProviderInformation() caught exception:\r\n", e.ToString());
                exito = false;
            }
            finally
            {
                log.Flush();
            }
            return exito;
        }

        /// <summary>
        /// Same query pattern as the host method, but each VM's result is appended with its
        /// reference to the parallel lists instead of replacing one field.
        /// </summary>
        internal void GetVirtualMachineIntervalData()
        {
            VimApi.PerfQuerySpec perfSpec;
            VimApi.PerfQuerySpec[] perfQuerySpecA;
            VimApi.PerfEntityMetricBase[] v;   // the return value
            DateTime before, after;

            DateTime curTime = connectionMgr.getService().CurrentTime(connectionMgr.getSvcRef());
            DateTime startTime = curTime.Subtract(new TimeSpan(1, 0, 0));    // back one hour
            DateTime endTime = curTime;                                      // present

            int refreshRate;
            int ii = 999;
            try
            {
                before = System.DateTime.Now;
                // No VM inventory: returns with nothing queried and no timing recorded.
                if (this.vmMOR == null)
                    return;

                for (ii = 0; ii < this.vmMOR.Length; ii++)     // vm level data collection
                {
                    VimApi.ManagedObjectReference mRef = this.vmMOR[ii];          // VM level mor, issue query id
                    refreshRate = this.vmPerfSum[ii].refreshRate;
                    VimApi.PerfMetricId[] perfIdA = connectionMgr.getService().QueryAvailablePerfMetric(pmRef, mRef, startTime,
                                                                                      false, endTime, false, refreshRate, true);// QueryAvailableMetric(...)
                    if (perfIdA != null && perfIdA.Length > 0)           // supply the attributes for which to collect data
                    {
                        perfSpec = new VimApi.PerfQuerySpec();
                        perfSpec.entity = mRef;
                        perfSpec.metricId = perfIdA;
                        perfSpec.maxSample = 1;                      // most recent
                        perfSpec.maxSampleSpecified = true;
                        perfSpec.intervalId = refreshRate;
                        perfSpec.intervalIdSpecified = true;
                        perfQuerySpecA = new VimApi.PerfQuerySpec[] { perfSpec };           // an array of one
                        v = connectionMgr.getService().QueryPerf(pmRef, perfQuerySpecA);    // QueryPerf()
                        // Both lists are appended together, keeping entry ix of each for the same
                        // VM.
                        virtualMachineData.Add(v);
                        virtualMachineMORs.Add(mRef);
                    }
                    else
                    {
                        // Draws from the same message budget as the host and pool queries.
                        if (localThold > 0)
                        {
                            string s = mRef.Value.ToString();
                            log.Event(LV.VERY_NOISY, OP.VMDATA, "GetVirtualMachineIntervalData call to QueryAvailablePerfMetric returned no Ids for VM# ", s);
                            --localThold;
                        }
                    }
                }
                after = System.DateTime.Now;    // only tracks performace mgr queries based on machine and for last iteration in list
                instrumentation.TrackProviderQueries(virtualMachine, after, before);
            }
            catch (System.Exception e)
            {
                string logMsg = "GetVirtualMachineIntervalData() caught exception: \r\n" +
                                        "\t\t\tvmMOR.Length: " + this.vmMOR.Length.ToString() + "  current iterator: " + ii.ToString() + "\r\n" +
                                        e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
        }

        /// <summary>
        /// Reads the parallel lists filled by GetVirtualMachineIntervalData. Both are cleared in
        /// the finally, even after an exception or early return, so no data carries into the next
        /// interval. An entity with a null pSeries is logged and skipped; the other VMs go on.
        /// </summary>
        internal void UpdateVirtualMachineDataCounters()
        {
            string group = "";
            string instance = "";
            int counterId = 0;
            string gos = "";
            try
            {
                if (smfDataOut)
                    DtsDataLog.WriteSentryVmIntervalHeader(CollectorUtils.vmVMwareName, interval);

                for (int ix = 0; ix < this.virtualMachineData.Count; ix++)
                {
                    // Paired by index: the result at ix belongs to the VM reference at ix.
                    VimApi.PerfEntityMetricBase[] pValArray = (VimApi.PerfEntityMetricBase[])virtualMachineData[ix];
                    VimApi.ManagedObjectReference mRef = (VimApi.ManagedObjectReference)virtualMachineMORs[ix];
                    // A VM whose query returned no entities is skipped without a log message.
                    if (pValArray != null && pValArray.Length > 0)  // if no metrics retrieved, handle it
                    {
                        for (int ii = 0; ii < pValArray.Length; ii++)
                        {
                            VimApi.PerfEntityMetric pMetric = (VimApi.PerfEntityMetric)pValArray[ii];
                            VimApi.PerfMetricSeries[] pSeries = pMetric.value;

                            if (pSeries == null)
                            {
                                log.Event(LV.WARNING, OP.VMDATA, "UpdateVirtualMachineDataCounters empty PerfMetricSeries[] object array");
                                continue; // no series no data for this one; the other VMs go on
                            }

                            for (int ai = 0; ai < pSeries.Length; ai++)
                            {
                                VimApi.PerfMetricIntSeries intSeries = (VimApi.PerfMetricIntSeries)pSeries[ai];
                                long[] aLongValues = intSeries.value; // interface: long getValue() // should only one

                                for (int iy = 0; iy < aLongValues.Length; iy++)
                                {
                                    instance = pSeries[ai].id.instance;
                                    long lValue = aLongValues[iy];
                                    counterId = pSeries[ai].id.counterId;
                                    // Looked up per value; an unknown VM gets a placeholder name
                                    // from RetrieveGuestOsName.
                                    gos = RetrieveGuestOsName(mRef.Value);


                                    // VmFilter Check by Guest OS
                                    if (!DtsFilterParameters.MachinesFilterEnabled()   // no VM filter
                                      || (DtsFilterParameters.MachinesFilterEnabled() && DtsFilterParameters.ProvideThisGuest(gos)) // possible based on Guest OS
                                        )
                                    {
                                        // Looked up only for values that passed the filter, so
                                        // filtered-out counters never need a mapping.
                                        group = PerfById[counterId].ToString();  // mapping done when attributes retreived
                                        // change datastore instance names
                                        OverrideInstanceNamesIfNecessary(group, ref instance);

                                        // reports the metric
                                        DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.vmVMwareName, dnsHostName, gos, group, counterId, instance, lValue, this.activeInstances, this.activeInterval);

                                        // At most one base counter per value, each with value
                                        // 10000, as in the host method but with the VM CPU base in
                                        // place of the host CPU base.
                                        if (DtsPerf.IsVmCpuUsage(counterId))
                                        {
                                            // special case base - report the base
                                            DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.vmVMwareName, dnsHostName, gos, group, DtsPerf.GetVmCpuBase(counterId), instance, 10000, this.activeInstances, this.activeInterval);
                                        }
                                        else if (DtsPerf.IsRescpuPct(counterId))
                                        {   // store VMkernal core usage
                                            int counterIdB = DtsPerf.GetRescpuBase(counterId);
                                            DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.vmVMwareName, dnsHostName, gos, group, counterIdB, instance, 10000, this.activeInstances, this.activeInterval);
                                        }
                                        else if (DtsPerf.IsVmMemoryUsage(counterId))
                                        {   // store VM memory usage versus memory (un)granted
                                            DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.vmVMwareName, dnsHostName, gos, group, DtsPerf.GetVmMemoryBase(counterId), instance, 10000, this.activeInstances, this.activeInterval);
                                        }

                                        // emit .smfdata if its enabled
                                        if (smfDataOut)
                                            DtsDataLog.WriteSentryVmData(CollectorUtils.vmVMwareName, interval, gos, PerfByIdSmf[counterId], counterId, instance, lValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // One failure abandons the remaining VMs for this interval; the finally block
                // still empties both lists.
                string logMsg = "UpdateHostDataCounters() caught exception for group: " + group + 
                                                " counterId : " + counterId.ToString() +
                                                " guest OS name: " + gos +
                                                " instance: " + instance + "\r\n" +
                                                e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
            finally
            {   // clear collected data
                this.virtualMachineData.Clear();
                this.virtualMachineMORs.Clear();
            }
        }

        // Guest OS does not change during the collection process
        internal string RetrieveGuestOsName(string key)
        {
            // Returns the stored guest OS name. An unknown key gets a placeholder such as "GuestOS
            // entity k name missing" for key k; it is stored, so later lookups of k return it
            // without logging again.
            string gos;
            try
            {   // is key in the DB
                gos = GuestOSid[key];
            }
            catch (Exception)
            {   // key not found, not likely since inventory was taken at snapshot
                gos = "GuestOS entity " + key + " name missing";
                GuestOSid.Add(key, gos);    // put it in the DB and move on, results are not good being here
                log.Event(LV.INFO, gos, " added to dictionary: ");
            }
            return gos;
        }

        /// <summary>
        /// Lists the resource pools and their provider summaries, like
        /// GetHostSystemProviderInformation. When none are found, the arrays are left as they were
        /// and the method still returns true.
        /// </summary>
        internal bool GetResourcePoolProviderInformation()
        {
            bool exito = true;

            try
            {
                ArrayList mHsMOR = EsxPropertyCollector.GetDecendentMoRefs(connectionMgr.getService(), connectionMgr.getSvcContent(), null, resourcePool);
                if (mHsMOR != null && mHsMOR.Count > 0)
                {
                    respoolMOR = new VimApi.ManagedObjectReference[mHsMOR.Count];
                    respoolPerfSum = new VimApi.PerfProviderSummary[mHsMOR.Count];
                    for (int i = 0; i < mHsMOR.Count; i++)
                    {
                        // likely one time deal
                        respoolMOR[i] = (VimApi.ManagedObjectReference)((object[])mHsMOR[i])[0];
                        respoolPerfSum[i] = connectionMgr.getService().QueryPerfProviderSummary(pmRef, respoolMOR[i]); // refresh rate, current supported etc
                        logMsg = "Entity: " + respoolMOR[i].Value + " provider refreshRate: "
                                            + respoolPerfSum[i].refreshRate + "\r\n";
                        log.Event(LV.INFO, logMsg);
                    }
                }
            }
            catch (System.Exception e)
            {
                exito = false;
                log.Event(LV.TIP_TOP, "GetResourcePoolProviderInformation() caught exception:\r\n", e.Message);
            }
            finally
            {
                log.Flush();
            }
            return exito;
        }

        /// <summary>
        /// Same pattern as the host query. respoolPerfData holds the results of every pool that
        /// returned metric ids.
        /// </summary>
        internal void GetResourcePoolIntervalData()
        {
            VimApi.PerfQuerySpec perfSpec;
            VimApi.PerfQuerySpec[] perfQuerySpecA;
            DateTime before, after;

            DateTime curTime = connectionMgr.getService().CurrentTime(connectionMgr.getSvcRef());
            DateTime startTime = curTime.Subtract(new TimeSpan(1, 0, 0));    // back one hour
            DateTime endTime = curTime;                                      // present

            int refreshRate;
            int ii = 999;
            try
            {
                before = System.DateTime.Now;
                // Starts empty on each pass, so results from the previous interval are not kept.
                List<VimApi.PerfEntityMetricBase> poolsPerfData = new List<VimApi.PerfEntityMetricBase>();
                for (ii = 0; ii < respoolMOR.Length; ii++)     // resource pool level data collection
                {
                    VimApi.ManagedObjectReference mRef = respoolMOR[ii];
                    refreshRate = respoolPerfSum[ii].refreshRate;
                    VimApi.PerfMetricId[] perfIdA = connectionMgr.getService().QueryAvailablePerfMetric(pmRef, mRef, startTime,
                                                                                        false, endTime, false, refreshRate, true);// QueryAvailableMetric(...)
                    if (perfIdA != null && perfIdA.Length > 0)       // supply the attributes for which to collect data
                    {
                        perfSpec = new VimApi.PerfQuerySpec();
                        perfSpec.entity = mRef;
                        perfSpec.metricId = perfIdA;
                        perfSpec.maxSample = 1;                      // most recent
                        perfSpec.maxSampleSpecified = true;
                        perfSpec.intervalId = refreshRate;
                        perfSpec.intervalIdSpecified = true;
                        perfQuerySpecA = new VimApi.PerfQuerySpec[] { perfSpec };       // an array of one
                        VimApi.PerfEntityMetricBase[] poolPerfData = connectionMgr.getService().QueryPerf(pmRef, perfQuerySpecA);  // QueryPerf()
                        // A null query result adds nothing, but the array is still rebuilt from
                        // what was collected so far.
                        if (poolPerfData != null)
                            poolsPerfData.AddRange(poolPerfData);
                        // Rebuilt after each pool with metric ids, so if an exception stops the
                        // loop, the pools already queried remain in respoolPerfData.
                        respoolPerfData = poolsPerfData.ToArray();
                    }
                    else
                    {
                        if (localThold > 0)
                        {
                            log.Event(LV.INFO, OP.NODATA, "GetResourcePoolIntervalData call to QueryAvailablePerfMetric returned no Ids");
                            localThold--;
                        }
                    }
                }
                after = System.DateTime.Now;
                instrumentation.TrackProviderQueries(resourcePool, after, before);
            }
            catch (System.Exception e)
            {
                string logMsg = "GetResourcePoolIntervalData() caught exception: \r\n" +
                                        "\t\t\tvmMOR.Length: " + (vmMOR != null ? vmMOR.Length.ToString() : "none") + "  current iterator: " + ii.ToString() + "\r\n" +
                                        e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
        }

        /// <summary>
        /// Publishes respoolPerfData like the host method, but without datastore renaming or base
        /// counters.
        /// </summary>
        internal void UpdateResourcePoolDataCounters()
        {

            VimApi.PerfEntityMetricBase[] pValArray = respoolPerfData;
            string group = "";
            string instance = "";
            int counterId = 0;
            try
            {
                // Nothing to publish: returns before writing the .smfdata header.
                if (pValArray == null || pValArray.Length <= 0)
                {
                    log.Event(LV.INFO, OP.RESPOOL, "UpdateResourcePoolDataCounters() found empty PerfEntityBase[] object");
                    return;
                }

                if (smfDataOut)
                    DtsDataLog.WriteSentryVmIntervalHeader(CollectorUtils.respoolVMwareName, interval);

                //  loop over metric results and update counterset base instance
                for (int ii = 0; ii < pValArray.Length; ii++)
                {
                    VimApi.PerfEntityMetric pMetric = (VimApi.PerfEntityMetric)pValArray[ii];
                    VimApi.PerfMetricSeries[] pSeries = pMetric.value;

                    // A null series ends the whole pool pass, as in the host method.
                    if (pSeries == null)
                    {
                        log.Event(LV.INFO, OP.RESPOOL, "GetResourcePoolDataCounters found QueryPerf returned no data");
                        return;
                    }

                    for (int ai = 0; ai < pSeries.Length; ai++)
                    {
                        VimApi.PerfMetricIntSeries intSeries = (VimApi.PerfMetricIntSeries)pSeries[ai];
                        long[] aLongValues = intSeries.value; // interface: long getValue() // should only one !!!
                        
                        for (int iy = 0; iy < aLongValues.Length; iy++)
                        {
                            instance = pSeries[ai].id.instance;
                            long lValue = aLongValues[iy];
                            counterId = pSeries[ai].id.counterId;
                            group = PerfById[counterId].ToString();  // mapping done when attributes attained
                            
                            // Pool values keep their raw instance names, since no datastore
                            // override is applied here.
                            DtsPerfLibUpdater.UpdateCounterSetCounter(this, CollectorUtils.respoolVMwareName, dnsHostName, group, counterId, instance, lValue, this.activeInstances, this.activeInterval);

                            if (smfDataOut)
                                DtsDataLog.WriteSentryVmData(CollectorUtils.respoolVMwareName, interval, PerfByIdSmf[counterId], counterId, instance, lValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string logMsg = "UpdateResourcePoolDataCounters() caught exception for group: " + group + 
                                                " counterId : " + counterId.ToString() +
                                                " instance: " + instance + "\r\n" +
                                                e.ToString();
                log.Event(LV.WARNING, OP.COLLDATA, logMsg);
            }
        }
        
        /// <summary>
        /// Linear search of counterInfoDb for the given key; returns null when no counter has it.
        /// BuildObjectCounterDictionary must have filled counterInfoDb first.
        /// </summary>
        internal VimApi.PerfCounterInfo GetCounterInfo(int counterId)
        {
            VimApi.PerfCounterInfo ret = null;
                        
            for (int ix = 0; ix < counterInfoDb.Length; ix++)
            {
                if (counterInfoDb[ix].key == counterId)
                {
                    ret = counterInfoDb[ix];
                    break;
                }
            }

            return ret;
        }

        internal void CheckForNewCountersOrGroups(VimApi.PerfCounterInfo cInfo)
        {   // those that have not been mapped before
            // Logs full details when DtsPerf reports the key or the group label as unknown. Note
            // that the check uses the group label, while PerfById stores the group key.
            if (DtsPerf.IsUnKnownCounter(cInfo.key) || DtsPerf.IsUnKnownGroup(cInfo.groupInfo.label))
            {
                logMsg = "Unknown group or counter: " + cInfo.key.ToString() + "\r\n\t\tgroup: " + cInfo.groupInfo.label + "\r\n" +
                         "\t\tname: " + cInfo.nameInfo.label + "\r\n" +
                         "\t\tsummary: " + cInfo.nameInfo.summary + "\r\n" +
                         "\t\tunits: " + cInfo.unitInfo.label + "\r\n" +
                         "\t\tstatType: " + cInfo.rollupType + "\r\n" +
                         "\t\tstatType: " + cInfo.statsType.ToString() + "\r\n";
                log.Event(LV.INFO, logMsg);
            }
        }

        internal void LogCounters(VimApi.PerfCounterInfo[] cInfo)
        {
            // The whole inventory string is built only at the most verbose level, so other levels
            // skip the string building entirely.
            if (log.GetLogLevel() == LV.VERY_NOISY) // !!! WARNING COSTLY STRING OPERATIONS, FACTORED OUT IF NOT OF INTEREST
            {
                this.logMsg = "\r\nManaged Object Browser perf counter inventory";
                this.logMsg += "\r\ncounter Id,group,name,units,rollupType,statsType,summary,";
                for (int i = 0; i < cInfo.Length; i++)
                {
                    // One comma-separated row per counter, in the column order given by the header
                    // line above.
                    logMsg += "\r\n" + cInfo[i].key.ToString() + "," +
                              cInfo[i].groupInfo.label + "," +
                              cInfo[i].nameInfo.label + "," +
                              cInfo[i].unitInfo.label + "," +
                              cInfo[i].rollupType + "," +
                              cInfo[i].statsType + "," +
                              cInfo[i].nameInfo.summary + ",";
                }
                logMsg += "\r\n";
                log.Event(LV.VERY_NOISY, logMsg);
            }
        }
    } // EsxHostDataCollector
}
