/*
 * Runs VMCmd in a temporary working folder seeded with a public key and an empty parameter file,
 * then loads that file to check what each command stored or removed. Stored user names and
 * passwords are decrypted under the container whose public key was saved, so each check also shows
 * they can be read back with that container. Every test builds its own folder and disposes it.
 */
using System.IO;
using System.Xml;
using ObbeVia;
using Xunit;

namespace Tests
{
    public class VMCmdTests
    {
        /// <summary>
        /// The container whose public key the folder holds; Decrypt uses the same name.
        /// </summary>
        const string ServiceContainer = "DTS05";

        /// <summary>The folder as the service leaves it: its public key and an empty parameter file.</summary>
        static TestFolder ServiceFolder()
        {
            // TestFolder makes this the working folder, where VMCmd looks for both files; the
            // caller disposes it.
            var folder = new TestFolder();
            RalmedexKeyUtil.SavePublicKey(folder.File("rsa_psvm.xml"), ServiceContainer);
            File.WriteAllText(folder.File("SentryVMParameters.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SentryVMParameters>\n</SentryVMParameters>\n");
            return folder;
        }

        static XmlElement Root(TestFolder folder)
        {
            var doc = new XmlDocument();
            doc.Load(folder.File("SentryVMParameters.xml"));
            return doc.DocumentElement;
        }

        /// <summary>
        /// Decrypts the inner text of the named child element of one entry.
        /// </summary>
        static string Decrypt(XmlNode node, string child) => RalmedexEncryptionUtil.Decrypt(ServiceContainer, node.SelectSingleNode(child).InnerText);

        [Fact]
        public void AddvCenterCredentialStoresEncryptedLogin()
        {
            using (var folder = ServiceFolder())
            {
                Assert.Contains("vCenter credentials updated successfully.", Program.Run("VMCmd", "-addvCenterCredential", "vc1", "admin", "s3cret"));
                // A second add with a user name but no password replaces the first entry: one
                // entry is left, for vc2, with an empty password.
                Program.Run("VMCmd", "-addvCenterCredential", "vc2", "other");

                var entries = Root(folder).SelectNodes("vCenterCredential");
                Assert.Equal(1, entries.Count);
                // The host name is stored as plain text in URL form, unlike the user name and
                // password.
                Assert.Equal("https://vc2/sdk", entries[0].SelectSingleNode("hostName").InnerText);
                Assert.Equal("other", Decrypt(entries[0], "username"));
                Assert.Equal("", Decrypt(entries[0], "password"));
            }
        }

        [Fact]
        public void RemovevCenterCredentialRemovesTheEntry()
        {
            using (var folder = ServiceFolder())
            {
                Program.Run("VMCmd", "-addvCenterCredential", "vc1", "admin", "s3cret");
                Assert.Contains("vCenter credentials removed successfully.", Program.Run("VMCmd", "-removevCenterCredential"));
                Assert.Null(Root(folder).SelectSingleNode("vCenterCredential"));
            }
        }

        [Fact]
        public void AddESXHostCredentialKeepsOneEntryPerHost()
        {
            using (var folder = ServiceFolder())
            {
                // The * entry and the esx1 entry are kept apart, and the second add for esx1
                // replaces its login, so two entries remain.
                Program.Run("VMCmd", "-addESXHostCredential", "*", "root", "any");
                Program.Run("VMCmd", "-addESXHostCredential", "esx1", "root", "old");
                Assert.Contains("ESXHost credentials updated successfully.", Program.Run("VMCmd", "-addESXHostCredential", "esx1", "admin", "new"));

                var root = Root(folder);
                Assert.Equal(2, root.SelectNodes("ESXHostCredential").Count);
                var esx1 = root.SelectSingleNode("ESXHostCredential[hostName = \"esx1\"]");
                Assert.Equal("admin", Decrypt(esx1, "username"));
                Assert.Equal("new", Decrypt(esx1, "password"));
                Assert.Equal("any", Decrypt(root.SelectSingleNode("ESXHostCredential[hostName = \"*\"]"), "password"));
            }
        }

        [Fact]
        public void RemoveESXHostCredentialRemovesOnlyThatHost()
        {
            using (var folder = ServiceFolder())
            {
                Program.Run("VMCmd", "-addESXHostCredential", "*", "root", "any");
                Program.Run("VMCmd", "-addESXHostCredential", "esx1", "root", "pw");
                // Removing * removes only the entry whose host name is literally *, and the esx1
                // entry stays.
                Assert.Contains("ESXHost credentials removed successfully.", Program.Run("VMCmd", "-removeESXHostCredential", "*"));

                var hosts = Root(folder).SelectNodes("ESXHostCredential/hostName");
                Assert.Equal(1, hosts.Count);
                Assert.Equal("esx1", hosts[0].InnerText);
            }
        }

        /// <summary>
        /// The cases are no arguments, an add missing arguments, a remove with an extra argument, a
        /// host remove without a host, and an unknown switch.
        /// </summary>
        [Theory]
        [InlineData()]
        [InlineData("-addvCenterCredential", "vc1")]
        [InlineData("-removevCenterCredential", "extra")]
        [InlineData("-removeESXHostCredential")]
        [InlineData("-unknown")]
        public void WrongArgumentsPrintTheUsage(params string[] args)
        {
            using (var folder = ServiceFolder())
            {
                Assert.Contains("Example usages:", Program.Run("VMCmd", args));
                // Printing the usage leaves the parameter file's root element empty.
                Assert.Null(Root(folder).FirstChild);
            }
        }

        [Fact]
        public void RemovingWhatIsNotStoredSaysItWasNotFound()
        {
            using (var folder = ServiceFolder())
            {
                Program.Run("VMCmd", "-addESXHostCredential", "esx1", "root", "pw");
                Assert.Contains("Specified credentials were not found.", Program.Run("VMCmd", "-removeESXHostCredential", "esx2"));
                // The remove also reports "not found" when no such entry is stored, and the stored
                // host entry is left in place.
                Assert.Contains("Specified credentials were not found.", Program.Run("VMCmd", "-removevCenterCredential"));
                Assert.NotNull(Root(folder).SelectSingleNode("ESXHostCredential"));
            }
        }

        [Fact]
        public void EncryptingUnderTheServicesContainerNameKeepsItsKeyPair()
        {
            using (var folder = ServiceFolder())
            {
                RalmedexPublicKey key = null;
                RalmedexKeyUtil.LoadPublicKey(folder.File("rsa_psvm.xml"), ref key);
                // The round trip only works if the container still holds the private key that
                // matches the public key saved in the file.
                string cipher = RalmedexEncryptionUtil.EncryptWithPublicKey(ServiceContainer, key, "s3cret");
                Assert.Equal("s3cret", RalmedexEncryptionUtil.Decrypt(ServiceContainer, cipher));
            }
        }

        [Fact]
        public void MissingFilesAreReported()
        {
            using (var folder = ServiceFolder())
            {
                // The second check runs with both files gone and expects the parameter file to be
                // the one named.
                File.Delete(folder.File("rsa_psvm.xml"));
                Assert.Contains("Could not locate rsa_psvm.xml", Program.Run("VMCmd", "-removevCenterCredential"));
                File.Delete(folder.File("SentryVMParameters.xml"));
                Assert.Contains("Could not locate SentryVMParameters.xml", Program.Run("VMCmd", "-removevCenterCredential"));
            }
        }
    }
}
