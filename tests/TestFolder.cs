using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Several tests change the working folder, which the programs read their files from.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A temporary folder that is the working folder while a test runs.</summary>
    public sealed class TestFolder : IDisposable
    {
        readonly string previous = Environment.CurrentDirectory;
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vmtools-" + Guid.NewGuid().ToString("N"));

        public TestFolder()
        {
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    public static class Waiting
    {
        /// <summary>Waits until the condition holds; fails when it still does not after the given seconds.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(100);
            }
        }
    }

    public static class OwnDomain
    {
        /// <summary>Runs a test's body in an application domain of its own: what a program starts
        /// once per process starts anew there.</summary>
        public static void Run(CrossAppDomainDelegate body)
        {
            AppDomain domain = AppDomain.CreateDomain("test", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(body);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public static class Program
    {
        /// <summary>Runs a program's Main as its user runs it and returns what it printed.</summary>
        public static string Run(string assemblyName, params string[] args)
        {
            var main = System.Reflection.Assembly.Load(assemblyName).EntryPoint;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args }); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }
    }
}

namespace Tests
{
    public static class Repository
    {
        /// <summary>The checkout's root: the folder above the tests that holds the solution.</summary>
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(System.IO.Path.Combine(folder.FullName, "VMTools.slnx")))
                folder = folder.Parent;
            return folder.FullName;
        }

        public static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, System.IO.Path.Combine(to, System.IO.Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                if (System.IO.Path.GetFileName(folder) != "bin" && System.IO.Path.GetFileName(folder) != "obj")
                    CopyFolder(folder, System.IO.Path.Combine(to, System.IO.Path.GetFileName(folder)));
        }
    }
}
