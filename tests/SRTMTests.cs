/*
 * Checks the SRTM program against the inventory file in the tests' data folder: a poller that
 * delivers one set of host-to-datastore links, a buffered trace listener, a connection check and
 * settings saving. The constructor sets the environment variable named by VimApi.Inventory.Setting
 * to that file. xUnit builds a new instance for every test method, so each test runs with that
 * setting in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using SRTM;
using Xunit;

namespace Tests
{
    public class SRTMTests
    {
        public SRTMTests()
        {
            Environment.SetEnvironmentVariable(VimApi.Inventory.Setting, Path.Combine(Repository.Root, "tests", "data", "SrtmInventory.xml"));
        }

        /// <summary>
        /// Every login uses the same server and user and differs only in its password, so the
        /// connection test can pass a good one and a bad one.
        /// </summary>
        static ConnectionInfo Login(string password) => new ConnectionInfo { IP = "vc1.lab.local", UserName = "administrator", Password = password };

        [Fact]
        public void ThePollerDeliversHostToDatastoreLatenciesAndVMIops()
        {
            VMData data = null;
            Exception error = null;
            // Both callbacks set the event, so the wait ends on the first delivery or the first
            // error, and the asserts below tell which one it was.
            var ready = new ManualResetEvent(false);
            var poller = new VMPoller(d => { data = d; ready.Set(); }, e => { error = e; ready.Set(); }, host => null);
            poller.DataProvider = new VMDataProvider { Connection = Login("secret") };
            poller.Start();
            // Waits at most thirty seconds; false means neither callback ran.
            Assert.True(ready.WaitOne(30000));
            poller.Stop(true);

            Assert.Null(error);
            // esx3 has just been added: it has no storage yet.
            Assert.Equal(3, data.ServerInfo.HostsCount);
            Assert.Equal(3, data.ServerInfo.DatastoresCount);
            // Each string joins host name, datastore name and overall latency in the order the
            // poller delivers them, and the indexes used below depend on that order.
            Assert.Equal(new[] { "esx2.lab.local/fc-lun/50", "esx1.lab.local/iscsi-lun/15", "esx1.lab.local/fc-lun/8", "esx1.lab.local/nfs1/2" },
                data.HTDConnections.Select(h => h.Host.Name + "/" + h.Datastore.Name + "/" + h.PerfInfo.Latency));

            // Index 2 is the third string above, with latency 8; its device latency of 4 and
            // kernel latency of 1 are checked separately.
            HostToDatastore fc = data.HTDConnections[2];
            Assert.Equal("Fibre Channel", fc.Type);
            Assert.Equal(4, fc.PerfInfo.DeviceLatency);
            Assert.Equal(1, fc.PerfInfo.KernelLatency);
            Assert.Equal("web01", fc.VMPerfInfos.Single().Name);
            Assert.Equal(150, fc.VMPerfInfos.Single().IOPS);
            Assert.Equal("iSCSI", data.HTDConnections[1].Type);
            Assert.Equal(40, data.HTDConnections[1].VMPerfInfos.Single().IOPS);
            Assert.Equal("NFS", data.HTDConnections[3].Type);
        }

        [Fact]
        public void TheTraceFileGetsWhatIsBufferedAtCloseAndANewFileWhenItIsLocked()
        {
            using (var folder = new TestFolder())
            {
                string path = folder.File("SRTM.log");
                // The listener type is reached by name through reflection from the assembly that
                // holds Logging, and the path is its only constructor argument.
                var listener = (System.Diagnostics.TraceListener)Activator.CreateInstance(typeof(Logging).Assembly.GetType("SRTM.BufferedTextWriterTraceListener"), path);
                listener.WriteLine("first");
                listener.Close();
                // Text written before Close must be in the file once Close returns, and WriteLine
                // ends it with a carriage return and line feed.
                Assert.Equal("first\r\n", File.ReadAllText(path));

                // While this stream holds the file with FileShare.None, the flush cannot open it,
                // so the listener has to write to another file in the same folder.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    listener.WriteLine("second");
                    listener.Flush();
                }
                // Exactly one other file must exist, and its name must still end with the log's
                // name.
                string other = Directory.GetFiles(folder.Path).Single(file => file != path);
                Assert.EndsWith("SRTM.log", other);
                Assert.Contains("second", File.ReadAllText(other));
            }
        }

        [Fact]
        public void TestConnectionReportsAWrongPassword()
        {
            Exception exc;
            // The out parameter carries the failure, so only the second call's exception is
            // checked.
            Assert.True(VMDataProvider.TestConnection(Login("secret"), out exc));
            Assert.False(VMDataProvider.TestConnection(Login("wrong"), out exc));
            Assert.Contains("incorrect user name or password", exc.Message);
        }

        [Fact]
        public void SettingsAreSavedWithThePasswordsEncrypted()
        {
            // Settings is static and takes the plain passwords, and SaveSettings writes all of
            // these values to storage.
            Settings.EncryptPasswords = true;
            Settings.Server = "vc1.lab.local";
            Settings.Password = "s3cret";
            Settings.ProxyPassword = "proxy-pw";
            Settings.PollInterval = 45;
            Settings.SaveSettings();

            // A fresh AppSettings reloaded from storage shows what was written: the server and
            // interval as given, and passwords that are neither empty nor the plain text.
            var stored = new SRTM.Properties.AppSettings();
            stored.Reload();
            Assert.Equal("vc1.lab.local", stored.Server);
            Assert.Equal(45, stored.PollInterval);
            Assert.False(String.IsNullOrEmpty(stored.Password));
            Assert.NotEqual("s3cret", stored.Password);
            Assert.NotEqual("proxy-pw", stored.ProxyPassword);
            // After the save, Settings still returns the plain passwords.
            Assert.Equal("s3cret", Settings.Password);
            Assert.Equal("proxy-pw", Settings.ProxyPassword);
        }
    }
}
