using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EsxHost;
using VimApi;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A copy of the sample inventory and datastore of the vSphere stand-in, served over HTTPS on
    /// 127.0.0.1:443 as the ESX host that ESXTool talks to. VM a's disk is 2 MB of random bytes.
    /// </summary>
    public sealed class EsxHostFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "esxhost-" + Guid.NewGuid().ToString("N"));
        public string Inventory => Path.Combine(Folder, "SampleInventory.xml");
        readonly EsxHostServer server;

        public EsxHostFixture()
        {
            Repository.CopyFolder(Path.Combine(Repository.Root, "stubs", "VimApi"), Folder);
            // 2 << 20 is 2,097,152 bytes; random content makes the byte comparison of the copied
            // disk meaningful.
            byte[] disk = new byte[2 << 20];
            new Random().NextBytes(disk);
            File.WriteAllBytes(Path.Combine(Folder, "datastore1", "a", "a-flat.vmdk"), disk);
            server = new EsxHostServer(new Inventory(Inventory));
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    public class ESXToolTests : IClassFixture<EsxHostFixture>, IDisposable
    {
        static readonly string ToolFolder = Path.Combine(Repository.Root, "PrireVan", "bin", "Debug");
        readonly EsxHostFixture host;
        readonly string backups = Path.Combine(Path.GetTempPath(), "backups-" + Guid.NewGuid().ToString("N"));

        public ESXToolTests(EsxHostFixture host)
        {
            this.host = host;
            Directory.CreateDirectory(backups);
        }

        public void Dispose()
        {
            Directory.Delete(backups, true);
        }

        static string Check(string user, string host, string password)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(user.Substring(0, 2) + host + password.Substring(password.Length - 2)));
            return BitConverter.ToString(hash).Replace("-", "");
        }

        /// <summary>Runs ESXTool as its users do; onLine sees each line it prints.</summary>
        string[] Run(Action<string> onLine, params string[] args)
        {
            var all = new[] { "ESXTool.exe", "--url", "127.0.0.1", "--username", "root", "--password", "vmware1!", "--check", Check("root", "127.0.0.1", "vmware1!") }.Concat(args);
            var start = new ProcessStartInfo("mono", String.Join(" ", all.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = ToolFolder, UseShellExecute = false, RedirectStandardOutput = true
            };
            // MONO_IOMAP=all lets Mono match paths regardless of case and slash direction.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Passes the fixture's inventory file to the child process under the variable named by
            // Inventory.Setting.
            start.EnvironmentVariables[VimApi.Inventory.Setting] = host.Inventory;
            using (Process process = Process.Start(start))
            {
                var lines = new System.Collections.Generic.List<string>();
                string line;
                // Standard output is read to its end before WaitForExit, so a full pipe cannot
                // block the tool while the test waits for it.
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    // Lines starting with %| are dropped; the rest keep only the text after the
                    // first |, a line without one stays whole, and onLine gets the line unchanged.
                    if (line.StartsWith("%|"))
                        continue;
                    lines.Add(line.Substring(line.IndexOf('|') + 1));
                    onLine?.Invoke(line);
                }
                process.WaitForExit();
                return lines.ToArray();
            }
        }

        string[] Run(params string[] args) => Run(null, args);

        string Backup(string vm)
        {
            // --keep 1 asks the tool to keep only one backup folder per VM.
            string last = Run("--operation", "backup", "--vmname", vm, "--localpath", backups, "--keep", "1").Last();
            Assert.StartsWith("OKK|", last);
            return last;
        }

        [Fact]
        public void BackupKeepsTheNewestFoldersOfEachVM()
        {
            // a;b backs up both VMs in one run.
            Backup("a;b");
            foreach (string vm in new[] { "a", "b" })
            {
                string folder = Directory.GetDirectories(Path.Combine(backups, vm)).Single();
                foreach (string file in new[] { vm + ".vmx", vm + ".nvram", vm + ".vmsd", vm + ".vmdk", vm + "-flat.vmdk", "UraniumBackup_" + vm + ".xml" })
                    Assert.True(File.Exists(Path.Combine(folder, file)), file);
                Assert.Equal(File.ReadAllBytes(Path.Combine(host.Folder, "datastore1", vm, vm + "-flat.vmdk")), File.ReadAllBytes(Path.Combine(folder, vm + "-flat.vmdk")));
            }
            string first = Directory.GetDirectories(Path.Combine(backups, "a")).Single();
            // The pause keeps the two backups of a at least a second apart; with --keep 1 only one
            // folder must remain, and it must be a new one.
            System.Threading.Thread.Sleep(1000);
            Backup("a");
            string second = Directory.GetDirectories(Path.Combine(backups, "a")).Single();
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void RestoreUploadsAndRegistersTheVM()
        {
            Backup("a");
            string folder = Directory.GetDirectories(Path.Combine(backups, "a")).Single();
            // The tick count gives a name that no earlier restore has used, since the fixture's
            // inventory persists across the tests of the class.
            string name = "r" + DateTime.Now.Ticks;
            string[] log = Run("--operation", "restore", "--vmname", name, "--localpath", folder, "--datastore", "datastore1",
                "--datacenter", "ha-datacenter|ha-datacenter", "--hostsystem", "esx1|");
            Assert.Contains("RMC|" + name, log);
            Assert.Equal("OKK", log.Last());
            Assert.Equal(File.ReadAllText(Path.Combine(folder, "a.vmdk")), File.ReadAllText(Path.Combine(host.Folder, "datastore1", name, "a.vmdk")));

            // b is already in the inventory, so this restore must end with code 9 and an OER line
            // naming b.
            string[] again = Run("--operation", "restore", "--vmname", "b", "--localpath", folder, "--datastore", "datastore1",
                "--datacenter", "ha-datacenter|ha-datacenter", "--hostsystem", "esx1|");
            Assert.Equal(new[] { "OER|9|b", "ERR|9" }, again.Skip(again.Length - 2));
        }

        [Fact]
        public void ListsWriteTheHostsVMsAndDatastores()
        {
            string list = Path.Combine(ToolFolder, "list.txt");
            Assert.Equal("OKK", Run("--operation", "listbackup").Last());
            Assert.Contains("esx1.lab.local|ha-host|2=a{_T}2{_T}b{_T}0", File.ReadAllLines(list));
            Assert.Equal("OKK", Run("--operation", "listrestore").Last());
            Assert.Equal(new[] { "[ha-datacenter{_T}ha-datacenter]", "esx1.lab.local|ha-host|2=datastore1" }, File.ReadAllLines(list));
        }

        [Fact]
        public void AHostWithoutVMsListsAnEmptyRow()
        {
            string inventory = File.ReadAllText(host.Inventory);
            try
            {
                // A second host, with no vm property, in its own compute resource.
                File.WriteAllText(host.Inventory, inventory
                    .Replace("<Item mor=\"ComputeResource\">ha-compute-res</Item>", "<Item mor=\"ComputeResource\">ha-compute-res</Item><Item mor=\"ComputeResource\">cr-2</Item>")
                    .Replace("</Inventory>", "<Object type=\"ComputeResource\" id=\"cr-2\"><Property name=\"name\">esx2.lab.local</Property><Property name=\"parent\" mor=\"Folder\">ha-folder-host</Property>"
                        + "<Property name=\"host\" array=\"true\"><Item mor=\"HostSystem\">host-2</Item></Property></Object><Object type=\"HostSystem\" id=\"host-2\"><Property name=\"name\">esx2.lab.local</Property>"
                        + "<Property name=\"parent\" mor=\"ComputeResource\">cr-2</Property><Property name=\"summary.runtime.connectionState\">connected</Property></Object></Inventory>"));
                Assert.Equal("OKK", Run("--operation", "listbackup").Last());
                string[] list = File.ReadAllLines(Path.Combine(ToolFolder, "list.txt"));
                Assert.Contains("esx1.lab.local|ha-host|2=a{_T}2{_T}b{_T}0", list);
                Assert.Contains("esx2.lab.local|host-2|2=", list);
            }
            finally
            {
                // Putting the text back in finally keeps the second host out of the other tests,
                // which share this file.
                File.WriteAllText(host.Inventory, inventory);
            }
        }

        [Fact]
        public void AnAbortFileEndsTheBackupAndRemovesItsFolder()
        {
            string[] log = Run(line =>
            {
                // The check is made on the raw line, prefix included; the abort file is written in
                // the tool's folder as soon as a line ending in |CTS appears.
                if (line.EndsWith("|CTS"))
                    File.WriteAllText(Path.Combine(ToolFolder, "abort"), "");
            }, "--operation", "backup", "--vmname", "b", "--localpath", backups);
            Assert.Equal("ABO", log.Last());
            Assert.StartsWith("DBD|", log[log.Length - 2]);
            Assert.Empty(Directory.GetDirectories(Path.Combine(backups, "b")));
        }

        [Fact]
        public void AWrongCheckIsRefused()
        {
            // This --check comes after the valid one that Run always passes; the run must print
            // ERR|2 and nothing else.
            string[] log = Run("--operation", "listbackup", "--check", "0123");
            Assert.Equal(new[] { "ERR|2" }, log);
        }
    }
}
