/*
 * Runs the vCenter side of an ApplicationHA console installer wizard. It checks the connection,
 * version and plugin state against vCenter, fills the host selection page with discovered virtual
 * machines, and configures the console for install, repair, upgrade and uninstall. Every instance
 * shares one static VCenterConfigRepository, so flags one step writes (IsConnectSuccess,
 * IsPluginRegistered, IsDiscoveryComplete and others) decide whether later steps do any work. The
 * install mode row picks the branch in most methods: 1 is install, 4 is repair and 5 is uninstall.
 * Configuration runs external Perl scripts, batch files and executables through AppControlConfig.
 * Their exit codes are logged, and failures are usually shown in a message box while the step goes
 * on.
 */
using System;
using CCCommonInterfaces;
using System.ServiceProcess;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.XPath;
using System.IO;
using System.Data;

using LogFrmWork;
using Alvovio.Installer.Common;
using Microsoft.Win32;
using System.Windows.Forms;
using FormContainer;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// Vcenter Config class implements the CStep interface.
    /// </summary>
    class VCenterConfig : CStep
    {
        #region ..Constructor..
        private const string vpiRegKeyForVCSControlVCenter = @"SOFTWARE\Gardetec\VPI\{FE612E21-F431-4d9b-B5D3-9061EAA6D18C}\Solutions\vrts.soln.vcsext.vcenter";
        private const int timeOut = 60000;
		
		// logon types 
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_LOGON_BATCH = 4;
        private const int LOGON32_LOGON_SERVICE = 5;
        private const int LOGON32_LOGON_UNLOCK = 7;
        private const int LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        private const int LOGON32_LOGON_NEW_CREDENTIALS = 9; 

        /// <summary>
        /// These are the values compared with repository.InstallMode[0].Mode. A mode equal to none
        /// of them falls through every mode check, so most steps then do nothing.
        /// </summary>
        private const int INSTALL = 1;
        private const int REPAIR = 4;
        private const int UNINSTALL = 5;

        /// <summary>
        /// Static, so every VCenterConfig instance and every caller of GetDataRW works on the same
        /// repository. The constructor builds and initializes it only while it is still null.
        /// </summary>
        static private VCenterConfigRepository repository = null;
        /// <summary>
        /// Opened by LaunchPluginRegisterURL. It points at a port on the local machine, so the page
        /// loads only if something on this host answers there.
        /// </summary>
        static private string pluginRegisterUrl = @"https://localhost:5634/vcs/world/register/register.html"; 

        /// <summary>
        /// One helper per instance. Every service query, service start and stop, configuration call
        /// and external process launch in this class goes through it.
        /// </summary>
        private AppControlConfig appControlConfigObj = new AppControlConfig();

        /// <summary>
        /// constructor class.
        /// It creates and initializes the shared repository on first use.
        /// </summary>
        public VCenterConfig()
        {
            // The null check makes InitializeRepository run once per process. Later instances
            // reuse whatever earlier steps have already stored in the shared repository.
            if (repository == null)
            {
                repository = new VCenterConfigRepository();
                repository.InitializeRepository();
            }
        }
        #endregion

        #region ..Public Interface to Serialize/De-Serialize data..
        /// <summary>
        /// Hands out the shared repository object itself, so the caller's DataSet reference and
        /// this class read and write the same rows. It always returns 0.
        /// </summary>
        public override int GetDataRW(ref System.Data.DataSet o_pdsStepDS)
        {
            o_pdsStepDS = repository;
            return 0;
        }
        #endregion

        #region PreInstall Checks for VMware
        /// <summary>
        /// Tries to make a connection with the vcenter server and records the result.
        /// </summary>
        public void CheckConnectvCenterServer()
        {
                GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
                try
                {
                    //The connect is not successfully established in the follwing case:
                    //1. The input vCenter IP/Port/username/password/default protocol (https) is not changed and
                    //next button is clicked again.
                    if (repository.PageAttributes[0].vCenterDetailsUpdated || repository.vCenterInventory[0].IsConnectSuccess == false)
                    {
                        // This branch is reached only when the vCenter details were edited or the
                        // last attempt did not succeed. With unchanged details and an earlier
                        // success, the whole step is skipped and every inventory flag keeps its
                        // value.
                        GetGuiContainer().UpdateProgressStatus(Strings.Info_ConnectingvCenter);

                        string discoveryServerUrl = string.Format("https://{0}:{1}/sdk",
                        repository.vCenterDetails[0].vCenterIP,
                                                             repository.vCenterDetails[0].vCenterPort);

                        string userName = repository.vCenterDetails[0].Username;
                        string password = repository.vCenterDetails[0].Password;
                        GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Connecting to {0} with user name {1}", discoveryServerUrl, userName));
                        vCenterDiscoveryHelper discoveryHelper = new vCenterDiscoveryHelper();

                        // A false result goes through the mode-specific handling below. An
                        // exception from Connect lands in the catch instead, which clears
                        // IsConnectSuccess and shows no message.
                        bool isConnected = discoveryHelper.Connect(discoveryServerUrl, userName, password);
                        // The progress text is cleared before any message box appears, so the
                        // dialog is not shown over a stale "connecting" status.
                        GetGuiContainer().UpdateProgressStatus("");
                        
                        if (isConnected == false)
                        {
                            // In uninstall mode a failed connection need not stop the wizard.
                            // Answering yes sets IsConnectSuccess true anyway.
                            // RegisterAppHealthPlugin later runs the unregister command only when
                            // this flag is true, so a yes here still leads to an unregister
                            // attempt.
                            if (repository.InstallMode[0].Mode == UNINSTALL)
                            {
                                if(GetGuiContainer().ShowMessage(null, Strings.Warn_Uninstall_ConnectionFailure, string.Empty,
                                    enumMSGFLAGS.MB_YESNO,
                                enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                enumMSGICON.MB_ICONWARNING, string.Empty, null) == enumMSGResults.MB_IDYES)
                                {
                                    repository.vCenterInventory[0].IsConnectSuccess = true;
                                }
                                else
                                {
                                    repository.vCenterInventory[0].IsConnectSuccess = false;
                                }
                            }
                            else
                            {
                                // In install or repair mode a failed connection is an error. The
                                // flag goes false, which makes the next call of this method try to
                                // connect again even with unchanged details.
                                GetGuiContainer().ShowMessage(null, Strings.Error_CannotConnectvCenter, string.Empty,
                                    enumMSGFLAGS.MB_OK,
                                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                    enumMSGICON.MB_ICONERROR, string.Empty, null);
                                repository.vCenterInventory[0].IsConnectSuccess = false;
                            }
                        }
                        else
                        {
                            // A new successful connection clears the plugin and discovery flags.
                            // CheckPluginRegistration and DiscoverVirtualMachines act only while
                            // those flags are false, so both run again against this server.
                            repository.vCenterInventory[0].IsConnectSuccess = true;
                            //Reset these values when vCenter details are updated - they should be done again.
                            repository.vCenterInventory[0].IsPluginRegistered = false;
                            repository.vCenterInventory[0].IsDiscoveryComplete = false;
                        }
                    }
                }
                catch (Exception exception)
                {
                    repository.vCenterInventory[0].IsConnectSuccess = false;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
                }
                GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region PreInstall Checks for Plugin deployment.

        /// <summary>
        /// Acts only in install mode, and only when the details changed or the connection
        /// succeeded. It sets IsConnectSuccess from the version check, so an old vCenter turns an
        /// earlier success into a failure for every later step. Whenever the check runs, the plugin
        /// and discovery flags are cleared, whatever its result. An exception clears
        /// IsConnectSuccess and is only logged.
        /// </summary>
        public void CheckvCenterVersion()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);

            try
            {
                if (repository.InstallMode[0].Mode == INSTALL)
                {
                    if (repository.PageAttributes[0].vCenterDetailsUpdated || repository.vCenterInventory[0].IsConnectSuccess == true)
                    {
                        vCenterDiscoveryHelper discoveryHelper = new vCenterDiscoveryHelper();

                        // A false result from checkVersion is treated as a version that is too
                        // old. The error box is shown and IsConnectSuccess is cleared.
                        bool versionOfVcenter = discoveryHelper.checkVersion();
                        if (versionOfVcenter == false)
                        {
                            GetGuiContainer().UpdateProgressStatus("");
                            GetGuiContainer().ShowMessage(null, Strings.Error_VCenter_Version_Old, string.Empty,
                                enumMSGFLAGS.MB_OK,
                                enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                enumMSGICON.MB_ICONERROR, string.Empty, null);
                            repository.vCenterInventory[0].IsConnectSuccess = false;
                        }
                        else
                        {
                            repository.vCenterInventory[0].IsConnectSuccess = true;
                        }
                        GetGuiContainer().UpdateProgressStatus("");
                        //Reset these values when vCenter details are updated - they should be done again.
                        repository.vCenterInventory[0].IsPluginRegistered = false;
                        repository.vCenterInventory[0].IsDiscoveryComplete = false;
                    }
                }
            }
            catch (Exception exception)
            {
                repository.vCenterInventory[0].IsConnectSuccess = false;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Acts only while IsPluginRegistered is false. Afterwards the flag means "registered, or
        /// the user chose to go on". It is set true before the query, and goes back to false only
        /// when the plugin is missing and the user does not answer yes. An exception also leaves it
        /// false, so the next call queries again.
        /// </summary>
        public void CheckPluginRegistration()
        {
            bool isRegistered = false;
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                GetGuiContainer().UpdateProgressStatus(Strings.Info_VerifyPluginRegistration);
                if (repository.vCenterInventory[0].IsPluginRegistered == false)
                {
                    vCenterDiscoveryHelper discoveryHelper = new vCenterDiscoveryHelper();

                    repository.vCenterInventory[0].IsPluginRegistered = true;
                    isRegistered = discoveryHelper.isPluginRegistered();
                    GetGuiContainer().UpdateProgressStatus("");
                    // The && short-circuits, so the warning box appears only when the plugin is
                    // not registered. Any answer other than yes keeps the step unresolved.
                    if ((isRegistered == false) && (GetGuiContainer().ShowMessage(null, Strings.Warn_PluginNotRegistered,
                    string.Empty,
                    enumMSGFLAGS.MB_YESNO,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONWARNING, string.Empty, null) != enumMSGResults.MB_IDYES))
                    {
                        repository.vCenterInventory[0].IsPluginRegistered = false;
                    }
                }
            }
            catch (Exception exception)
            {
                repository.vCenterInventory[0].IsPluginRegistered = false;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Starts by clearing IsPluginRegistered, so outside the checked case the flag ends false.
        /// In install mode, with the ApplicationHA Server service stopped or in an unknown state,
        /// the flag takes the result of the vCenter plugin query. A found plugin is also reported
        /// in an information box. Any exception leaves the flag false and is only logged.
        /// </summary>
        public void CheckPluginForAppHaConsole()
        {
            bool isRegistered = false;
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                repository.vCenterInventory[0].IsPluginRegistered = false;
                GetGuiContainer().UpdateProgressStatus(Strings.Info_VerifyPluginRegistration);
                // The service state is read before the mode check, so it is queried in every mode
                // even though only install mode uses it.
                ServiceState servicestatus = appControlConfigObj.GetServiceStatus("ApplicationHA Server");
                if (repository.InstallMode[0].Mode == INSTALL)
                {
                    if (servicestatus == ServiceState.Stop || ServiceState.Unknown == servicestatus)
                    {
                        vCenterDiscoveryHelper discoveryHelper = new vCenterDiscoveryHelper();
                        isRegistered = discoveryHelper.isPluginRegistered();
                        GetGuiContainer().UpdateProgressStatus("");
                        // The query result is stored as is, so a true value here means the plugin
                        // already exists rather than that the user accepted anything.
                        repository.vCenterInventory[0].IsPluginRegistered = isRegistered;
                        if( isRegistered == true )
                        {
                            GetGuiContainer().ShowMessage(null, Strings.Error_AppHAConsole_Exists,
                                string.Empty,
                                enumMSGFLAGS.MB_OK,
                                enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                enumMSGICON.MB_INFORMATION, string.Empty, null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                repository.vCenterInventory[0].IsPluginRegistered = false;
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Post Install for VMware & Plugin
        /// <summary>
        /// Fills the host selection page from vCenter once per connection. It runs only while
        /// IsDiscoveryComplete is false, a flag that CheckConnectvCenterServer and
        /// CheckvCenterVersion reset. An exception is logged and leaves the flag as it was.
        /// </summary>
        public void DiscoverVirtualMachines()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (repository.vCenterInventory[0].IsDiscoveryComplete == false)
                {
                    GetGuiContainer().UpdateProgressStatus(Strings.Info_Discovering);
                    vCenterDiscoveryHelper discoveryHelper = new vCenterDiscoveryHelper();

                    // The results are read below from the static vCenterDiscoveryHelper.ds and not
                    // from this instance. That is why the helper can be disconnected before any
                    // rows are copied.
                    discoveryHelper.GetContainerContents();
                    //Do the disconnect now at the discovery stage
                    discoveryHelper.Disconnect();

                    // If the page does not exist yet, nothing is copied and IsDiscoveryComplete
                    // stays false, so the next call runs the whole discovery again.
                    HostSelectionPage hostSelectionPage = HostSelectionPage.hostSelectionPage;
                    if (null != hostSelectionPage)
                    {
                        DataSet dsHostSelectionPage = null;
                        hostSelectionPage.GetDataRW(ref dsHostSelectionPage);
                        HostSelectionPageRepository hostSelectionPageRepository = dsHostSelectionPage as HostSelectionPageRepository;

                        VCenterDiscoveryRepository vmDiscoveryRepository = vCenterDiscoveryHelper.ds;
                        // The page's table is cleared first, so a repeated discovery replaces its
                        // rows instead of appending duplicates of machines already listed.
                        hostSelectionPageRepository.VirtualMachine.Clear();
                        // Each discovered virtual machine becomes one page row, with every field
                        // copied across in the same order AddVirtualMachineRow expects.
                        foreach (VCenterDiscoveryRepository.VirtualMachineRow vm in vmDiscoveryRepository.VirtualMachine)
                        {
                            hostSelectionPageRepository.VirtualMachine.AddVirtualMachineRow(vm.IP,
                                                                              vm.VMName,
                                                                              vm.HostName,
                                                                              vm.vmwareTools,
                                                                              vm.Platform,
                                                                              vm.Parent,
                                                                              vm.ReferenceValue, 
                                                                              vm.GuestState,
                                                                              vm.ErrorCode);
                        }

                        // Controls are enabled, and the step is marked done, only after every row
                        // has been copied.
                        hostSelectionPage.EnableControls();
                        repository.vCenterInventory[0].IsDiscoveryComplete = true;
                    }

                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Credentials check

        /// <summary>
        /// Tries the vCenter user name and password as a Windows logon on this machine and stores
        /// the outcome in PluginRegister[0].IsAuthenticationSuccess. A failed logon also shows an
        /// error box. An exception leaves the flag at its earlier value.
        /// </summary>
        public void CheckValidUserPassword()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                string ip = repository.vCenterDetails[0].vCenterIP;
                string userName = repository.vCenterDetails[0].Username;
                string password = repository.vCenterDetails[0].Password;

                // GetDomainName supplies the domain part of the name. AuthenticateUser then splits
                // or drops it to match the form of the name, as traced there.
                if (AuthenticateUser(userName, password, GetDomainName(userName)) == false)
                {
                    GetGuiContainer().ShowMessage(null, Strings.Error_CannotAuthenticateUser, string.Empty,
                        enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                        enumMSGICON.MB_ICONERROR, string.Empty, null);
                    repository.PluginRegister[0].IsAuthenticationSuccess = false;
                }
                else
                {
                    repository.PluginRegister[0].IsAuthenticationSuccess = true;
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, exception.Message);

            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Shows the repair warning only in repair mode. Install and uninstall pass through with
        /// nothing but entry and exit logging.
        /// </summary>
        public void WarnRepairSfmh()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if(repository.InstallMode[0].Mode == REPAIR)
                {
                    // even if user has chosen to repair AppHA, inform him that a VCS node might go
                    // into nojeopardy state if it is using this central AppHA server.
                    GetGuiContainer().ShowMessage(null, Strings.Warn_RepairSfmh,
                        string.Empty,
                        enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                        enumMSGICON.MB_ICONWARNING, string.Empty, null);
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Must run before repair configuration touches services. It records in
        /// GuestState[0].IsPreRepairHadRunning whether the had service was up, and
        /// PostRepairStartHad reads that flag afterwards. Outside repair mode the flag is not
        /// written at all.
        /// </summary>
        public void PreRepairCheckHadRunning()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (repository.InstallMode[0].Mode == REPAIR)
                {
                    // Both Run and Starting count as running. A service that is in the middle of
                    // starting is therefore started again after the repair.
                    ServiceState servicestatus = appControlConfigObj.GetServiceStatus("had");
                    
                    // we would like to start had after repair if it was running before it.    
                    if (ServiceState.Run == servicestatus || ServiceState.Starting == servicestatus )
                    {
                        repository.GuestState[0].IsPreRepairHadRunning = true;
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                            "Set state of 'had' running to true");
                    }
                    else
                    {
                        repository.GuestState[0].IsPreRepairHadRunning = false;
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                            "Set state of 'had' running to false");
                    }
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Counterpart of PreRepairCheckHadRunning, and it depends on that method having run first
        /// in the same repair. It starts had only when the saved flag is true. A service that was
        /// stopped or in any other state before the repair stays as it is.
        /// </summary>
        public void PostRepairStartHad()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (repository.InstallMode[0].Mode == REPAIR)
                {
                    if (repository.GuestState[0].IsPreRepairHadRunning == true)
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "'had' was running pre-repair, " +
                            "starting again post-repair.");
                        GetGuiContainer().UpdateProgressStatus("Starting the Gardetec High availability engine.");
                        appControlConfigObj.Start_Services("had");
                    }
                    else
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "'had' was not running " +
                            "pre-repair, do nothing.");
                    }
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Picks the status line for install or repair mode. In uninstall or any other mode the
        /// status text is left unchanged.
        /// </summary>
        public void SetConfigureStatus()
        {
            if(INSTALL == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextInstallConfigure);
            }
                
            else if(REPAIR == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextRepairConfigure);
            }
        }

        /// <summary>
        /// Same mode choice as SetConfigureStatus, with the texts for the guest configuration page.
        /// </summary>
        public void SetGuestConfigureStatus()
        {
            if (INSTALL == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextGuestInstallConfigure);
            }

            else if (REPAIR == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextGuestRepairConfigure);
            }
        }

        /// <summary>
        /// Same mode choice as SetConfigureStatus, with the texts for the SRM configuration page.
        /// </summary>
        public void SetSRMConfigureStatus()
        {
            if (INSTALL == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextSRMInstallConfigure);
            }

            else if (REPAIR == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateStatus(Strings.Info_ClickNextSRMRepairConfigure);
            }
        }

        /// <summary>
        /// Runs only when IsUpgradeDetectedForNode is true. It unregisters the vCenter plugin,
        /// stops the database service, then backs up the configuration that PostUpgradeOps
        /// restores. A failure in any stage is only logged or shown, and the next stage still runs.
        /// </summary>
        public void PreUpgradeOps()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (IsUpgradeDetectedForNode())
                {
                    // information for unregister
                    string strSfmhIP = repository.vCenterDetails[0].appControlServerIP;
                    string strVmgrIP = repository.vCenterDetails[0].vCenterIP;
                    string strVmgrPort = repository.vCenterDetails[0].vCenterPort;
                    string strUserName = repository.vCenterDetails[0].Username;
                    string strPassword = repository.vCenterDetails[0].Password;

                    string strOpErrorMessage = Strings.Error_AppHealthPluginDeregisterFailed;
                    string strOpInfoMessage = Strings.Info_UnregisteringPlugin;

                    // The log line lists every argument except the password. The password appears
                    // only in the command line handed to LaunchCommandConfidential.
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format(
                        "Invoking plugin unregister with arguments {0} {1} {2} " +
                        "<password-not-logged> {3}",
                        strVmgrIP, strVmgrPort, strUserName,
                        strSfmhIP));

                    GetGuiContainer().UpdateProgressStatus(strOpInfoMessage);

                    string strStdOutput = "";
                    long lResult = 0;

                    // VC plugin unregister
                    string strPluginMgmt = appControlConfigObj.GetAppControlInstallDir() + "\\bin\\PluginMgmt.pl";
                    // QuoteArgument wraps each value, so spaces, quotes or trailing backslashes in
                    // the addresses, port, user name or password cannot split one argument or
                    // merge two. The script path is wrapped in plain quotes.
                    lResult = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                                          "\"" + strPluginMgmt + "\" unregister " +
                                                          QuoteArgument(strSfmhIP) + " " + QuoteArgument(strVmgrIP) + " " + QuoteArgument(strVmgrPort) + " "
                                                          + QuoteArgument(strUserName) + " " + QuoteArgument(strPassword),
                                                          ref strStdOutput);


                    GetGuiContainer().UpdateProgressStatus("");
                    // Exit code 0 is success. Any other code is logged and shown with the script
                    // output in an information box, and the upgrade goes on.
                    if( 0 == lResult )
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, 
                            string.Format(
                            "plugin registration returned success with message {0}",
                            strStdOutput));                        
                    }
                    else
                    {
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                            string.Format(
                            "plugin registration returned exit code {0} " +
                            "with message {1}",
                            lResult, strStdOutput));
                        GetGuiContainer().ShowMessage(null,
                            strOpErrorMessage + Environment.NewLine + strStdOutput,
                           string.Empty,
                            enumMSGFLAGS.MB_OK,
                            enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                            enumMSGICON.MB_INFORMATION, string.Empty, null);
                    }

                    // stop database first
                    {
                        // The database is stopped through dbtasks.pl -stopsvc. A non-zero result
                        // is only logged, and the backup below runs regardless.
                        string strCmd = appControlConfigObj.GetAppControlInstallDir() + "\\bin\\dbtasks.pl";
                        int ret = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), "\"" + strCmd + "\" -stopsvc");
                        if (ret != 0)
                        {
                            GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                                    "Failed to stop database service");
                        }
                    }

                    // The backup goes to a fixed folder under CommonApplicationData, and
                    // PostUpgradeOps reads it back from the same place.
                    BackupConfigFiles();
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Runs only on a detected upgrade. It launches synchronize_srmsrv_config.pl from the SRM
        /// install directory through the SFMH Perl interpreter, and LaunchCommand logs its exit
        /// code and output.
        /// </summary>
        public void PostUpgradeSRMOps()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (IsUpgradeDetectedForNode())
                {
                    string strSRMInstallDir = appControlConfigObj.GetAppHaSrmInstallDir();
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "launching synchronize_srmsrv_config.pl");
                    LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), " \"" + strSRMInstallDir + "\\bin\\synchronize_srmsrv_config.pl\"");
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);            
        }

        /// <summary>
        /// Runs only on a detected upgrade, after PreUpgradeOps has saved the old configuration.
        /// The steps are: copy guest packages, restore configuration, remove the deployed ac web
        /// application, bring up the database in upgrade mode, start AppHASecD and configure
        /// authentication, start the ApplicationHA Server service, configure backup exec security,
        /// and register the vCenter plugin. Failures are reported and the sequence continues.
        /// </summary>
        public void PostUpgradeOps()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (IsUpgradeDetectedForNode())
                {
                    // The guest packages are copied from the installation media before the
                    // configuration files are restored.
                    CopyGuestPackages();
                    // Puts back the files that BackupConfigFiles saved. Each missing backup file
                    // is only logged by RestoreFile, so a partial backup still restores what it
                    // has.
                    RestoreConfigFiles();

                    //delete AC folder under tomcat\webapps since it will be recreated
                    string acDir = appControlConfigObj.GetAppControlInstallDir() + "\\Tomcat\\webapps\\ac";
                    // Directory.Delete with true removes the folder and everything under it. The
                    // existence check avoids the DirectoryNotFoundException a missing folder would
                    // raise.
                    if (Directory.Exists(acDir))
                    {
                        Directory.Delete(acDir, true);
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Deleted directory " + acDir);                        
                    }
                    // Called with true. An existing applicationha_sybase.db then skips -initdb,
                    // but the service install and start and all the schema scripts still run.
                    ConfigureSybaseDB(true);

                    // start AppHASecD
                    GetGuiContainer().UpdateProgressStatus(Strings.Info_StartingATService);
                    // AppHASecD is started before ConfigureAT. ConfigureAT gets true here, while
                    // the fresh install path passes false.
                    appControlConfigObj.Start_Services("AppHASecD");
                    GetGuiContainer().UpdateProgressStatus("");

                    GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringAuthentication);
                    string strError = "";
                    // The authentication setup uses the console server address from the
                    // repository. A non-zero return puts the tool's error text under the standard
                    // error message.
                    int lRet = appControlConfigObj.ConfigureAT(repository.vCenterDetails[0].appControlServerIP, ref strError, true);
                    GetGuiContainer().UpdateProgressStatus("");

                    if (lRet != 0)
                    {
                        strError = Strings.Error_CannotConfigureAT + Environment.NewLine + strError;
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strError);
                        GetGuiContainer().ShowMessage(null, strError, string.Empty,
                            enumMSGFLAGS.MB_OK,
                            enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                            enumMSGICON.MB_ICONERROR, string.Empty, null);
                    }
                    else
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured authentication service.");
                    }

                    GetGuiContainer().UpdateProgressStatus(Strings.Info_StartingTomcatService);
                    // The ApplicationHA Server service is started before backup exec security is
                    // configured and the plugin is registered.
                    appControlConfigObj.Start_Services("ApplicationHA Server");

                    GetGuiContainer().UpdateProgressStatus(Strings.Info_BEConfiguration_Progress);
                    // Called with true, the same value PostFreshInstallConfiguration passes when
                    // it runs as part of a repair. Plugin registration follows. Because
                    // IsUpgradeDetectedForNode is false in repair mode, RegisterAppHealthPlugin
                    // takes its install or uninstall branch here, or launches nothing in other
                    // modes.
                    lRet = appControlConfigObj.ConfigureBESecurity(true);
                    GetGuiContainer().UpdateProgressStatus("");

                    //register plugin
                    RegisterAppHealthPlugin();
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Acts in install mode only. It asks AppControlConfig to make the ApplicationHA Server
        /// service depend on the SQLANYe_ApplicationHAdb database service. Other modes leave the
        /// dependencies unchanged.
        /// </summary>
        public void SetServiceDependencies()
        {
            if (INSTALL == repository.InstallMode[0].Mode)
            {
                GetGuiContainer().UpdateProgressStatus(Strings.Info_CreatingDependencies);
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Creating service dependencies between " +
                    "ApplicationHA Server and SQLANYe_ApplicationHAdb");
                appControlConfigObj.SetServiceDependency("ApplicationHA Server", "SQLANYe_ApplicationHAdb");
            }
        }

        /// <summary>
        /// Dispatches post-install configuration by mode: uninstall tears down, install copies
        /// guest packages then configures from scratch, and repair does both through
        /// PostRepairConfiguration. Any other mode does nothing. An exception ends the step and is
        /// logged.
        /// </summary>
        public void PostInstallConfigure()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (UNINSTALL == repository.InstallMode[0].Mode)
                {
                    PreUninstallConfiguration();
                }
                else if (INSTALL == repository.InstallMode[0].Mode)
                {
                    // Only a fresh install copies guest packages here. Repair goes straight to its
                    // own configuration, and an upgrade copies them in PostUpgradeOps.
                    CopyGuestPackages();
                    PostFreshInstallConfiguration(false);
                }
                else if (REPAIR == repository.InstallMode[0].Mode)
                {
                    PostRepairConfiguration();
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Acts in install or repair mode. It sends the console address, user and password to
        /// AppControlConfig.ConfigureSRM as one XML argument, then stores the result in
        /// SRMDetails[0].IsConfigureSuccess. A failure shows the tool output in an information box.
        /// </summary>
        public void ConfigureSRM()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (INSTALL == repository.InstallMode[0].Mode || REPAIR == repository.InstallMode[0].Mode)
                {
                    StringBuilder xmlPath = new StringBuilder();
                    // The console details are sent as one params="<xml>...</xml>" argument, with
                    // the typed values XML-escaped, so a quote or markup character in them stays
                    // inside its element and the argument.
                    xmlPath.AppendFormat("params=\"<xml><ConsoleIP>{0}</ConsoleIP>",
                        System.Security.SecurityElement.Escape(repository.SRMDetails[0].AppHaConsoleIP));
                    // SecurityElement.Escape replaces <, >, &, " and ' with entities, so a
                    // password of a<b is written as a&lt;b inside ConsolePasswd. A null value
                    // comes back as null, which AppendFormat writes as an empty element.
                    xmlPath.AppendFormat("<ConsoleUser>{0}</ConsoleUser>",
                        System.Security.SecurityElement.Escape(repository.SRMDetails[0].AppHaConsoleUser));
                    xmlPath.AppendFormat("<ConsolePasswd>{0}</ConsolePasswd>",
                        System.Security.SecurityElement.Escape(repository.SRMDetails[0].AppHaConsolePassword));                    
                    // The XML element is closed, then the quote opened after params= is closed.
                    // The whole value reaches ConfigureSRM as one quoted string.
                    xmlPath.AppendFormat("</xml>\"");

                    // Only a fixed text is logged, because the XML built above contains the
                    // console password.
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Configuring SRM...");
                    String stdOut = "";

                    GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringSRM);
                    // The exit code decides the flag. stdOut receives the tool's output for the
                    // log and for the error box below.
                    int ret = appControlConfigObj.ConfigureSRM(xmlPath.ToString(), ref stdOut);
                    GetGuiContainer().UpdateProgressStatus("");

                    if (0 == ret)
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format(
                            "SRM configuration returned success with message {0}",
                            stdOut));
                        repository.SRMDetails[0].IsConfigureSuccess = true;
                    }
                    else
                    {
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, string.Format(
                            "SRM configuration returned exit code {0} with message {1}",
                            ret, stdOut));
                        repository.SRMDetails[0].IsConfigureSuccess = false;
                        GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, "replacing Content-Type: text/xml; charset=ISO-8859-1");
                        // The HTTP header line is removed from the output before it is formatted
                        // into the error message. Only this exact spelling, including the charset,
                        // is matched.
                        stdOut= stdOut.Replace("Content-Type: text/xml; charset=ISO-8859-1","");
                        GetGuiContainer().ShowMessage(null, string.Format(Strings.Error_SRMConfigureFailed, stdOut),
                            string.Empty,
                            enumMSGFLAGS.MB_OK,
                            enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                            enumMSGICON.MB_INFORMATION, string.Empty, null);
                    }
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Acts in install or repair mode. It runs configureSSO.pl from the guest install directory
        /// with the console address, VM user name and password, then records the outcome in
        /// GuestDetails[0].IsConfigureSSOSuccess. Any exception is logged and leaves that flag at
        /// its earlier value.
        /// </summary>
        public void ConfigureGuestSSO()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (INSTALL == repository.InstallMode[0].Mode || REPAIR == repository.InstallMode[0].Mode)
                {
                    GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringSSO);

                    string strSsoScript = appControlConfigObj.GetApplicationHAGuestInstallDir();
                    strSsoScript += "\\portal\\admin\\configureSSO.pl";
                    // The script path, console address and user name are logged. The password is
                    // left out and appears only in the confidential launch below.
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "calling SSO configuration script :" + 
                        (appControlConfigObj.GetSfmhPerlPath()) +
                        "\"" + strSsoScript + "\" " + repository.GuestDetails[0].ConsoleIP + " "
                        + repository.GuestDetails[0].VMUsername);

                    String strStdOut = "";
                    // Each value is passed through QuoteArgument, so a password containing spaces
                    // or quotes reaches the script as one argument.
                    int lRet = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                                          "\"" + strSsoScript + "\" " +
                                                          QuoteArgument(repository.GuestDetails[0].ConsoleIP) + " " + 
                                                          QuoteArgument(repository.GuestDetails[0].VMUsername) +" "+
                                                          QuoteArgument(repository.GuestDetails[0].VMPassword), 
                                                          ref strStdOut);
                    GetGuiContainer().UpdateProgressStatus("");

                    // A non-zero exit shows the script's standard output inside the formatted
                    // error message and clears the success flag.
                    if (lRet != 0)
                    {
                        GetGuiContainer().ShowMessage(null, string.Format(Strings.Error_CannotConfigureSSO, strStdOut),
                            string.Empty,
                             enumMSGFLAGS.MB_OK,
                             enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                             enumMSGICON.MB_ICONERROR, string.Empty, null);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                            "failed to configure SSO, error code: " + lRet.ToString());
                        repository.GuestDetails[0].IsConfigureSSOSuccess = false;
                    }
                    else
                    {
                        repository.GuestDetails[0].IsConfigureSSOSuccess = true;
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured Single Sign-On.");
                    }                    
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        public void UnconfigureSRM()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                int guiMode = repository.InstallMode[0].Mode;
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// This method will be called only if we need to uninstall the VMware solution and hence will
        /// be called by the Post Step.
        /// </summary>
        private void PreUninstallConfiguration()
        {
            // Tears down in a fixed order: authentication service, then Tomcat, then the database.
            // A failure in one stage is logged and shown, and the next stage still runs.
            String strError = "";
            GetGuiContainer().UpdateProgressStatus(Strings.Info_UnconfiguringAuthentication);
            int lRet = appControlConfigObj.UnconfigureAT(ref strError);
            GetGuiContainer().UpdateProgressStatus("");

            // A non-zero return puts the standard error text above whatever UnconfigureAT wrote
            // into strError, and shows the result.
            if (lRet != 0)
            {
                strError = Strings.Error_CannotUnconfigureAT + Environment.NewLine + strError;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strError);
                GetGuiContainer().ShowMessage(null, strError, string.Empty,
                    enumMSGFLAGS.MB_OK,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONERROR, string.Empty, null);
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully removed authentication service.");
            }

            // Tomcat is unconfigured with the same strError variable, passed by reference once
            // more.
            GetGuiContainer().UpdateProgressStatus(Strings.Info_UnconfiguringTomcat);
            lRet = appControlConfigObj.UnconfigureTomcat(ref strError);
            GetGuiContainer().UpdateProgressStatus("");

            if (lRet != 0)
            {
                strError = Strings.Error_CannotUnconfigureTomcat + Environment.NewLine + strError;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strError);
                GetGuiContainer().ShowMessage(null, strError, string.Empty,
                    enumMSGFLAGS.MB_OK,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONERROR, string.Empty, null);
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully removed Alvovio ApplicationHA Service.");
            }

            // The database goes last, after the services above have been unconfigured.
            UnconfigureSybaseDB();
        }

        /// <summary>
        /// This method will be called only if we need to Install the VMware solution and hence will
        /// be called by the Post Step.
        /// </summary>
        private void PostFreshInstallConfiguration(bool isCalledFromRepair)
        {
            // Shared by a fresh install and, through PostRepairConfiguration, a repair. The order
            // is: properties update, xprtld restart, authentication setup, a second restart of
            // xprtld and AppHASecD, database creation, Tomcat configuration, then backup exec
            // security with isCalledFromRepair. Each failure is reported and the next stage still
            // runs.
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            String strError = "";

            // The server and vCenter values are written into appserverconfig.properties before any
            // service below is restarted or configured.
            UpdatePropertiesFile();

            // xprtld is restarted as a stop followed by a start. The same pair is repeated once
            // ConfigureAT has run.
            appControlConfigObj.StopXprtld();
            appControlConfigObj.Start_Services("xprtld");
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name,
                "Restarted xprtld service");

            GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringAuthentication);
            // Called with false. The upgrade path calls ConfigureAT with true.
            int lRet = appControlConfigObj.ConfigureAT(
                repository.vCenterDetails[0].appControlServerIP, 
                ref strError, false);
            GetGuiContainer().UpdateProgressStatus("");

            if (lRet != 0)
            {
                strError = Strings.Error_CannotConfigureAT + Environment.NewLine + strError;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strError);
                GetGuiContainer().ShowMessage(null, strError, string.Empty,
                    enumMSGFLAGS.MB_OK,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONERROR, string.Empty, null);
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured authentication service.");
            }

            //Now restart the AT service and xprtld service -Start.
            appControlConfigObj.StopXprtld();
            // After authentication is configured, xprtld and AppHASecD are both restarted, and
            // only then is the database set up.
            appControlConfigObj.Start_Services("xprtld");
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name,
                "Restarted xprtld service");

            // AppHASecD is stopped and started here, whereas the upgrade path only starts it.
            appControlConfigObj.Stop_Services("AppHASecD");
            appControlConfigObj.Start_Services("AppHASecD");
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name,
                "Restarted AppHASecD service");

            //Now restart the AT service and xprtld service -End.
            //do DB configuration now
            ConfigureSybaseDB(false);

            // The database step above is called with false, so -initdb always runs for a fresh
            // install or repair before Tomcat is configured.
            GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringTomcat);
            // Tomcat is configured with the console server address. A failure puts the returned
            // error text under the standard message.
            lRet = appControlConfigObj.ConfigureTomCat(repository.vCenterDetails[0].appControlServerIP, ref strError);

            if (lRet != 0)
            {
                strError = Strings.Error_CannotConfigureTomcat + Environment.NewLine + strError;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strError);
                GetGuiContainer().ShowMessage(null, strError, string.Empty,
                    enumMSGFLAGS.MB_OK,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONERROR, string.Empty, null);
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured Alvovio ApplicationHA Service.");
            }

            GetGuiContainer().UpdateProgressStatus(Strings.Info_BEConfiguration_Progress);
            // isCalledFromRepair is passed through: false for a fresh install, true when reached
            // from PostRepairConfiguration.
            lRet = appControlConfigObj.ConfigureBESecurity(isCalledFromRepair);
            GetGuiContainer().UpdateProgressStatus("");

            if (lRet != 0)
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "failed to  configure backup exec security.");
                GetGuiContainer().ShowMessage(null, Strings.Error_BEConfiguration_Failed, string.Empty,
                    enumMSGFLAGS.MB_OK,
                    enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                    enumMSGICON.MB_ICONERROR, string.Empty, null);
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured backup exec security.");
            }
        }

        /// <summary>
        /// Updates the server and vCenter entries in the properties file.
        /// </summary>
        private void UpdatePropertiesFile()
        {
            // Rewrites appserverconfig.properties under CommonApplicationData. The values of
            // applicationHAServerIP, vCenterServerIP and vCenterSDKPort are replaced with the
            // repository's values, and every other line is copied. Any exception is logged and the
            // step ends without rethrowing.
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                // CommonApplicationData is resolved at run time, so the file is looked for under
                // whatever folder the current system reports.
                string commonAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string propertiesPath = commonAppdataPath + "\\Alvovio\\ApplicationHA\\conf\\appserverconfig.properties";

                // The whole file is read into memory, and the reader is closed before File.Create
                // truncates the file. An exception while reading therefore leaves the file as it
                // was.
                FileStream propertiesFileStream = File.OpenRead(propertiesPath);
                StreamReader propertiesReader = new StreamReader(propertiesFileStream);

                StringBuilder propertiesContent = new StringBuilder();
                string currLine;
                string[] keyValuePair;

                while (!propertiesReader.EndOfStream)
                {
                    currLine = propertiesReader.ReadLine();
                    // A line without '=' is copied back unchanged, and that includes blank lines.
                    // The key is the text before the first '='; the value is all the rest, any
                    // further '=' included.
                    keyValuePair = currLine.Split(new char[] { '=' }, 2);
                    // Only lines that contain '=' are candidates for replacement. A key written
                    // with spaces around '=' does not equal any of the three names below.
                    if (keyValuePair.Length > 1)
                    {
                        // The comparison is exact and case-sensitive. For example,
                        // vCenterSDKPort=443 becomes vCenterSDKPort= followed by vCenterPort,
                        // while vcentersdkport=443 is kept as it was.
                        if (string.Compare("applicationHAServerIP", keyValuePair[0], false) == 0)
                        {
                            keyValuePair[1] = repository.vCenterDetails[0].appControlServerIP;
                        }
                        else if (string.Compare("vCenterServerIP", keyValuePair[0], false) == 0)
                        {
                            keyValuePair[1] = repository.vCenterDetails[0].vCenterIP;
                        }
                        else if (string.Compare("vCenterSDKPort", keyValuePair[0], false) == 0)
                        {
                            keyValuePair[1] = repository.vCenterDetails[0].vCenterPort;
                        }

                        // Rebuilt lines always use Environment.NewLine, whatever line endings the
                        // file had before.
                        propertiesContent.AppendFormat("{0}={1}{2}", keyValuePair[0], keyValuePair[1], Environment.NewLine);
                    }
                    else
                    {
                        propertiesContent.AppendFormat("{0}{1}", currLine, Environment.NewLine);
                    }
                }
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Successfully loaded content from file {0}", propertiesPath));

                propertiesReader.Close();
                propertiesFileStream.Close();

                // File.Create truncates the existing file, and then the rebuilt content is written
                // in one call.
                propertiesFileStream = File.Create(propertiesPath);
                StreamWriter propertiesWriter = new StreamWriter(propertiesFileStream);

                propertiesWriter.Write(propertiesContent.ToString());

                propertiesWriter.Close();
                propertiesFileStream.Close();
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Successfully updated content in file {0}", propertiesPath));
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        #region Repair Configuration

        /// <summary>
        /// This method will be called only if we need to Repair the VMware solution and hence will
        /// be called by the Post Step.
        /// </summary>
        private void PostRepairConfiguration()
        {
            // The xprtld namespace vcs is registered with the install directory's portal folder as
            // its document root. This happens before the uninstall-then-install sequence.
            RegisterXprtldNamespace("vcs", appControlConfigObj.GetAppControlInstallDir() + "\\portal");

            //Repair configuration is similar to uninstall followed by a fresh install type of configuration
            PreUninstallConfiguration();
            // The fresh install path gets true, so backup exec security is configured in repair
            // form.
            PostFreshInstallConfiguration(true);
        }
        #endregion

        /// <summary>
        /// Registers the given namespace and its document root in xprtld.
        /// </summary>
        private void RegisterXprtldNamespace(string strNameSpace, string strDocRoot)
        {
            // Registers a namespace with the local xprtld service by running xprtlc.exe against
            // its admin URL. Exit codes 0 and 4 are reported as success, and any other code shows
            // a message. Standard output and error are logged either way. Exceptions are logged
            // only.
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                // The path is joined without a separator, so GetSfmhInstallPath must return a path
                // ending in a backslash.
                string executionPath = appControlConfigObj.GetSfmhInstallPath() + @"bin\xprtlc.exe";
                // The document root is quoted, so a path with spaces stays one value. The
                // namespace is inserted unquoted and must not contain spaces.
                string param = string.Format("-l https://localhost/admin/xprtld/config/namespace/add -d namespace={0} -d document_root=\"{1}\"", strNameSpace, strDocRoot);

                GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Registering namespace through: {0} {1}", executionPath, param));
                string stdOutput = "";
                string stdError = "";

                int retVal = appControlConfigObj.ExecuteProcess(executionPath, param, ref stdOutput, ref stdError);
                // Exit code 4 takes the success branch, the same as 0. Every other non-zero code
                // shows a message and is logged with its value.
                if (retVal != 0 && 0x4 != retVal)
                {
                    GetGuiContainer().ShowMessage(null, Strings.Err_NamespaceRegisterFailed, string.Empty, enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1, enumMSGICON.MB_INFORMATION, string.Empty, null);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed to register namespace in xprtld, error code: " + retVal.ToString());
                }
                else
                {
                    GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, "Successfully registered namespace in xprtld");
                }

                // Both captured streams are logged whatever the exit code was.
                GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard output captured is - {0}{1}", Environment.NewLine, stdOutput));
                GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard error captured is - {0}{1}", Environment.NewLine, stdError));

            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Registers or unregisters the vCenter plugin through PluginMgmt.pl, depending on mode.
        /// Install registers, uninstall unregisters, and repair does both in turn. The command line
        /// carries the console address, vCenter address and port, user name and password, each
        /// quoted. The final exit code decides between a success log and an information box with
        /// the script output.
        /// </summary>
        public void RegisterAppHealthPlugin()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                // In uninstall mode, a set Skip flag returns before anything is launched. In
                // install or repair mode the flag has no effect here.
                if (repository.SkipPluginRegistration[0].Skip == true &&
                    repository.InstallMode[0].Mode == UNINSTALL)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                            "skipping plugin unregistration because vcenter details are not provided.");
                    return;
                }

                // information for register and unregister
                string strSfmhIP = repository.vCenterDetails[0].appControlServerIP;
                string strVmgrIP = repository.vCenterDetails[0].vCenterIP;
                string strVmgrPort = repository.vCenterDetails[0].vCenterPort;
                string strUserName = repository.vCenterDetails[0].Username;
                string strPassword = repository.vCenterDetails[0].Password;
                string strOp = "register";
                string strOpErrorMessage = Strings.Error_AppHealthPluginRegisterFailed;
                string strOpInfoMessage = Strings.Info_RegisteringPlugin;

                // Uninstall swaps in the unregister operation name and its matching progress and
                // error texts.
                if (repository.InstallMode[0].Mode == UNINSTALL)
                {
                    strOp = "unregister";
                    strOpErrorMessage = Strings.Error_AppHealthPluginDeregisterFailed;
                    strOpInfoMessage = Strings.Info_UnregisteringPlugin;
                }

                if (repository.InstallMode[0].Mode == UNINSTALL ||
                    repository.InstallMode[0].Mode == INSTALL)
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format(
                        "Invoking plugin operation with arguments {0} {1} {2} " +
                        "<password-not-logged> {3} {4}",
                        strVmgrIP, strVmgrPort, strUserName,
                        strSfmhIP, strOp));
                }
                else if (repository.InstallMode[0].Mode == REPAIR)
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format(
                        "Invoking plugin repair with arguments {0} {1} {2} " +
                        "<password-not-logged> {3}",
                        strVmgrIP, strVmgrPort, strUserName,
                        strSfmhIP));
                }

                GetGuiContainer().UpdateProgressStatus(strOpInfoMessage);

                string strStdOutput = "";
                long lResult = 0;

                // VC plugin registration/unregsistration 
                string strPluginMgmt = appControlConfigObj.GetAppControlInstallDir() + "\\bin\\PluginMgmt.pl";

                // In install mode, register always runs. In uninstall mode, unregister runs only
                // when IsConnectSuccess is true, which includes the case where the user accepted a
                // failed connection. When unregister is skipped, lResult stays 0 and success is
                // logged.
                if (repository.InstallMode[0].Mode == UNINSTALL ||
                    repository.InstallMode[0].Mode == INSTALL)
                {
                    // strOp was set from the mode just above, so in this branch register matches
                    // install and unregister matches uninstall.
                    if (String.Compare(strOp, "register", true) == 0)
                    {
                        lResult = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                                 "\"" + strPluginMgmt + "\" " + strOp + " " +
                                                 QuoteArgument(strSfmhIP) + " " + QuoteArgument(strVmgrIP) + " " + QuoteArgument(strVmgrPort) + " " +
                                                 QuoteArgument(strUserName) + " " + QuoteArgument(strPassword), 
                                                 ref strStdOutput);
                    }
                    else if(String.Compare(strOp, "unregister", true) == 0 &&
                        repository.vCenterInventory[0].IsConnectSuccess == true)
                    {
                            lResult = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                "\"" + strPluginMgmt + "\" " + strOp + " " +
                                QuoteArgument(strSfmhIP) + " " + QuoteArgument(strVmgrIP) + " " + QuoteArgument(strVmgrPort) + " " +
                                QuoteArgument(strUserName) + " " + QuoteArgument(strPassword),
                                ref strStdOutput);
                   }
                }
                else if (repository.InstallMode[0].Mode == REPAIR)
                {
                    // first unregister then register
                    strOp = "unregister";
                    // Repair unregisters and then registers. The unregister exit code is
                    // overwritten, so only the register result decides the message below.
                    lResult = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                             "\"" + strPluginMgmt + "\" " + strOp + " " +
                                             QuoteArgument(strSfmhIP) + " " + QuoteArgument(strVmgrIP) + " " + QuoteArgument(strVmgrPort) + " " +
                                             QuoteArgument(strUserName) + " " + QuoteArgument(strPassword), 
                                             ref strStdOutput);
                    strOp = "register";
                    lResult = LaunchCommandConfidential(appControlConfigObj.GetSfmhPerlPath(),
                                             "\"" + strPluginMgmt + "\" " + strOp + " " +
                                             QuoteArgument(strSfmhIP) + " " + QuoteArgument(strVmgrIP) + " " + QuoteArgument(strVmgrPort) + " " +
                                             QuoteArgument(strUserName) + " " + QuoteArgument(strPassword), 
                                             ref strStdOutput);
                }
                
                
                GetGuiContainer().UpdateProgressStatus("");
                // A mode other than install, uninstall or repair launches nothing. lResult is
                // still 0, so success is logged.
                if (0 == lResult)
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format(
                            "plugin registration returned success with message {0}",
                            strStdOutput));
                }
                else
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                            string.Format("plugin registration returned exit code {0} " +
                                          "with message {1}",
                                          lResult, strStdOutput));
                    GetGuiContainer().ShowMessage(null,
                        strOpErrorMessage + Environment.NewLine + strStdOutput,
                        string.Empty,
                        enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                        enumMSGICON.MB_INFORMATION, string.Empty, null);
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

       /// <summary>
        /// This method will be called only if we need to uninstall the VMware solution and hence will
        /// be called by the Post Step.
        /// </summary>
        public void CleanUpApplicationHAFolder()
        {
            // Acts in uninstall mode only. It asks DeleteApplicationHAFolder to remove three
            // locations in turn, logging the error text each call returns: first with an empty
            // path string, then the ApplicationHA data folder, then the SQL Anywhere 11 folder
            // under CommonApplicationData.
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                if (repository.InstallMode[0].Mode == UNINSTALL)
                {
                	string error = "";
                    string strInstallDir=string.Empty;
                    appControlConfigObj.DeleteApplicationHAFolder(strInstallDir, ref error);        
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, error);
                    error = "";
                	string commonFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

					// This folder under CommonApplicationData holds the conf files the other steps
					// write, such as appserverconfig.properties and the database file.
					string strAbntAHAFolder = commonFolderPath + "\\Alvovio\\ApplicationHA";
	                appControlConfigObj.DeleteApplicationHAFolder(strAbntAHAFolder, ref error);
	                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, error);

                    // delete sql anyhere folder which has backup db files
                    string strSqlAnyworksFolder = commonFolderPath + "\\SQL Anywhere 11";
                    appControlConfigObj.DeleteApplicationHAFolder(strSqlAnyworksFolder, ref error);
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, error);
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        #endregion

        #region Install - Configuration - Unregister report

        /// <summary>
        /// Stores the path of enu\UnregisterPlugin.html, next to the running executable, in the
        /// FilePath table. Each call adds another row. For example, an executable at
        /// X:\Setup\setup.exe gives X:\Setup\enu\UnregisterPlugin.html.
        /// </summary>
        public void SetConfigureHtmlFilePath()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            string filepath = "";
            try
            {
                String solutionPath = Process.GetCurrentProcess().MainModule.FileName;
                // Path.GetDirectoryName drops the file name, so the page is looked for in the enu
                // subfolder of the executable's own folder.
                filepath = Path.GetDirectoryName(solutionPath) + "\\enu\\UnregisterPlugin.html";
                GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, filepath);
                repository.FilePath.AddFilePathRow(filepath);
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        #endregion

        #region Unregister Vcenter plugin - Uninstall mode
        /// <summary>
        /// Process.Start with a URL hands it to the shell, which opens it in the default browser. A
        /// failure to start is logged and not reported to the user.
        /// </summary>
        public void LaunchPluginRegisterURL()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
           
            try
            {
                Process.Start(pluginRegisterUrl);
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodInfo.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }
        #endregion

        #region Generic methods for authentication


        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(UIntPtr hKey, string subKey, Int32 ulOptions, Int32 samDesired, out UIntPtr hkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(UIntPtr hKey);

        /// <summary>
        /// Win32 LogonUser returns true and a token handle when the credentials are accepted. The
        /// caller owns that handle and must close it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(string lpszUsername, string lpszDomain, string  lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        /// <summary>
        /// Used only to release the token that a successful LogonUser returns.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Get the domain name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private string GetDomainName(string userName)
        {
            string domainName = ".";
            string[] tokens = userName.Split('\\');

            // The backslash form is checked first, so a name containing both '\' and '@' takes its
            // domain from before the backslash.
            if (tokens.Length > 1)
            {
                domainName = tokens[0];
            }
            else
            {
                tokens = userName.Split('@');

                if (tokens.Length > 1)
                {
                    domainName = tokens[1];
                }
                else
                {
                    domainName = ".";
                }
            }

            return domainName;
        }

        /// <summary>
        /// Authenticates the user for the given domain.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        private bool AuthenticateUser(string userName, string password, string domain)
        {
            // Validates the user name and password with a network logon (type 3) and the default
            // provider. The returned token is closed at once, because only success or failure is
            // used. An exception counts as a failed logon.
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            bool bRet = false;      
            try
            {
                IntPtr tokenHandle;
                // LogonUser takes the domain apart from the name: a "DOMAIN\user" name passes only
                // its user part, and a "user@domain" name goes whole with no domain.
                if (userName.Contains("\\"))
                    userName = userName.Substring(userName.IndexOf('\\') + 1);
                else if (userName.Contains("@"))
                    domain = null;
                bRet = LogonUser(userName, domain, password, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out tokenHandle);
                // The handle is closed only on success, since a failed LogonUser returns no token
                // to release.
                if (bRet)
                    CloseHandle(tokenHandle);
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
                bRet = false;    
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return bRet;
        }
        #endregion

        #region Generic methods for upgrade
        /// <summary>
        /// Returns true only when the node is being upgraded, as recorded in the HostInfo row.
        /// </summary>
        private bool IsUpgradeDetectedForNode()
        {
            /* When AHA 2.2 or AHA 5.0 will be upgraded, you will be landed on the check DB backup page.
             * If there, user says "yes", we do exactly the same steps as today (and present in RC5) for
             * all the steps : Credential, vCenter, discovery, pre install & post install config.
             * We don't know the right way to call  API to check is to check if AppHa 2.2 & AHA 5.0 are installed.
             * We get that info from InstallInfo page.
             */
            bool ret = false;

            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            // An upgrade is reported only outside repair mode and only when HostInfo has a row.
            // IsUpgrade is then returned unchanged, and otherwise the result is false.
            if (repository.HostInfo.Rows.Count > 0 && REPAIR != repository.InstallMode[0].Mode)
            {
                ret = repository.HostInfo[0].IsUpgrade;
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                    "IsUpgrade is " + ret.ToString());
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return ret;
        }

        /// <summary>
        /// Copies the console's configuration files and two security folders into
        /// CommonApplicationData\Veritas\VPI\Backup\AppHAConsole, the folder RestoreConfigFiles
        /// reads. Files are stored flat in that folder, while the security folders keep their
        /// relative paths under it. An exception that BackupFile does not catch, or any exception
        /// from CopyFolder, ends the remaining backups and is logged.
        /// </summary>
        private void BackupConfigFiles()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                string appControlInstallDir = appControlConfigObj.GetAppControlInstallDir();

                string commonAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string backupFolder = commonAppdataPath + @"\Veritas\VPI\Backup\AppHAConsole";
                // CreateDirectory also creates any missing parent folders, and it does nothing
                // when the folder already exists.
                Directory.CreateDirectory(backupFolder);

                // After assessment we found that we need the following files.                
                BackupFile(appControlInstallDir + @"\sec\bin\VRTSatlocal.conf", backupFolder + @"\VRTSatlocal.conf");

                // This is the core file where the password value is modified.
                BackupFile(commonAppdataPath + @"\Alvovio\ApplicationHA\conf\appserverconfig.properties", backupFolder + @"\appserverconfig.properties");
                BackupFile(commonAppdataPath + @"\Alvovio\ApplicationHA\conf\configuration_details.xml", backupFolder + @"\configuration_details.xml");

                // backup SFMH security folder - our AT would crash if VRTSsfmh\sec folder is removed
                if (Directory.Exists(commonAppdataPath + @"\Alvovio\VRTSsfmh\sec"))
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "backup folder " + commonAppdataPath + @"\Alvovio\VRTSsfmh\sec");
                    // Each security folder is copied only when it exists, so a missing folder is
                    // skipped without an error.
                    CopyFolder(commonAppdataPath + @"\Alvovio\VRTSsfmh\sec", backupFolder + @"\Alvovio\VRTSsfmh\sec");
                }
                // backup AppHA security config folder
                if (Directory.Exists(commonAppdataPath + @"\Alvovio\ApplicationHA\sec\systemprofile"))
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "backup folder " + commonAppdataPath + @"\Alvovio\ApplicationHA\sec\systemprofile");
                    CopyFolder(commonAppdataPath + @"\Alvovio\ApplicationHA\sec\systemprofile", backupFolder + @"\Alvovio\ApplicationHA\sec\systemprofile");
                }


                // .xprtlaccess and server.xml come last. A failure in either security folder copy
                // above skips them both.
                BackupFile(appControlInstallDir + @"\Console\portal\agent\.xprtlaccess", backupFolder + @"\.xprtlaccess");
                BackupFile(appControlInstallDir + @"\tomcat\conf\server.xml", backupFolder + @"\server.xml");

            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Overwrites the destination file. Any exception, such as a missing backup file, is logged
        /// and the caller goes on with the next file.
        /// </summary>
        private void RestoreFile(string sourceFile, string destinFile)
        {
            try
            {
                File.Copy(sourceFile, destinFile, true);
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format("Restored file {0} to {1}", sourceFile, destinFile));
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Only IOException is caught here. Other exceptions, such as access denied, go up to
        /// BackupConfigFiles and end the remaining backups.
        /// </summary>
        private void BackupFile(string sourceFile, string destinFile)
        {
            try
            {
                // A backup left by an earlier upgrade is overwritten, so the restore puts back the
                // current file. A missing source throws an IOException, which is logged.
                File.Copy(sourceFile, destinFile, true);
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format("Backed up file {0} to {1}", sourceFile, destinFile));
            }
            catch (IOException exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        /// <summary>
        /// Recursively copies every file and subfolder, overwriting files of the same name. Files
        /// already in the destination that are not in the source are kept. A missing source folder
        /// throws, which is why callers check Directory.Exists first.
        /// </summary>
        private void CopyFolder(string sourceFolder, string destFolder)
        {
            // The destination is created before any files are copied into it, including at each
            // nested level of the recursion.
            if (!Directory.Exists(destFolder))
            {
                Directory.CreateDirectory(destFolder);
            }

            // Copy files
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string srcFile in files)
            {
                string name = Path.GetFileName(srcFile);
                string destFile = Path.Combine(destFolder, name);
                File.Copy(srcFile, destFile, true);
            }

            // Process subfolders
            string[] folders = Directory.GetDirectories(sourceFolder);

            // Each subfolder is copied by a recursive call with the matching folder name under the
            // destination.
            foreach (string srcFolder in folders)
            {
                string name = Path.GetFileName(srcFolder);
                string dest = Path.Combine(destFolder, name);
                CopyFolder(srcFolder, dest);
            }
        }

        /// <summary>
        /// Puts back what BackupConfigFiles saved, from the same backup folder.
        /// appserverconfig.properties is not copied over the live file. Instead, the backed-up copy
        /// and the live copy are both handed to properties_upgrade.pl. The exit codes of both
        /// scripts are only logged.
        /// </summary>
        private void RestoreConfigFiles()
        {
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);
            try
            {
                string appControlInstallDir = appControlConfigObj.GetAppControlInstallDir();

                string commonAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string backupFolder = commonAppdataPath + @"\Veritas\VPI\Backup\AppHAConsole";

                // A missing backup file is logged by RestoreFile and does not stop the restores
                // that follow.
                RestoreFile(backupFolder + @"\VRTSatlocal.conf",
                            appControlInstallDir + @"\sec\bin\VRTSatlocal.conf");

                RestoreFile(backupFolder + @"\configuration_details.xml",
                            commonAppdataPath + @"\Alvovio\ApplicationHA\conf\configuration_details.xml");

                // restore SFMH security folder - our AT would crash if VRTSsfmh\sec folder is removed
                // (only when it was backed up)
                if (Directory.Exists(backupFolder + @"\Alvovio\VRTSsfmh\sec"))
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "restore folder " + 
                        backupFolder + @"\Alvovio\VRTSsfmh\sec " + commonAppdataPath + @"\Alvovio\VRTSsfmh\sec");
                    CopyFolder(backupFolder + @"\Alvovio\VRTSsfmh\sec", commonAppdataPath + @"\Alvovio\VRTSsfmh\sec");
                }
                // restore AppHA security config folder
                if (Directory.Exists(backupFolder + @"\Alvovio\ApplicationHA\sec\systemprofile"))
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "restore folder " + 
                        backupFolder + @"\Alvovio\ApplicationHA\sec\systemprofile " +
                        commonAppdataPath + @"\Alvovio\ApplicationHA\sec\systemprofile");
                    CopyFolder(backupFolder + @"\Alvovio\ApplicationHA\sec\systemprofile", 
                        commonAppdataPath + @"\Alvovio\ApplicationHA\sec\systemprofile");
                }
                // These two files are restored after the security folders, each overwriting the
                // installed copy.
                RestoreFile(backupFolder + @"\.xprtlaccess",
                            appControlInstallDir + @"\Console\portal\agent\.xprtlaccess");
                RestoreFile(backupFolder + @"\server.xml",
                            appControlInstallDir + @"\tomcat\conf\server.xml");
                                
                //after upgrading the files, we need to call synchronize config file so that the 
                //.xprtlaccess will be synchronized in all other nodes
                string strPropertiesUpgradeUtil = appControlInstallDir + @"\bin\properties_upgrade.pl";                

                // Arguments: the quoted script path, then the backed-up properties file, then the
                // live properties file, each in quotes.
                LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), "\"" + strPropertiesUpgradeUtil + "\" \"" +
                    backupFolder + "\\appserverconfig.properties\" \"" +
                         commonAppdataPath + @"\Alvovio\ApplicationHA\conf\appserverconfig.properties"
                         + "\"");
                // In the verbatim string the doubled quote gives one closing quote. The argument
                // is a space followed by the quoted script path.
                LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), " \"" + appControlInstallDir
                     + @"\bin\synchronize_console_config.pl""");

            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        #endregion

        #region Database configuration
        private void ConfigureDB()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
               StringBuilder strCmd = new StringBuilder();
               //call create_database_schema.bat
               strCmd.Append(appControlConfigObj.GetAppControlInstallDir());
               strCmd.Append("\\bin\\create_database_schema.bat") ;
               GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringDB);
               string strError = "";
               string strStdOut = "";
               int lRet = appControlConfigObj.ExecuteProcess(strCmd.ToString(), "", ref strStdOut, ref strError, true);
               GetGuiContainer().UpdateProgressStatus("");
               if (lRet != 0)
               {
                   GetGuiContainer().ShowMessage(null, Strings.Error_DBConfigureFailed, string.Empty,
                       enumMSGFLAGS.MB_OK,
                       enumMSGDEFAULTBTN.MB_DEFBUTTON1, 
                       enumMSGICON.MB_ICONERROR, string.Empty, null);
                   GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed to configure db, error code: " + lRet.ToString());
               }
               else
               {
                   GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured db");
               }
                
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Standard output captured is - {0}{1}", Environment.NewLine, strStdOut));
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Standard error captured is - {0}{1}", Environment.NewLine, strError));
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Builds and loads the ApplicationHA database through dbtasks.pl and dbisqlc.exe as a
        /// chain. Each step runs only if every earlier one returned 0, so lRet ends as the exit
        /// code of the first step that failed and later steps are skipped. A failure shows one
        /// error box for the whole chain.
        /// </summary>
        private void ConfigureSybaseDB(bool isCalledForUpgrade)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "call mode isCalledForUpgrade = " + isCalledForUpgrade);
            try
            {
                int lRet = 0;
                string strdbtasks = appControlConfigObj.GetAppControlInstallDir() + 
                    "\\bin\\dbtasks.pl";
                string strdbisqlc = appControlConfigObj.GetAppControlInstallDir() +
                    "\\vxdbms\\Bin64\\dbisqlc.exe";
                GetGuiContainer().UpdateProgressStatus(Strings.Info_ConfiguringDB);
                bool bCreateDB = true;
                // For an upgrade, an existing applicationha_sybase.db under CommonApplicationData
                // skips -initdb. lRet then stays 0, so the chain goes on with -installsvc. A fresh
                // call, or an upgrade without the file, always initializes.
                if (isCalledForUpgrade)
                {
                    //Check previous database exists or not
                    string commonAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    string strdbFile = commonAppdataPath + @"\Alvovio\ApplicationHA\conf\applicationha_sybase.db";
                    if (File.Exists(strdbFile))
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "applicationha_sybase.db present hence skipping initdb call");
                        bCreateDB = false;
                    }
                    else
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "applicationha_sybase.db not present hence calling initdb call");
                    }
                }
                // When -initdb is skipped, lRet keeps its starting 0, which lets the service steps
                // below run.
                if (bCreateDB)
                {
                    //Create the DB for fresh install
                    // init DB
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), "\"" + strdbtasks + "\" -initdb DB_PASSWORD_PLACEHOLDER");
                }
                // Service install and start come after initialization. The dbisqlc calls below
                // connect to the running engine over shared memory.
                if (lRet == 0)
                {
                    // install service
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), 
                        "\"" + strdbtasks + "\" -installsvc");
                }
                if (lRet == 0)
                {
                    //start service for db
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), "\"" + strdbtasks + "\" -startsvc");
                }
                if (lRet == 0)
                {
                    // The public option is set first. The service is then stopped and started
                    // again before the connection option and the schema scripts run.
                    lRet = LaunchCommand(strdbisqlc, 
                        "-q -c \"eng=ApplicationHA_Database;CommLinks=shmem;UID=dba;PWD=DB_PASSWORD_PLACEHOLDER\" "+
                        "\"SET OPTION PUBLIC.DATABASE_AUTHENTICATION='Company=GARDETEC;"+
                        "Application=CommonRepository;"+
                        "Signature=DATABASE_AUTHENTICATION_SIGNATURE_PLACEHOLDER'\"");
                }
                // The restart is two separate launches, -stopsvc and then -startsvc, and each one
                // must return 0 for the chain to continue.
                if (lRet == 0)
                {
                    // restart service
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(),
                        "\"" + strdbtasks + "\" -stopsvc");
                }
                if (lRet == 0)
                {
                    //start service for db
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), "\"" + strdbtasks + "\" -startsvc");
                }
                if (lRet == 0)
                {
                    lRet = LaunchCommand(strdbisqlc,
                        "-q -c \"eng=ApplicationHA_Database;CommLinks=shmem;UID=dba;PWD=DB_PASSWORD_PLACEHOLDER\" " +
                        "\"SET TEMPORARY OPTION CONNECTION_AUTHENTICATION='Company=GARDETEC;" +
                        "Application=CommonRepository;" +
                        "Signature=CONNECTION_AUTHENTICATION_SIGNATURE_PLACEHOLDER'\"");
                }
                // The three schema scripts run in a fixed order, appdb, installdb, then
                // autorestore, each only if the previous one succeeded.
                if (lRet == 0)
                {
                    lRet = LaunchCommand(strdbisqlc,
                        "-q -c \"eng=ApplicationHA_Database;CommLinks=shmem;UID=dba;PWD=DB_PASSWORD_PLACEHOLDER\" " +
                        "\"" + appControlConfigObj.GetAppControlInstallDir() +
                        "\\bin\\appdb_sybase_schema.sql\"");
                }
                if (lRet == 0)
                {
                    lRet = LaunchCommand(strdbisqlc,
                        "-q -c \"eng=ApplicationHA_Database;CommLinks=shmem;UID=dba;PWD=DB_PASSWORD_PLACEHOLDER\" " +
                        "\"" + appControlConfigObj.GetAppControlInstallDir() +
                        "\\bin\\installdb_sybase_schema.sql\"");
                }
                if (lRet == 0)
                {
                    lRet = LaunchCommand(strdbisqlc,
                        "-q -c \"eng=ApplicationHA_Database;CommLinks=shmem;UID=dba;PWD=DB_PASSWORD_PLACEHOLDER\" " +
                        "\"" + appControlConfigObj.GetAppControlInstallDir() +
                        "\\bin\\autorestore_sybase_schema.sql\"");
                }
                GetGuiContainer().UpdateProgressStatus("");
                // One message covers any failed step. The logged code is the first non-zero exit
                // code in the chain.
                if (lRet != 0)
                {
                    GetGuiContainer().ShowMessage(null, Strings.Error_DBConfigureFailed, string.Empty,
                        enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                        enumMSGICON.MB_ICONERROR, string.Empty, null);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed to configure db, error code: " + lRet.ToString());
                }
                else
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured db");
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Stops and uninstalls the database service, then deletes the database and log files.
        /// Deletion needs every earlier step to have returned 0. A non-zero code shows one error
        /// box, and exceptions are logged.
        /// </summary>
        private void UnconfigureSybaseDB()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                int lRet = 0;
                string strdbtasks = appControlConfigObj.GetAppControlInstallDir() +
                    "\\bin\\dbtasks.pl";
                GetGuiContainer().UpdateProgressStatus( Strings.Info_UnconfiguringDB);

                ServiceState servicestatus = appControlConfigObj.GetServiceStatus("SQLANYe_ApplicationHAdb");
                // Stop and uninstall run only when the service reports a state other than Stop or
                // Unknown. For those two states lRet stays 0, and only the files are removed.
                if (servicestatus != ServiceState.Stop && ServiceState.Unknown != servicestatus)
                {
                    // only if DB service is present
                    lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), 
                        "\"" + strdbtasks + "\" -stopsvc");
                    // The uninstall runs only after a successful stop, so a failed stop leaves the
                    // service installed and skips the file removal.
                    if (lRet == 0)
                    {
                        lRet = LaunchCommand(appControlConfigObj.GetSfmhPerlPath(), 
                            "\"" + strdbtasks + "\" -uninstallsvc");
                    }
                    if (lRet == 0)
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully uninstalled database service");
                    }
                   
                }
                else
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                        "Database service not found or is in unknown state. Skipped stop and uninstall of" +
                        " database service.");
                }
                // The files are deleted only when no launch failed. Otherwise they stay in place
                // and the error box below is shown.
                if (lRet == 0)
                {
                    // We need to remove the backup from program data directory : it's  C:\ProgramData\Alvovio\ApplicationHA\conf\applicationha_sybase.db
                    string commonAppdataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // When the OS major version is below 6, \Application Data is appended to the
                    // common data path before the file names are built. From version 6 on, the
                    // path is used as returned.
                    if (Environment.OSVersion.Version.Major < 6)
                    {
                        commonAppdataPath = commonAppdataPath + @"\Application Data";
                    }
                    
                    string strdbFile = commonAppdataPath + @"\Alvovio\ApplicationHA\conf\applicationha_sybase.db";
                    if (File.Exists(strdbFile))
                    {
                        // Clearing the attributes first matters because File.Delete throws
                        // UnauthorizedAccessException on a read-only file.
                        File.SetAttributes(strdbFile, FileAttributes.Normal);
                        File.Delete(strdbFile);
                    }
                    else
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strdbFile + " not found");
                    }
                    string strlogFile = commonAppdataPath + @"\Alvovio\ApplicationHA\conf\applicationha_sybase.log";
                    if (File.Exists(strlogFile))
                    {
                        File.SetAttributes(strlogFile, FileAttributes.Normal);
                        File.Delete(strlogFile);
                    }
                    else
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strlogFile + " not found");
                    }
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                                                String.Format("Successfully removed db and log files: {0} & {1}", strdbFile, strlogFile));
                }
                // The progress text is cleared before the result is reported, whether the steps
                // succeeded or failed.
                GetGuiContainer().UpdateProgressStatus("");
                if (lRet != 0)
                {
                    GetGuiContainer().ShowMessage(null, Strings.Error_DBUnconfigureFailed, string.Empty,
                        enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                        enumMSGICON.MB_ICONERROR, string.Empty, null);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed to configure db, error code: " + lRet.ToString());
                }
                else
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully configured db");
                }
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }
        #endregion

        #region Generic method to launch a command
        /// <summary>
        /// Runs a process through ExecuteProcess and logs the full command line, the exit code and
        /// both output streams. The exit code is returned unchanged, and every caller treats 0 as
        /// success.
        /// </summary>
        private int LaunchCommand(string strExeName, string strArgument)
        {
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                    string.Format("Launching command {0} {1}", strExeName, strArgument));
            string stdError = "";
            string stdOutput = "";

            // Both streams are collected only for the log, and the caller receives just the exit
            // code.
            int retVal = appControlConfigObj.ExecuteProcess(strExeName,
                                                               strArgument, ref stdOutput,
                                                               ref stdError);
            if (retVal != 0)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed with error code: " + retVal.ToString());
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Command successful.");
            }
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard output captured is - {0}{1}", Environment.NewLine, stdOutput));
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard error captured is - {0}{1}", Environment.NewLine, stdError));

            return retVal;
        }

        /// <summary>
        /// Works like LaunchCommand, except that only the executable is logged and never the
        /// arguments, which carry passwords. Standard output comes back through strStdOutput so
        /// callers can show it in messages, and it is still logged here.
        /// </summary>
        private int LaunchCommandConfidential(string strExeName, string strArgument, ref string strStdOutput)
        {
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                    string.Format("Launching command {0} with one or more confidential arguments", strExeName));
            string stdError = "";
           

            // The caller's strStdOutput is passed straight through by reference, so whatever
            // ExecuteProcess writes there reaches the caller.
            int retVal = appControlConfigObj.ExecuteProcess(strExeName,
                                                               strArgument, ref strStdOutput,
                                                               ref stdError);
            if (retVal != 0)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed with error code: " + retVal.ToString());
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Command successful.");
            }
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard output captured is - {0}{1}", Environment.NewLine, strStdOutput));
            GetLogObject().LogInfo(MethodInfo.GetCurrentMethod().Name, string.Format("Standard error captured is - {0}{1}", Environment.NewLine, stdError));

            return retVal;
        }

        /// <summary>
        /// Quotes a value so that it is passed as a single command line argument.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            // Quotes one value by the usual Windows command-line parsing rules. A quote gets a
            // backslash in front of it, and backslashes are doubled only when a quote or the
            // closing quote follows them. A null or empty value becomes "", so the position still
            // holds an argument.
            if (string.IsNullOrEmpty(argument))
            {
                return "\"\"";
            }

            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument)
            {
                // Backslashes are only counted at first, because how many to write depends on the
                // character that follows them.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Before a quote, each pending backslash is doubled and one more is added to
                // escape the quote. For example, a\"b becomes "a\\\"b".
                if (c == '"')
                {
                    // Before any other character the backslashes are written as they are. For
                    // example, C:\dir keeps its single backslash.
                    quoted.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    quoted.Append('\\', backslashes);
                }
                backslashes = 0;
                quoted.Append(c);
            }
            // Trailing backslashes are doubled, so the closing quote is not escaped. For example,
            // C:\dir\ becomes "C:\dir\\".
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }
        #endregion

        /// <summary>
        /// UserGuestPackages before upgrade - this will ovewrite
        /// all the current files
        /// </summary>
        private void CopyGuestPackages()
        {
            // Reads VII\DVDInfo.txt from the installation source two lines at a time, a platform
            // text and then a relative installer path, and copies the guest packages for each
            // pair. An exception from any pair ends the loop and is logged, so later pairs are not
            // copied.
            GetLogObject().LogFunctionEntry(MethodInfo.GetCurrentMethod().Name);

            try
            {
                string strMasterPath = appControlConfigObj.GetVpiSourcePath();
                string strDVDInfo = strMasterPath + @"\VII\DVDInfo.txt";
                StreamReader reader = new StreamReader(strDVDInfo);
                // Each pass takes exactly two lines. With an odd line count, the last pass gets a
                // null path, and its exception ends the step.
                while (false == reader.EndOfStream)
                {
                    string platformInfo = reader.ReadLine();
                    string componentPath = reader.ReadLine();
                    CopyGuestPackagesForPlatform(platformInfo, componentPath);
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name,
                    exception.Message);
            }
            GetLogObject().LogFunctionExit(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Resolves the relative installer path against the installation source folder and runs
        /// copyinstaller.bat with the result and the platform text. A non-zero exit shows an
        /// information box. Exceptions are not caught here and go up to CopyGuestPackages.
        /// </summary>
        private void CopyGuestPackagesForPlatform(string strOSInfo, string strRelPath)
        {
            string strMasterPath = appControlConfigObj.GetVpiSourcePath();
            string strDvdInfo = strMasterPath + @"\VII\DVDInfo.txt";
            string[] masterPathComponents = strMasterPath.Split('\\');
            string[] relPathComponents = strRelPath.Split('\\');
            int lStart = 0;

            // find how many levels we need to go back
            foreach (string str in relPathComponents)
            {
                // Only leading ".." components are counted. A ".." after any other name is copied
                // as text in the second loop.
                if (string.Compare(str, "..") != 0)
                {
                    break;
                }
                lStart++;
            }

            // compute path
            StringBuilder strBuilder = new StringBuilder();
            int i;
            int j;
            // Drops one master component for each leading "..". For example, D:\Media\Win with
            // ..\Guest\Pkg keeps D:\Media\ and resolves to D:\Media\Guest\Pkg. With more ".." than
            // master components, j is negative and nothing is appended here.
            for (i = 0, j = masterPathComponents.Length - lStart; i < j; i++)
            {
                strBuilder.Append(masterPathComponents[i]);
                strBuilder.Append("\\");
            }

            // second loop is required if the relative path navigates forwards
            // in that case there might be something like .\..
            int k;
            int l;
            // The remaining components are appended with "." skipped. For example, .\Pkg under
            // D:\Media\Win resolves to D:\Media\Win\Pkg.
            for (k = lStart, l = relPathComponents.Length; k < l; k++)
            {
                // skip if the folder is '.' (directory of current dir)
                if (string.Compare(relPathComponents[k], ".") != 0)
                {
                    strBuilder.Append(relPathComponents[k]);
                    strBuilder.Append("\\");
                }
            }
           
            string strInstaller = strBuilder.ToString();
            // Every component was written with a trailing backslash, and the last one is removed
            // here so the path ends with a name.
            strInstaller = strInstaller.TrimEnd('\\');
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format(
                "OS info is: {0}", strOSInfo));
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format(
                "Guest installer is at: {0}", strInstaller));

            string strCmd = appControlConfigObj.GetAppControlInstallDir();
            strCmd = strCmd + @"\console\installer\copyinstaller.bat";

            GetGuiContainer().UpdateProgressStatus(Strings.Info_CopyingGuestPackages);
            // call copy installer batch file
            string strError = "";
            string strStdOut = "";
            // The installer path is quoted, but strOSInfo is appended as it is. Spaces in the
            // platform text therefore reach the batch file as separate arguments.
            String strArgs = "\"" + strInstaller + "\" " + strOSInfo;
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name,
                string.Format("Launching command {0} {1}", strCmd, strArgs));
            // The exit code decides the message, and both captured streams are logged afterwards
            // whatever the result.
            int lRet = appControlConfigObj.ExecuteProcess(strCmd, strArgs, ref strStdOut, ref strError, true);
            GetGuiContainer().UpdateProgressStatus("");
            if (lRet != 0)
            {
                GetGuiContainer().ShowMessage(null, Strings.Error_CannotCopyGuestPackages, string.Empty,
                    enumMSGFLAGS.MB_OK,
                        enumMSGDEFAULTBTN.MB_DEFBUTTON1,
            enumMSGICON.MB_INFORMATION, string.Empty, null);
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "failed to copy guest packages, error code: " + lRet.ToString());
            }
            else
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully copied guest packages");
            }
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Standard output captured is - {0}{1}", Environment.NewLine, strStdOut));
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, string.Format("Standard error captured is - {0}{1}", Environment.NewLine, strError));
        }
    }
}
