using System;
using System.Data;
using System.IO;
using Alvovio.VCSControl;

namespace WizardHost
{
    /// <summary>
    /// Starts the configuration wizard as the installer engine would: welcome, licence, the flow's
    /// vCenter pages, tasks and finish pages. The argument picks the flow: vcenter (the default:
    /// vCenter details and VM selection), appcontrol (plug-in registration) or srm (SRM details).
    /// VPIPROXY_SETTINGS names the engine's settings (sample/vpi-install.xml when unset) and
    /// VIMAPI_INVENTORY the vCenter that the pages reach (sample/vcenter-inventory.xml when unset).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            if (String.IsNullOrEmpty(Environment.GetEnvironmentVariable(VPIProxy.CVPIProxy.Setting)))
                Environment.SetEnvironmentVariable(VPIProxy.CVPIProxy.Setting, Path.Combine(folder, "sample", "vpi-install.xml"));
            if (String.IsNullOrEmpty(Environment.GetEnvironmentVariable(VimApi.Inventory.Setting)))
                Environment.SetEnvironmentVariable(VimApi.Inventory.Setting, Path.Combine(folder, "sample", "vcenter-inventory.xml"));
            WizardEngine engine = CreateWizard(Path.Combine(Path.GetTempPath(), "WizardHost"), args.Length > 0 ? args[0] : "vcenter");
            engine.Start();
            engine.Ended.WaitOne();
            Console.WriteLine(engine.Result == (int)CCCommonInterfaces.enumGUIEvent.Finish ? "Finished" : "Cancelled");
            return engine.Result == (int)CCCommonInterfaces.enumGUIEvent.Finish ? 0 : 1;
        }

        /// <summary>The wizard's steps, in order, with their button modes (Back Next Cancel Finish Help).</summary>
        public static WizardEngine CreateWizard(string logFolder, string flow = "vcenter")
        {
            Directory.CreateDirectory(logFolder);
            WizardEngine engine = new WizardEngine(logFolder);
            engine.AddHtmlPage("WelcomeFile", "FileName", 1122, "Welcome", "WelcomeLhs");
            engine.AddHtmlPage("LicenseFile", "FileLocation", 11122, "License", "LicenseLhs");
            // The vCenter step is loaded and its checks called by name, the way the engine runs plug-ins.
            CCCommonInterfaces.CStep vCenter = (CCCommonInterfaces.CStep)Activator.CreateInstance(
                Type.GetType("Alvovio.VCSControl.VCenterConfig, Alvovio.VCSControl", true), true);
            engine.Prepare(vCenter, 0, 0, null, null);
            DataSet data = null;
            vCenter.GetDataRW(ref data);
            VCenterConfigRepository repository = (VCenterConfigRepository)data;
            // Runs one check; true while the connection stands, so a failed check stops the ones after it.
            Func<string, bool> check = name =>
            {
                vCenter.GetType().GetMethod(name).Invoke(vCenter, null);
                return repository.vCenterInventory[0].IsConnectSuccess;
            };
            if (flow == "appcontrol")
            {
                // Registering the plug-in: connect, check the version and look for a registered console.
                engine.AfterNext[engine.AddPage(WebServicePort(new AppControlServerInputPage()), 11122, "VCenterRegister", "VCenterRegisterLhs")] = new Func<bool>(() =>
                    check("CheckConnectvCenterServer") && check("CheckvCenterVersion") && check("CheckPluginForAppHaConsole"));
            }
            else if (flow == "srm")
            {
                engine.AddPage(new SRMInputPage(), 11122, "VCenterRegister", "VCenterRegisterLhs");
            }
            else
            {
                // The VM selection page is filled by the discovery that follows a good connection.
                engine.AfterNext[engine.AddPage(WebServicePort(new UserInputPage()), 11122, "VCenterRegister", "VCenterRegisterLhs")] = new Func<bool>(() =>
                    !repository.PageAttributes[0].VMSelection
                    // The discovery closes the connection: unchanged details keep the machines already listed.
                    || (!repository.PageAttributes[0].vCenterDetailsUpdated && repository.vCenterInventory[0].IsDiscoveryComplete)
                    || (check("CheckConnectvCenterServer") && check("CheckvCenterVersion") && check("DiscoverVirtualMachines")));
                engine.AddPage(new HostSelectionPage(), 11122, "HostSelection", "HostSelectionLhs");
            }
            engine.AddTasksPage(11122, "PreInstallTasks", "InstallLhs");
            engine.AddHtmlPage("FinishFile", "FileName", 2212, "Finish", "InstallLhs");
            return engine;
        }

        /// <summary>The page's customization: the vCenter web service port it offers by default.</summary>
        private static CCCommonInterfaces.IStep WebServicePort(CCCommonInterfaces.IStep page)
        {
            DataSet data = null;
            page.GetDataRW(ref data);
            ((UserInputPageRepository)data).PageCustomization[0].DefaultPort = "443";
            return page;
        }
    }
}
