/*
 * Registers the program as an automatically started Windows service running as LocalSystem. The
 * constructor builds a process installer and a service installer, copies the name and description
 * from SentryVMService, adds both to Installers and makes a client-install call. After
 * installation OnAfterInstall starts the service at once.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SentryVMperfDataService
{
    /// <summary>
    /// Summary description for SentryVMInstaller.
    /// </summary>
    [RunInstaller(true)]
    public class SentryVMInstaller : Installer
    {
        private ServiceInstaller serviceSentryVMinstaller;
        private ServiceProcessInstaller processSentryVMinstaller;

        public SentryVMInstaller()
        {
            this.processSentryVMinstaller = new ServiceProcessInstaller();
            this.serviceSentryVMinstaller = new ServiceInstaller();

            // Service will run under system account
            this.processSentryVMinstaller.Account = ServiceAccount.LocalSystem;

            // Service will have Start Type of Automatic
            this.serviceSentryVMinstaller.StartType = ServiceStartMode.Automatic;

            // Service Name
            this.serviceSentryVMinstaller.ServiceName = SentryVMService.serviceName;
            this.serviceSentryVMinstaller.Description = SentryVMService.serviceDescription;

            // Add Installer to the Collection of Installers
            this.Installers.Add(serviceSentryVMinstaller);
            this.Installers.Add(processSentryVMinstaller);

            // This runs in the constructor, so it executes every time the installer object is
            // created.
            SentryVmVMwareDataCollector.License_Client.Net_Ralmedex.RalmedexLicense.RalmedexClientInstall();
        }

        protected override void OnAfterInstall(IDictionary savedState)
        {
            // By this point all the Installers have run, so the service is registered before Start
            // targets it by the same ServiceName.
            base.OnAfterInstall(savedState);

            // Start the service.
            string[] args = Environment.GetCommandLineArgs();
            using (ServiceController ctrl = new System.ServiceProcess.ServiceController(this.serviceSentryVMinstaller.ServiceName, Environment.MachineName))
            {
                ctrl.Start(args);
            }
        }
    }
}
