/*
 * Builds the set of hosts to collect from the parameter file's logins plus, given a vCenter login,
 * the hosts that vCenter manages. It then starts a background collector thread for each host and
 * records the thread and its collector under the collectors lock. A monitor thread wakes once per
 * collection interval, finds threads that ended while their host is marked as an authentication
 * failure, rereads the logins and starts those hosts again. StopCollectors sets the shared exit
 * event, which the monitor and the connection retries watch, then joins every thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Runs one VmHostCollector thread per host. The dispatcher lets the threads query their hosts
    /// one at a time. A host whose thread ended with an authentication failure is started again,
    /// with the credentials read anew, once per collection interval.
    /// </summary>
    internal static class EsxHostManager
    {
        /// <summary>
        /// Created with one free slot out of one, so at most one thread holds it at a time.
        /// </summary>
        internal static Semaphore dispatcher = new Semaphore(1, 1);
        private static Dictionary<string, Thread> collectors = new Dictionary<string, Thread>();
        internal static Dictionary<string, EsxHostDataCollector> hostCollectors = new Dictionary<string, EsxHostDataCollector>();
        private static Thread monitor;

        /// <summary>
        /// The hosts to collect and their logins: the ESX hosts named in the parameter file and,
        /// with a vCenter login, the hosts that the vCenter manages (each with its own entry or the
        /// "*" entry); hosts that the machine list leaves out are skipped.
        /// </summary>
        internal static Dictionary<string, DtsCredential> GetHostCredentials()
        {
            DtsCredentialManager credentials = new DtsCredentialManager();
            credentials.SetXmlFilePath(DtsRunParameters.GetFilePath());
            Hashtable esxCredentials = credentials.GetESXHostCredentials();
            // The "*" entry serves vCenter-managed hosts that have no entry of their own; it never
            // becomes a host itself.
            DtsCredential anyHost = esxCredentials["*"] as DtsCredential;
            Dictionary<string, DtsCredential> hosts = new Dictionary<string, DtsCredential>();
            foreach (DictionaryEntry entry in esxCredentials)
                if ((string)entry.Key != "*")
                    hosts[(string)entry.Key] = (DtsCredential)entry.Value;

            // Null when the file holds no vCenter login (the credential manager logs that).
            DtsCredential vCenter = credentials.GetVCenterCredential();
            if (vCenter != null)
            {
                EsxConnectionManager connection = new EsxConnectionManager();
                if (SentryVMControl.SentryConnect(vCenter.GetHostName(), vCenter.GetUserId(), vCenter.GetPassword(),
                                                  DtsRunParameters.GetRetryCount(), DtsRunParameters.GetRetryDelayMsecs(), ref connection))
                {
                    Hashtable names = EsxPropertyCollector.GetHostSystemNames(connection.getService(), connection.getSvcContent(),
                                                                             connection.getSvcContent().rootFolder, "HostSystem");
                    connection.Disconnect();
                    // A null name table counts as no hosts. Example: vCenter reports hostA and
                    // hostB, and the file holds hostA and "*". hostA keeps its own login and hostB
                    // gets the "*" login; without "*", hostB is left out.
                    foreach (string name in names == null ? new ArrayList() : new ArrayList(names.Keys))
                    {
                        DtsCredential login = esxCredentials[name] as DtsCredential ?? anyHost;
                        if (login != null && !hosts.ContainsKey(name))
                            hosts[name] = login;
                    }
                }
            }

            // The keys are copied first because removing from a dictionary while enumerating it
            // throws.
            foreach (string host in new List<string>(hosts.Keys))
            {
                if (DtsFilterParameters.MachinesFilterEnabled() && !DtsFilterParameters.ProvideThisHost(host))
                {
                    log.Event(LV.INFO, "EsxHostManager host filtered out: ", host);
                    hosts.Remove(host);
                }
            }
            return hosts;
        }

        internal static void StartCollectors()
        {
            // Reset so that an exit event set by an earlier StopCollectors does not end the new
            // monitor's wait at once.
            DtsThreadSynch.ExitThreadEvent.Reset();
            foreach (KeyValuePair<string, DtsCredential> host in GetHostCredentials())
                StartCollector(host.Key, host.Value);
            // Zero only when no host had a login or passed the filter, since each StartCollector
            // call adds one entry.
            if (collectors.Count == 0)
                log.Event(LV.TIP_TOP, "EsxHostManager found no host credentials in ", DtsRunParameters.GetFilePath());
            monitor = new Thread(RestartFailedHosts);
            monitor.IsBackground = true;
            monitor.Name = "EsxHostManager";
            monitor.Start();
        }

        private static void StartCollector(string host, DtsCredential login)
        {
            EsxHostDataCollector collector = new EsxHostDataCollector(login.GetUserId(), login.GetPassword(), host,
                DtsRunParameters.GetEmitSmfDataOutput(), DtsRunParameters.GetRetryCount(), DtsRunParameters.GetRetryDelayMsecs());
            Thread thread = new Thread(collector.VmHostCollector);
            thread.IsBackground = true;
            lock (collectors)
            {
                collectors[host] = thread;
                hostCollectors[host] = collector;
            }
            thread.Start(collector);
        }

        private static void RestartFailedHosts()
        {
            // WaitOne returns true once the exit event is set, which ends the loop. Otherwise it
            // times out after the interval, which is reread on every pass (60,000 ms by default).
            while (!DtsThreadSynch.ExitThreadEvent.WaitOne(DtsRunParameters.GetCollectIntervalMsecs(), false))
            {
                List<string> failed = new List<string>();
                lock (collectors)
                    foreach (KeyValuePair<string, Thread> collector in collectors)
                        if (!collector.Value.IsAlive && EsxHostAuthFailures.HasFailure(collector.Key))
                            failed.Add(collector.Key);
                if (failed.Count == 0)
                    continue;
                // Logins are reread so that corrected credentials are used; a host that no longer
                // appears is skipped.
                Dictionary<string, DtsCredential> logins = GetHostCredentials();
                foreach (string host in failed)
                {
                    // The zero wait only polls the exit event, so no host is restarted once
                    // shutdown has begun.
                    if (!logins.ContainsKey(host) || DtsThreadSynch.ExitThreadEvent.WaitOne(0, false))
                        continue;
                    log.Event(LV.WARNING, "EsxHostManager retrying host after authentication failure: ", host);
                    StartCollector(host, logins[host]);
                }
            }
        }

        /// <summary>Signals every thread to end and waits for them.</summary>
        internal static void StopCollectors()
        {
            DtsThreadSynch.ExitThreadEvent.Set();
            List<Thread> threads;
            lock (collectors)
            {
                // Threads are copied and the maps cleared under the lock, but joined outside it,
                // because the monitor takes the same lock and would otherwise never finish.
                threads = new List<Thread>(collectors.Values);
                collectors.Clear();
                hostCollectors.Clear();
            }
            if (monitor != null)
                threads.Add(monitor);
            foreach (Thread thread in threads)
                thread.Join();
        }
    }
}
