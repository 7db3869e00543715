using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ObbeVia;
using SentryVmVMwareDataCollector;
using Xunit;

namespace Tests
{
    public class SentryVMServiceTests
    {
        static readonly string ServiceFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void StartIsRefusedWithoutALicence()
        {
            string events = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + events);
            try
            {
                var service = new SentryVMperfDataService.SentryVMService();
                MethodInfo onStart = typeof(SentryVMperfDataService.SentryVMService).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic);
                var refused = Assert.Throws<TargetInvocationException>(() => onStart.Invoke(service, new object[] { new string[0] }));
                Assert.Contains("could not acquire license", refused.InnerException.Message);

                string log = String.Concat(Directory.GetFiles(events, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.Contains("In OnStart()", log);
                Assert.Contains("Sentry VM could not acquire license", log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                if (Directory.Exists(events))
                    Directory.Delete(events, true);
            }
        }

        /// <summary>The service's folder with its key and parameter file, and the logins that VMCmd stored there.</summary>
        internal static void StoreCredentials(params string[][] vmcmdCalls)
        {
            RalmedexKeyUtil.SavePublicKey(Path.Combine(ServiceFolder, "rsa_psvm.xml"), DtsRunParameters.KeyContainer);
            File.WriteAllText(DtsRunParameters.GetFilePath(),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SentryVMParameters>\n  <collectInterval>2</collectInterval>\n  <emitSmfDataOutput>true</emitSmfDataOutput>\n  <retryCount>0</retryCount>\n  <retryDelay>1</retryDelay>\n</SentryVMParameters>\n");
            string previous = Environment.CurrentDirectory;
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

            Assert.Equal(2000, DtsRunParameters.GetCollectIntervalMsecs());
            Assert.True(DtsRunParameters.GetEmitSmfDataOutput());
            Assert.Null(DtsRunParameters.GetOutFolder());

            var credentials = new DtsCredentialManager();
            credentials.SetXmlFilePath(DtsRunParameters.GetFilePath());
            DtsCredential vCenter = credentials.GetVCenterCredential();
            Assert.Equal("https://vc1/sdk", vCenter.GetHostName());
            Assert.Equal("administrator", vCenter.GetUserId());
            Assert.Equal("vcpass", vCenter.GetPassword());

            var hosts = credentials.GetESXHostCredentials();
            Assert.Equal(1, hosts.Count);
            Assert.Equal("vmware1!", ((DtsCredential)hosts["esx1.lab.local"]).GetPassword());
        }
    }
}
