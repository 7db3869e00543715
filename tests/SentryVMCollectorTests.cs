/*
 * Runs the collector in-process against two hosts whose inventories sit in a temporary folder,
 * then checks the instances it publishes, the rows of its data file and its text log. A class
 * fixture builds that folder once for the whole class, points the inventory setting at it and
 * registers a service whose ImagePath names an executable in it. Each test instance deletes
 * earlier data files and records how long the text log already is, so NewLog holds only this
 * test's lines. Every test body runs through OwnDomain.Run: it stores logins, starts the logs,
 * then the provider, and stops the provider afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using SentryVmVMwareDataCollector;
using Xunit;
using static Tests.Waiting;

namespace Tests
{
    /// <summary>
    /// The collector's folder (ImagePath of the service), which holds the inventories of two ESX
    /// hosts: esx1.lab.local, the vSphere stand-in's sample, and esx2.lab.local, its copy with
    /// other host CPU values.
    /// </summary>
    public sealed class SentryVMFolderFixture : IDisposable
    {
        /// <summary>
        /// The registry path of the service entry that the constructor creates and Dispose deletes.
        /// </summary>
        const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\Performance Sentry VM";
        /// <summary>
        /// A new name for each fixture, so runs never share leftover files.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "sentryvm-" + Guid.NewGuid().ToString("N"));

        public SentryVMFolderFixture()
        {
            // Copies the stub files without any bin or obj folders, then derives each host's
            // inventory from SampleInventory.xml.
            Repository.CopyFolder(Path.Combine(Repository.Root, "stubs", "VimApi"), Folder);
            string sample = File.ReadAllText(Path.Combine(Folder, "SampleInventory.xml"));
            File.WriteAllText(Path.Combine(Folder, "esx1.lab.local.xml"), sample);
            // esx2 also has a network datastore, listed first, and a guest (b) without tools, which reports no address.
            File.WriteAllText(Path.Combine(Folder, "esx2.lab.local.xml"), sample.Replace("esx1", "esx2").Replace("values=\"1500,2500\"", "values=\"1500,3500\"")
                .Replace("<Item mor=\"Datastore\">datastore1</Item>", "<Item mor=\"Datastore\">nas1</Item><Item mor=\"Datastore\">datastore1</Item>")
                .Replace("</Inventory>", "<Object type=\"Datastore\" id=\"nas1\"><Property name=\"name\">nas1</Property><Property name=\"info\" type=\"DatastoreInfo\"><name>nas1</name></Property></Object></Inventory>")
                .Replace("<Property name=\"guest.ipAddress\">10.20.0.12</Property>", ""));
            // Set after the copy, so the setting names the folder that now holds both host files.
            Environment.SetEnvironmentVariable(VimApi.Inventory.Setting, Folder);
            // The quoted ImagePath puts the service executable inside Folder, which is where the
            // tests look for the collector's data and log files.
            using (RegistryKey service = Registry.LocalMachine.CreateSubKey(ServiceKey))
                service.SetValue("ImagePath", "\"" + Folder + "\\SentryVMService.exe\"");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey);
            // The recursive delete also removes the data and log files the tests left behind.
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// The collector run from behind the licence, as the service starts it once the licence is
    /// granted: its hosts are the vSphere stand-in's, its logins are stored with VMCmd. Like the
    /// service's process, each test's domain starts and stops the collector and its logs once.
    /// </summary>
    [Serializable]
    public class SentryVMCollectorTests : IClassFixture<SentryVMFolderFixture>, IDisposable
    {
        const string Host = "esx1.lab.local";
        const string OtherHost = "esx2.lab.local";
        readonly string folder;
        /// <summary>
        /// The machine list sits beside the test assemblies, and only one test writes it; Dispose
        /// deletes it after every test so the other tests see all guests.
        /// </summary>
        readonly string machineList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SentryVMMachineList.xml");
        readonly int logStart;

        public SentryVMCollectorTests(SentryVMFolderFixture fixture)
        {
            folder = fixture.Folder;
            foreach (string data in Directory.GetFiles(folder, "*.smfdata"))
                File.Delete(data);
            // With no log yet the offset is 0; otherwise it is the log's current length, so text
            // from earlier tests in the shared folder is skipped.
            logStart = Directory.GetFiles(folder, "*.SentryVM.LOG").Length == 0 ? 0 : TextLog.Length;
        }

        public void Dispose()
        {
            File.Delete(machineList);
        }

        /// <summary>
        /// Null while no data file exists; SingleOrDefault throws if there is more than one.
        /// </summary>
        string DataFile => Directory.GetFiles(folder, "*.SentryVM.smfdata").SingleOrDefault();

        /// <summary>What the text log holds since this test began.</summary>
        string NewLog => TextLog.Substring(logStart);

        string TextLog
        {
            get
            {
                string path = Directory.GetFiles(folder, "*.SentryVM.LOG").Single();
                // Opened with FileShare.ReadWrite so it can be read while the collector still
                // holds it for writing.
                using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// True once the data file has a header for that object type and interval, e.g.
        /// "#Interval,VMware.VM,2," for the second VM interval; the trailing comma keeps 2 from
        /// matching 20.
        /// </summary>
        bool HasInterval(string objectType, int interval)
        {
            string data = DataFile;
            if (data == null)
                return false;
            using (var reader = new StreamReader(new FileStream(data, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Contains("#Interval," + objectType + "," + interval + ",");
        }

        [Fact]
        public void AnIntervalOfEachHostIsPublishedAsCountersAndData() => OwnDomain.Run(() =>
        {
            // Logins for both hosts are stored before the provider starts.
            SentryVMServiceTests.StoreCredentials(new[] { "-addESXHostCredential", Host, "root", "vmware1!" },
                                                  new[] { "-addESXHostCredential", OtherHost, "root", "vmware1!" });
            SentryVMwareHostCollector.StartLogs();
            SentryVMwareHostCollector.SentryVMProvider();
            try
            {
                // Waiting for the second VM interval's header ensures that the first interval's
                // counters are complete.
                WaitFor(() => HasInterval("VMware.VM", 2), 20);
                var instances = EsxHostManager.hostCollectors[Host].getActiveInstances();
                Assert.Equal(2500, instances["VMware.Host|cpu|esx1"].Counters[2].RawValue);
                // The counter at 2 + DtsPerf.BaseOffset is read alongside the one at 2: 2500
                // against 10000 here.
                Assert.Equal(10000, instances["VMware.Host|cpu|esx1"].Counters[2 + DtsPerf.BaseOffset].RawValue);
                Assert.Equal(4, instances["VMware.Host|datastore|esx1/datastore1"].Counters[173].RawValue);
                Assert.Equal(900, instances["VMware.VM|cpu|a"].Counters[2].RawValue);
                Assert.Equal(200, instances["VMware.VM|cpu|b"].Counters[2].RawValue);
                Assert.Equal(700, instances["VMware.ResPool|cpu|esx1"].Counters[6].RawValue);
                // The other host reads 3500 where the first reads 2500 because the fixture changed
                // its CPU values.
                Assert.Equal(3500, EsxHostManager.hostCollectors[OtherHost].getActiveInstances()["VMware.Host|cpu|esx2"].Counters[2].RawValue);
                // The nas1 datastore that the fixture put first does not keep the second host's
                // datastore1 from being published.
                Assert.True(EsxHostManager.hostCollectors[OtherHost].getActiveInstances().ContainsKey("VMware.Host|datastore|esx2/datastore1"));
            }
            finally
            {
                SentryVMwareHostCollector.StopSentryVMProvider();
            }
            // The stop must leave no host collector registered.
            Assert.Empty(EsxHostManager.hostCollectors);

            // Read after the stop; the rows carry both hosts' values under the same first
            // interval, e.g. usage 2500 and 3500.
            string[] data = File.ReadAllLines(DataFile);
            Assert.Contains(data, line => line.StartsWith("#Interval,VMware.Host,1,"));
            Assert.Contains("VMware.Host,1,cpu,Usage,2,,2500", data);
            Assert.Contains("VMware.Host,1,cpu,Usage,2,,3500", data);
            Assert.Contains("VMware.VM,1,a,mem,Usage,24,,2100", data);
            Assert.Contains("VMware.ResPool,1,cpu,Usage in MHz,6,,700", data);
            // The log can still be written after the stop, so the connection line is waited for
            // rather than asserted at once.
            WaitFor(() => NewLog.Contains("connected to host " + Host), 20);
            // Guest b on the second host has no address, and reading guest addresses must still
            // log no exception.
            Assert.DoesNotContain("GetVmIpInfo() caught exception", NewLog);
        });

        [Fact]
        public void AStopEndsTheLogThreadsOnceTheyHaveWrittenTheLog() => OwnDomain.Run(() =>
        {
            // No logins are stored, so the collector is expected to log that it found no host
            // credentials.
            SentryVMServiceTests.StoreCredentials();
            SentryVMwareHostCollector.StartLogs();
            SentryVMwareHostCollector.SentryVMProvider();
            SentryVMwareHostCollector.StopSentryVMProvider();
            foreach (Type log in new[] { typeof(RalmedexTextLog), typeof(DtsEventLog) })
            {
                // Each log class keeps its writer thread in a private static field named logger,
                // read here through reflection.
                var logger = (Thread)log.GetField("logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // The threads may still be running when the stop returns; once both have ended,
                // the lines checked below are in the log.
                WaitFor(() => !logger.IsAlive, 20);
            }
            Assert.Contains("found no host credentials", NewLog);
            Assert.Contains("Sentry VM collector stopping", NewLog);
        });

        [Fact]
        public void AWrongPasswordIsAnAuthenticationFailureRetriedWithTheNewLogin() => OwnDomain.Run(() =>
        {
            // The wrong password is stored first, and the collector keeps running.
            SentryVMServiceTests.StoreCredentials(new[] { "-addESXHostCredential", Host, "root", "wrong" });
            SentryVMwareHostCollector.StartLogs();
            SentryVMwareHostCollector.SentryVMProvider();
            try
            {
                // The file count is checked first because TextLog throws while no log file exists.
                WaitFor(() => Directory.GetFiles(folder, "*.SentryVM.LOG").Length == 1 && NewLog.Contains("authentication failed for host " + Host), 20);
                // A failed login produces no data file.
                Assert.Null(DataFile);

                // The login is replaced while the provider runs, and the first host interval must
                // then appear without a restart.
                SentryVMServiceTests.StoreCredentials(new[] { "-addESXHostCredential", Host, "root", "vmware1!" });
                WaitFor(() => HasInterval("VMware.Host", 1), 20);
            }
            finally
            {
                SentryVMwareHostCollector.StopSentryVMProvider();
            }
        });

        [Fact]
        public void GuestsLeftOutOfTheMachineListAreNotCollected() => OwnDomain.Run(() =>
        {
            // The list names the host and only guest a, so guest b is left out.
            File.WriteAllText(machineList, "<?xml version=\"1.0\"?>\n<machines>\n  <host>" + Host + "</host>\n  <guest>a</guest>\n</machines>\n");
            SentryVMServiceTests.StoreCredentials(new[] { "-addESXHostCredential", Host, "root", "vmware1!" });
            SentryVMwareHostCollector.StartLogs();
            SentryVMwareHostCollector.SentryVMProvider();
            try
            {
                // An interval's header is written before its counters are set: they are all set once the next one begins.
                WaitFor(() => HasInterval("VMware.VM", 2), 20);
                var instances = EsxHostManager.hostCollectors[Host].getActiveInstances();
                Assert.True(instances.ContainsKey("VMware.VM|cpu|a"));
                Assert.False(instances.ContainsKey("VMware.VM|cpu|b"));
            }
            finally
            {
                SentryVMwareHostCollector.StopSentryVMProvider();
            }
            // Besides the live instances, no data row for the first interval may name guest b.
            Assert.DoesNotContain(File.ReadAllLines(DataFile), line => line.StartsWith("VMware.VM,1,b,"));
        });
    }
}
