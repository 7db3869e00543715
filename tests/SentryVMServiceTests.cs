/*
 * Starts the service under mono-service without a licence and checks its event log files, and
 * provides StoreCredentials, which the collector tests call to prepare the service folder.
 * StoreCredentials writes the public key and a parameter file with a collect interval of 2 and no
 * retries. It then runs VMCmd in that folder for each argument list. The last test reads those
 * logins back through the collector's credential manager.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using ObbeVia;
using SentryVmVMwareDataCollector;
using Xunit;

namespace Tests
{
    public class SentryVMServiceTests
    {
        /// <summary>
        /// mono-service is pointed at this folder, and StoreCredentials writes its files here too.
        /// </summary>
        static readonly string ServiceFolder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The service started by mono-service as the README starts it: the refusal is logged, then the process ends.</summary>
        [Fact]
        public void StartIsRefusedWithoutALicenceAndTheServiceEnds()
        {
            // A unique folder for the event log; the lock file reuses the same name with .lock
            // appended.
            string events = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("mono-service", "--no-daemon -l:" + events + ".lock -d:" + ServiceFolder + " SentryVMService.exe") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Sends the service's event log entries to files under the events folder, which are
            // read below.
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + events;
            try
            {
                using (Process service = Process.Start(start))
                {
                    // A one-minute wait; a process that is still running is killed so it does not
                    // outlive the test, and the assertion then fails.
                    bool ended = service.WaitForExit(60000);
                    if (!ended)
                        service.Kill();
                    Assert.True(ended, "the service's process did not end");
                }
                // Joins every .log file anywhere under the events folder, since entries may be
                // spread over subfolders.
                string log = String.Concat(Directory.GetFiles(events, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.Contains("In OnStart()", log);
                Assert.Contains("Performance Sentry VM license is expired, invalid or missing", log);
                Assert.Contains("Sentry VM could not acquire license", log);
            }
            finally
            {
                if (Directory.Exists(events))
                    Directory.Delete(events, true);
            }
        }

        /// <summary>The service's folder with its key and parameter file, and the logins that VMCmd stored there.</summary>
        internal static void StoreCredentials(params string[][] vmcmdCalls)
        {
            // Writes the public key of the container that DtsRunParameters names into rsa_psvm.xml
            // in the service folder.
            RalmedexKeyUtil.SavePublicKey(Path.Combine(ServiceFolder, "rsa_psvm.xml"), DtsRunParameters.KeyContainer);
            // Overwrites any earlier parameter file, so logins from a previous test are gone
            // before the new ones are added.
            File.WriteAllText(DtsRunParameters.GetFilePath(),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SentryVMParameters>\n  <collectInterval>2</collectInterval>\n  <emitSmfDataOutput>true</emitSmfDataOutput>\n  <retryCount>0</retryCount>\n  <retryDelay>1</retryDelay>\n</SentryVMParameters>\n");
            string previous = Environment.CurrentDirectory;
            // VMCmd works in the working folder, so that folder is switched for the calls and
            // restored in finally, even when an assertion fails.
            Environment.CurrentDirectory = ServiceFolder;
            try
            {
                foreach (string[] call in vmcmdCalls)
                    Assert.Contains("successfully", Program.Run("VMCmd", call));
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }

        [Fact]
        public void CollectorReadsTheParametersAndTheLoginsThatVMCmdStored()
        {
            StoreCredentials(new[] { "-addvCenterCredential", "vc1", "administrator", "vcpass" },
                             new[] { "-addESXHostCredential", "esx1.lab.local", "root", "vmware1!" });


            // The manager is pointed at the parameter file that StoreCredentials just wrote.
            var credentials = new DtsCredentialManager();
            credentials.SetXmlFilePath(DtsRunParameters.GetFilePath());
            DtsCredential vCenter = credentials.GetVCenterCredential();
            Assert.Equal("https://vc1/sdk", vCenter.GetHostName());
            Assert.Equal("administrator", vCenter.GetUserId());
            Assert.Equal("vcpass", vCenter.GetPassword());

            var hosts = credentials.GetESXHostCredentials();
            Assert.Equal(1, hosts.Count);
            // Host entries are keyed by host name and have to be cast to DtsCredential.
            Assert.Equal("vmware1!", ((DtsCredential)hosts["esx1.lab.local"]).GetPassword());
        }
    }
}
