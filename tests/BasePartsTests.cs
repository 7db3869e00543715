/*
 * Checks the logging framework and the shared utility classes against fixed inputs: level
 * filtering and line formats of a log context whose level comes from a registry value, the message
 * library's texts, masking of sensitive tags, host and address checks, name resolution and unique
 * keys. The log test creates its own registry key and temporary folder and removes both when it is
 * done.
 */
using System;
using System.Data;
using System.IO;
using CommonUtility;
using LogFrmWork;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class LogFrmWorkTests
    {
        [Fact]
        public void LogContextWritesWhatIsAtOrUnderItsLevelAndDumpsDataSets()
        {
            using (var folder = new TestFolder())
            {
                // Writing under HKEY_LOCAL_MACHINE needs administrator rights on Windows; the "N"
                // format gives 32 hex digits with no dashes, so each run reads its own LogLevel
                // value.
                string regKey = @"SOFTWARE\VMToolsTests\Log" + Guid.NewGuid().ToString("N");
                using (var key = Registry.LocalMachine.CreateSubKey(regKey))
                    key.SetValue("LogLevel", (int)LOG_LEVEL.LOG_LEVEL_WARNING);
                try
                {
                    ILogContext log = new CLogContext(52410, 194, "ctx1", folder.Path, "wizard.log", regKey, "LogDir", "LogLevel", "WIZ");
                    IContext context = new LogFrmWork.CContext(log);
                    Assert.True(log.IsLogInitiated());
                    Assert.Equal(52410, context.GetProductID());

                    context.GetLogContext().LogError("Page", "disk full");
                    log.LogWarning("Page", "slow answer");
                    log.LogInfo("Page", "entered page");
                    log.LogDbg("Page", "value 42");
                    log.Log("Step", "located", (int)LOG_LEVEL.LOG_LEVEL_ERROR, "Step.cs", 12, 1, 7);

                    // The level is warning, so the info and debug lines are dropped and only the
                    // two error lines and the warning reach the file; lines[2] shows the located
                    // form, with the source file and line in parentheses and the last two numbers
                    // joined as [1.7].
                    string[] lines = File.ReadAllLines(log.GetLogFile());
                    Assert.Equal(3, lines.Length);
                    Assert.Contains("[LOG_LEVEL_ERROR] ctx1 Page: disk full", lines[0]);
                    Assert.Contains("[LOG_LEVEL_WARNING] ctx1 Page: slow answer", lines[1]);
                    Assert.Contains("Step (Step.cs:12): [1.7] located", lines[2]);

                    var data = new DataSet("Repository");
                    data.Tables.Add("Steps").Columns.Add("Name");
                    data.Tables[0].Rows.Add("welcome");
                    // The dump lands in the log folder as a file named after the DataSet, here
                    // Repository.xml, and reads back with the same table and row.
                    log.DumpRepositoryForDiagnosis(data);
                    var read = new DataSet();
                    read.ReadXml(folder.File("Repository.xml"));
                    Assert.Equal("welcome", read.Tables["Steps"].Rows[0]["Name"]);
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(regKey);
                }
            }
        }
    }

    public class CommonUtilityTests
    {
        [Fact]
        public void MessagesAreFormattedFromTheMessageLibrary()
        {
            // GetMessageString returns 0 when it finds the message; the text it yields is kept to
            // build the expected string below.
            string prompt = null;
            using (var resource = new CMngResource("GUIContainer", 1033))
                Assert.Equal(0, resource.GetMessageString(-1052770300, ref prompt, null));

            // The UMI code, the text, then the library's online help prompt.
            string umi = CUMIHelper.GetUMIMessageWithHelpURL("Cannot connect", 0xC0010005, 1033, 52);
            Assert.StartsWith("V-52-49153-5\n\nCannot connect\n\n\n" + prompt, umi);
            // The help address, which the code is appended to, ends the message.
            string address = null;
            using (var resource = new CMngResource("GUIContainer", 1033))
                resource.GetMessageString(-1052770299, ref address, null);
            Assert.EndsWith(address + "V-52-49153-5", umi);
        }

        [Fact]
        public void SensitiveTagsAreMaskedInEveryPair()
        {
            // Each value between a start and an end tag of a listed name becomes ***, every pair
            // on its own, and tags of other names stay as they are.
            Assert.Equal("<user>u</user><pw>***</pw><pw>***</pw>", CLogUtil.EncodeSensitiveInformation("<user>u</user><pw>a</pw><pw>b</pw>", new[] { "pw" }));
            // An end tag before the first start tag is not the end of that pair.
            Assert.Equal("</pw> <pw>***</pw>", CLogUtil.EncodeSensitiveInformation("</pw> <pw>c</pw>", new[] { "pw" }));
        }

        [Fact]
        public void HostNamesAndAddressesFollowTheirRules()
        {
            Assert.Equal(0, IPHostUtility.IsValidHostName("esx-01.lab.local"));
            Assert.Equal(0, IPHostUtility.IsValidHostName("vcenter"));
            // Refused: empty, a leading dot, a last label of digits, all digits, a space and
            // either brace.
            foreach (string bad in new[] { "", ".lab", "host.1", "12345", "my host", "host{1", "host}1" })
                Assert.Equal(-1, IPHostUtility.IsValidHostName(bad));

            Assert.Equal(0, IPHostUtility.IsValidIP("10.0.0.1"));
            Assert.Equal(-1, IPHostUtility.IsValidIP("10.1"));
            Assert.Equal(-1, IPHostUtility.IsValidIP("10.0.0.300"));
            Assert.Equal(0, IPHostUtility.IsValidIPorHostName("esx1"));
            Assert.Equal(-1, IPHostUtility.IsValidIPorHostName("esx 1"));

            // IsValidIP2 uses the opposite convention of the two checks above, 1 for valid and 0
            // for not; it trims the spaces around the address and refuses the unspecified,
            // broadcast, multicast and loopback addresses.
            Assert.Equal(1, IPHostUtility.IsValidIP2(" 10.0.0.1 "));
            foreach (string bad in new[] { "0.0.0.0", "255.255.255.255", "224.0.0.0", "127.0.0.1", " 127.0.0.1 ", "10.0.0.256", "10.0.1", "10.0.0.1234", "10.a.0.1" })
                Assert.Equal(0, IPHostUtility.IsValidIP2(bad));
        }

        [Fact]
        public void HostValidatorResolvesWhatItCan()
        {
            var ip = new CHostValidator("127.0.0.1");
            Assert.True(ip.IsValid);
            Assert.True(ip.IsIpAddress);
            Assert.Equal("127.0.0.1", ip.IPAddress);

            var name = new CHostValidator("localhost");
            Assert.True(name.IsValid);
            Assert.False(name.IsIpAddress);

            Assert.False(new CHostValidator("").IsValid);
            // The .invalid top-level domain is reserved and never resolves, so a name that DNS
            // cannot find is not valid.
            Assert.False(new CHostValidator("no-such-host.invalid").IsValid);
        }

        [Fact]
        public void UniqueKeysComeFromAddressSeedAndCounter()
        {
            // The dots of the address become underscores and the seed follows; each instance
            // counts its own calls from 0, so a new instance with the same inputs repeats the
            // first key.
            var key = new CUniqueKey("10.1.2.3", "seed");
            Assert.Equal("10_1_2_3seed0", key.GetUniqueKey());
            Assert.Equal("10_1_2_3seed1", key.GetUniqueKey());
            Assert.Equal("10_1_2_3seed0", new CUniqueKey("10.1.2.3", "seed").GetUniqueKey());
        }
    }
}
