using System;
using System.IO;

namespace WizardHost
{
    /// <summary>
    /// Starts the configuration wizard as the installer engine would: welcome, licence, tasks and
    /// finish pages. VPIPROXY_SETTINGS names the engine's settings (sample/vpi-install.xml when unset).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            if (String.IsNullOrEmpty(Environment.GetEnvironmentVariable(VPIProxy.CVPIProxy.Setting)))
                Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, Path.Combine(folder, "sample", "vpi-install.xml"));
            WizardEngine engine = CreateWizard(Path.Combine(Path.GetTempPath(), "WizardHost"));
            engine.Start();
            engine.Ended.WaitOne();
            Console.WriteLine(engine.Result == (int)CCCommonInterfaces.enumGUIEvent.Finish ? "Finished" : "Cancelled");
            return engine.Result == (int)CCCommonInterfaces.enumGUIEvent.Finish ? 0 : 1;
        }

        /// <summary>The wizard's steps, in order, with their button modes (Back Next Cancel Finish Help).</summary>
        public static WizardEngine CreateWizard(string logFolder)
        {
            Directory.CreateDirectory(logFolder);
            WizardEngine engine = new WizardEngine(logFolder);
            engine.AddHtmlPage("WelcomeFile", "FileName", 1122, "Welcome", "WelcomeLhs");
            engine.AddHtmlPage("LicenseFile", "FileLocation", 11122, "License", "LicenseLhs");
            engine.AddTasksPage(11122, "PreInstallTasks", "InstallLhs");
            engine.AddHtmlPage("FinishFile", "FileName", 2212, "Finish", "InstallLhs");
            return engine;
        }
    }
}
