/*
 * Sets up and tears down a product's Windows services, keystore, certificate request and config
 * file by launching external tools (keytool, openssl, perl scripts, appctlsvc.exe, sc.exe,
 * xprtlc.exe) through ExecuteProcess. Install locations come from HKLM registry values read
 * through raw advapi32 calls, and the paths built from them feed every launch. Most steps return 0
 * on success or 1 on failure, log entry and exit through the base class's log object, and report
 * through a ref string where they take one. GetAppControlInstallDir and GetAppHaSrmInstallDir also
 * cache their result in applicationHaInstallDir, so one of them must have run before
 * DeleteApplicationHAFolder can fall back on it. Service work mixes ServiceController calls for
 * start, stop and existence checks with Service Control Manager handles that are opened, queried
 * and closed in nested finally blocks.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Reflection;
using CCCommonInterfaces;
using LogFrmWork;
using System.Management;
using System.Security.Principal;
using System.Xml.Serialization;
namespace Alvovio.VCSControl
{
    public class AppControlConfig : CCCommonInterfaces.CStep
    {
        /// <summary>
        /// Cached install directory. GetAppControlInstallDir and GetAppHaSrmInstallDir set it
        /// whenever their registry read succeeds, so it holds whichever of the two succeeded last;
        /// it stays empty until one of them does.
        /// </summary>
        private string applicationHaInstallDir = "";

        /// <summary>
        /// Matches the Win32 service status record field for field in sequential order. Because it
        /// is a class, the native calls receive a reference to it and write into the instance that
        /// the caller then reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class SERVICE_STATUS	
            // Local class used to pass information to and from service manager
        {
            public int dwServiceType;
            /// <summary>
            /// DeleteService, GetServiceStatus and WaitForServiceStatus compare this against
            /// ServiceState members, so those members must carry the Win32 state codes.
            /// </summary>
            public ServiceState dwCurrentState;
            public int dwControlsAccepted;
            public int dwWin32ExitCode;
            public int dwServiceSpecificExitCode;
            /// <summary>
            /// WaitForServiceStatus relies on these two: a rising checkpoint restarts its wait, and
            /// the wait hint in milliseconds both sets the poll interval and caps how long a
            /// stalled service is waited for.
            /// </summary>
            public int dwCheckPoint;
            public int dwWaitHint;
        }

        /// <summary>
        /// TEN_MINUTES is 1000 * 60 * 10 = 600000 ms, the limit ExecuteProcess waits for a child
        /// and Start_Services waits for a service to reach Running.
        /// </summary>
        private const int STANDARD_RIGHTS_REQUIRED = 0xF0000;
        private const int SERVICE_WIN32_OWN_PROCESS = 0x00000010;
        private const int TEN_MINUTES = 1000 * 60 * 10;

        /// <summary>
        /// Access flags passed to RegOpenKeyEx. KEY_READ with KEY_WOW64_64KEY reads the 64-bit
        /// registry view even from a 32-bit process; KEY_WOW64_32KEY forces the 32-bit view, which
        /// only GetVpiSourcePath uses.
        /// </summary>
        private static int KEY_WOW64_64KEY = 0x0100;
        private static int KEY_WOW64_32KEY = 0x0200;
        private static int KEY_READ = 0x00020019;

        // registry location of SFMH install directory
        private const string sfmhRegName = @"SOFTWARE\Alvovio\SFMH";
        // registry location of ApplicationHA install directory
        private const string InstallDirRegName = @"SOFTWARE\Alvovio\ApplicationHA";
        // registry location of ApplicationHA Guest Installed directory
        private const string GuestInstallDirRegName = @"SOFTWARE\Gardetec\VCS\Base";
        // registry location of AppHA SRM install directory
        private const string srmInstallDirRegName = @"SOFTWARE\Alvovio\ApplicationHA\SRM";
        // registry location of VPI
        private const string vpiRegName = @"SOFTWARE\Gardetec\VPI";
        // registry hive location for HKLM
        private static UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)0x80000002;

        const int STATE_SUCCESS = 0;
        const int STATE_FAILURE = 1;

        // dll imports from advapi32.dll
        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerA")]
        private static extern IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, ServiceManagerRights dwDesiredAccess);

        /// <summary>
        /// The A-suffixed entry points take ANSI strings, so service names are marshalled as ANSI.
        /// A zero handle means the service could not be opened with the requested rights.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "OpenServiceA", CharSet = CharSet.Ansi)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, ServiceRights dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "CreateServiceA")]
        private static extern IntPtr CreateService(IntPtr hSCManager,
                                                   string lpServiceName,
                                                   string lpDisplayName,
                                                   ServiceRights dwDesiredAccess,
                                                   int dwServiceType,
                                                   ServiceBootFlag dwStartType,
                                                   ServiceError dwErrorControl,
                                                   string lpBinaryPathName,
                                                   string lpLoadOrderGroup,
                                                   IntPtr lpdwTagId,
                                                   string lpDependencies,
                                                   string lpServiceStartName,
                                                   string lpPassword);

        /// <summary>
        /// Releases handles from OpenSCManager and OpenService; callers close the service handle
        /// first and the manager handle last, each in its own finally block.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle")]
        private static extern int CloseServiceHandle(IntPtr hSCObject);

        /// <summary>
        /// Returns zero when the query fails; WaitForServiceStatus stops polling on that result.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceStatus")]
        private static extern int QueryServiceStatus(IntPtr hService, SERVICE_STATUS lpServiceStatus);

        /// <summary>
        /// SetLastError lets DeleteService(string) read the failure code after a zero return. A
        /// successful call only marks the service for deletion; the SCM removes it once every open
        /// handle to it is closed.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "DeleteService", SetLastError = true)]
        private static extern int DeleteService(IntPtr hService);

        /// <summary>
        /// Sends a control code such as ServiceControl.Stop and writes the service's latest status
        /// into the passed object.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "ControlService")]
        private static extern int ControlService(IntPtr hService, ServiceControl dwControl, SERVICE_STATUS lpServiceStatus);

        [DllImport("advapi32.dll", EntryPoint = "StartServiceA")]
        private static extern int StartService(IntPtr hService, int dwNumServiceArgs, int lpServiceArgVectors);

        // advapi32.dll method for querying reg values
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegQueryValueEx(
            UIntPtr hKey,
            string lpValueName,
            int lpReserved,
            out uint lpType,
            System.Text.StringBuilder lpData,
            ref uint lpcbData);

        // advapi32.dll method for opening reg key
        [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
        public static extern int RegOpenKeyEx(
            UIntPtr hKey,
            string subKey,
            int ulOptions,
            int samDesired,
            out UIntPtr hkResult);

        // advapi32.dll method for closing reg key
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(
            UIntPtr hKey);

        /// <summary>
        /// Runs the server setup in a fixed order: remove the old keystore and the deployed ac
        /// folder, generate a new keystore with keytool, register appctlsvc as a service with -i,
        /// write the .cfg file, then start the server service. A failed step sets retVal to 1, but
        /// the later steps still run, so the result is 1 if any step failed and strRetMsg carries
        /// one overall message.
        /// </summary>
        public int ConfigureTomCat(string ipAddress, ref string strRetMsg)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string strExeName=null;
            string strArguments=null;
            int retVal = 0;

            try
            {
                // get application install directory
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Reading install dir value...");
                // If the registry value is missing, this is empty, and every path below becomes
                // rooted at the current drive, for example \bin\appctlsvc.exe.
                string installDir = GetAppControlInstallDir();
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "InstallDir value is - " + installDir);
                
                // create keystore entry
                strExeName = installDir + @"\JRE\bin\Keytool.exe";
                string hostDomain = GetHostDomain();
               
                // Both deletions share one try. A keystore delete that throws, for example because
                // the cert folder itself is missing, therefore skips removing the ac folder; the
                // error is only logged and setup continues. File.Delete does not throw when only
                // the file is absent.
                try
                {
                    string keystorePath = installDir + @"\Tomcat\cert\.keystore";
                    File.Delete(keystorePath);
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Deleted keystore file " + keystorePath);
                    string fileLoc = installDir + @"\Tomcat\webapps\ac";
                    if (Directory.Exists(fileLoc))
                    {
                        Directory.Delete(fileLoc, true);
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Deleted directory " + fileLoc);
                    }
                }
                catch (Exception ex)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to delete file - " + ex.Message);
                }
                // keytool writes a new 2048-bit RSA key under the alias tomcat, valid for 3650
                // days, into the keystore path cleared above. The path is quoted so an install
                // directory containing spaces stays one argument. keytool -genkey refuses an alias
                // that already exists in the store, which is why the old file is deleted first.
                strArguments = "-genkey -alias tomcat -keyalg RSA -validity 3650 -keypass KEYSTORE_PASSWORD -keystore \"" + installDir + @"\Tomcat\cert\.keystore" + "\" -storepass KEYSTORE_PASSWORD -dname \"CN=Alvovio ApplicationHA Console, O=Alvovio, L=Anytown, S=CA, C=US\" -keysize 2048";
                // Only the logged copy has the password text replaced by asterisks; strArguments
                // itself still carries it to keytool.
                string strLogArguments = strArguments.Replace("KEYSTORE_PASSWORD", "********");
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Launching exe - " + strExeName + " with arguments " + strLogArguments);
                string output = "";
                string error = "";
                // ExecuteProcess returns the tool's own exit code, or 1 when the launch throws or
                // the ten-minute wait runs out, so any nonzero value counts as failure.
                if (ExecuteProcess(strExeName, strArguments, ref output, ref error) != 0)
                {
                    retVal = 1;
                    GetLogObject().LogError (MethodBase.GetCurrentMethod().Name, "Failed to launch - " + strExeName + " with arguments " + strLogArguments);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + output);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                }

                // install appctlsvc service
                strExeName = installDir + @"\bin\appctlsvc.exe";
                strArguments = "-i";
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Launching exe - " + strExeName + " with arguments " + strArguments);
                output = "";
                error = "";
                if (ExecuteProcess(strExeName, strArguments, ref output, ref error) != 0)
                {
                    retVal = 1;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + strExeName + " with arguments " + strArguments);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + output);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                }

                // Create the config file.
                strExeName = installDir + @"\bin\applicationha.cfg";
                GetLogObject().LogInfo (MethodBase.GetCurrentMethod().Name, "Creating config file - " + strExeName);
                // WriteConfigFile returns 1 on any open or write failure; that sets retVal but
                // does not stop the service start below.
                if (WriteConfigFile(strExeName) != 0)
                {
                    retVal = 1;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to create - " + strExeName);
                }

                // start appservice console.
                Thread.Sleep(15000);
                // Start_Services returns 1 on any exception, including a missing service or a
                // start that runs past its time limit.
                if (Start_Services("ApplicationHA Server") != 0)
                {
                    retVal = 1;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to start ApplicationHA Server service");
                }

                if (retVal == 1)
                {
                    strRetMsg = "Failed to configure Alvovio ApplicationHA Service";
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                }
                else
                {
                    strRetMsg = "Successfully configured Alvovio ApplicationHA Service";
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
                }
            }
            catch (Exception e)
            {
                // An exception from a step that is not guarded on its own lands here. The method
                // then returns without the exit log, and retVal holds whatever the earlier steps
                // had set.
                strRetMsg = "Failed to configure  Alvovio ApplicationHA Service - " + e.Message.ToString();
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                return retVal;
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return retVal;
        }


        /*=========================================================================			  
            Function      : ConfigureBESecurity
	
            Scope		  : BE Security configuration to authenticate AT (Application Control agent) with server 

            Arguments     : bool checkExistanceOfOldFiles,
 *                          If file already exist generate file is not required to executed
 *                          If checck is false always generate the file.

            Description   :

            Return value  : 0 on success
                            1 on Failure
        ===========================================================================*/
        public int ConfigureBESecurity(bool checkExistanceOfOldFiles)
        {
            GetLogObject().LogFunctionEntry(System.Reflection.MethodBase.GetCurrentMethod().Name);
            
            int retVal = 0;
            bool generateCertificate = true;
            // CommonApplicationData is the machine-wide data folder, so the key and CSR paths are
            // the same for every user. The file names come from the machine name: WEB01 gives
            // ...\BESec\keystore\WEB01.key and WEB01.csr.
            string allUserProfileDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "all user profile directory is" + allUserProfileDirectory);
            string directoryPath = allUserProfileDirectory + @"\alvovio\applicationha\BESec\keystore\";
            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "keystore directory is" + directoryPath);
            // With the check on, generation is skipped only when both the .key and the .csr
            // already exist; if only one exists, both are regenerated and the existing key is
            // overwritten. With the check off, generateCertificate stays true and both are always
            // regenerated.
            if (checkExistanceOfOldFiles)
            {
                if (File.Exists(directoryPath + System.Environment.MachineName + ".key")
                    && File.Exists(directoryPath + System.Environment.MachineName + ".csr"))
                {
                    generateCertificate = false;
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "key file and csr already exist so skipping configuration");
                }
                else
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "key file or csr does not exist.");
                }
            }

            if (generateCertificate)
            {
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "configuring BE security");
                // openssl genrsa writes a 2048-bit RSA private key. openssl does not create
                // missing folders, so the keystore directory must already exist.
                string strArgument = "genrsa -out " + directoryPath + System.Environment.MachineName + ".key 2048";
                // The path has no extension; CreateProcess adds .exe when it resolves a module
                // name without one.
                string openSSLExeFullPath = GetAppControlInstallDir() + @"\bin\openssl";
                string strOutput = "";
                string strError = "";
                if (this.ExecuteProcess(openSSLExeFullPath, strArgument, ref  strOutput, ref strError) != 0)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + openSSLExeFullPath + " with arguments " + strArgument);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + strOutput);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + strError);
                    retVal = 1;
                }
                else
                {
                    // The CSR step runs only after the key was written. It reads that key and
                    // takes its request settings from appha.cnf under the common data folder; a
                    // failure here also returns 1.
                    strArgument = "req -new -key " + directoryPath + System.Environment.MachineName + ".key -out " + directoryPath + System.Environment.MachineName + ".csr" + " -config " + allUserProfileDirectory + @"\alvovio\applicationha\conf\appha.cnf";
                    strOutput = "";
                    strError = "";
                    if (this.ExecuteProcess(openSSLExeFullPath, strArgument, ref  strOutput, ref strError) != 0)
                    {
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + openSSLExeFullPath + " with arguments " + strArgument);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + strOutput);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + strError);
                        retVal = 1;
                    }
                }
            }
            
            GetLogObject().LogFunctionExit(System.Reflection.MethodBase.GetCurrentMethod().Name);

            return retVal;
        }

        /// <summary>
        /// Reverses ConfigureTomCat. It stops and unregisters the server service when that service
        /// exists, then deletes the keystore. A missing service is not an error. Returns 1 only
        /// when appctlsvc -u exits nonzero or an exception escapes the outer try.
        /// </summary>
        public int UnconfigureTomcat(ref string strRetMsg)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string ExeName=null;
            string Arguments=null;
            int retVal = 0;

            try
            {
                // get application install directory
                string installDir = GetAppControlInstallDir();

                // If the service exists, stop it.
                bool bServiceFound = true;
                ServiceController service = null;
                try
                {
                    // Constructing a ServiceController does not contact the service. Reading
                    // Status does, and it throws InvalidOperationException when no service of that
                    // name exists, which is what sets bServiceFound to false.
                    service = new ServiceController("ApplicationHA Server");
                    string stat = service.Status.ToString(); 
                }
                catch (Exception ex)
                {
                    bServiceFound = false;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Service not installed. [exception=" + ex.Message + "]");
                }
                if (bServiceFound == true)
                {
                    // stop appservice console.
                    Stop_Services("ApplicationHA Server");
                    // Stop_Services returns once the service reports Stopped or an exception is
                    // caught. This extra five-second pause comes before appctlsvc -u removes the
                    // registration.
                    Thread.Sleep(5000);

                    // uninstall service
                    ExeName = installDir + @"\bin\appctlsvc.exe";
                    Arguments = "-u";
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Launching exe - " + ExeName + " with arguments " + Arguments);
                    string output = "";
                    string error = "";
                    if (ExecuteProcess(ExeName, Arguments, ref output, ref error) != 0)
                    {
                        retVal = 1;
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + ExeName + " with arguments " + Arguments);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + output);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                    }
                }

                // Delete the keystore.
                try
                {
                    // File.Delete ignores an absent file but throws when the cert folder is
                    // missing; that is only logged and does not change retVal.
                    File.Delete(installDir + @"\Tomcat\cert\.keystore");
                }
                catch (Exception ex)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to delete file - " + ex.Message);
                }
            }
            catch (Exception e)
            {
                strRetMsg = "Failed to configure Alvovio ApplicationHA Service - " + e.Message.ToString();
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                retVal = 1;
                return retVal;
            }

            if (retVal == 1)
            {
                strRetMsg = "Failed to configure Alvovio ApplicationHA Service";
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            else
            {
                strRetMsg = "Successfully configured Alvovio ApplicationHA Service";
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return retVal;
        }

        // Delete application ha folder.
        public int DeleteApplicationHAFolder(string strFolder, ref string strRetMsg)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            int retVal = 0;

            try
            {
                // An empty argument falls back to the cached applicationHaInstallDir. If that is
                // still empty because no install-directory read has succeeded, the method returns
                // 1. A null argument throws on Length, and the catch turns that into 1.
                if (strFolder.Length < 1)
                {
                    strFolder = applicationHaInstallDir;
                }
                if (strFolder.Length > 0)
                {
                    if (Directory.Exists(strFolder))
                    {
                        // The recursive delete removes every file and subfolder. A locked or
                        // read-only file throws, and the catch then returns 1, possibly after part
                        // of the tree is already gone.
                        Directory.Delete(strFolder, true);
                        strRetMsg = "Successfully deleted folder " + strFolder;
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
                    }
                    else
                    {
                        // A folder that does not exist still returns 0, so repeated calls succeed.
                        strRetMsg = "The following folder does not exist - " + strFolder;
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
                    }
                }
                else
                {
                    strRetMsg = "Unable to retrieve ApplicationHA folder path";
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                    retVal = 1;
                }

            }
            catch (Exception e)
            {
                strRetMsg = "Failed to delete ApplicationHA folder - " + e.Message.ToString();
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                retVal = 1;
                return retVal;
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return retVal;
        }

        /// <summary>
        /// Runs the perl-based agent setup with the perl.exe under the SFMH install path. On a
        /// fresh install config_broker.pl runs first; on an upgrade only create_cert.pl runs. A
        /// failed script sets retVal to 1 and puts its standard output in strRetMsg. The second
        /// script still runs after a failure, so if both fail the message is the second script's
        /// output.
        /// </summary>
        public int ConfigureAT(string ipAddress, ref string strRetMsg, bool bIsUpgrade)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            string strArguments;
            string strPerlName;
            int retVal;

            try
            {
                retVal = 0;
                // get application install directory
                string installDir = GetAppControlInstallDir();

                // GetSfmhPerlPath appends bin\perl.exe directly to the SFMH registry value, so
                // that value must end in a backslash. A missing value gives the relative path
                // bin\perl.exe.
                strPerlName = GetSfmhPerlPath();

                // config_broker.pl
                string output = "";
                string error = "";
                if (!bIsUpgrade)
                {

                    // The script path is quoted so that spaces in the install directory keep it as
                    // one argument to perl.
                    strArguments = "\"" + installDir + @"\bin\config_broker.pl" + "\"";
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Launching exe - " + strPerlName + " with arguments " + strArguments);
                    if (ExecuteProcess(strPerlName, strArguments, ref output, ref error) != 0)
                    {
                        retVal = 1;
                        strRetMsg = output;
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + strPerlName + " with arguments " + strArguments);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + output);
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                    }
                }


                // create_cert.pl
                strArguments = "\"" + installDir + @"\bin\create_cert.pl" + "\"" + " " + "\"AppHAConsoleIP=" + (ipAddress ?? "").Replace("\"", "") + "\"";
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Launching exe - " + strPerlName + " with arguments " + strArguments);
                error = "";
                output = "";
                if (ExecuteProcess(strPerlName, strArguments, ref output, ref error) != 0)
                {
                    retVal = 1;
                    strRetMsg = output;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to launch - " + strPerlName + " with arguments " + strArguments);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + output);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                }
            }
            catch (Exception e)
            {
                strRetMsg = "Failed to configure AT - " + e.Message.ToString();
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                retVal = 1;
                return retVal;
            }
            // On success strRetMsg is replaced with a fixed text; on failure it keeps the script
            // output set above.
            if (retVal == 1)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            else
            {
                strRetMsg = "Successfully configured AT";
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;

        }

        /// <summary>
        /// Removes the AppHASecD service through Delete_Services. strRetMsg is set only on failure;
        /// on success it is left as the caller passed it.
        /// </summary>
        public int UnconfigureAT(ref string strRetMsg)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            int retVal = 0;

            try
            {
                if (Delete_Services("AppHASecD") != 0)
                {
                    retVal = 1;
                    strRetMsg = "Failed to delete AppHASecD service";
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                }
            }
            catch (Exception e)
            {
                strRetMsg = "Failed to remove AT - " + e.Message;
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
                retVal = 1;
                return retVal;
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return retVal;
        }

        /// <summary>
        /// Runs configureSSOCred.pl from the SRM install directory with the caller's argument text
        /// appended after the quoted script path. On failure the caller gets the script's output in
        /// strRetMsg; on success strRetMsg is replaced by a fixed message. Reading the SRM
        /// directory also overwrites applicationHaInstallDir.
        /// </summary>
        public int ConfigureSRM(string strArguments, ref string strRetMsg)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string strPerlName;
            int retVal;

            try
            {
                retVal = 0;
                // get application install directory
                string installDir = GetAppHaSrmInstallDir();

                strPerlName = GetSfmhPerlPath();

                // configureSSOCred.pl
                string strScript = "\"" + installDir + @"\bin\configureSSOCred.pl" + "\"";
                // The caller's argument text is passed through unchanged, so the caller must quote
                // any value that contains spaces.
                strArguments = strScript + " " + strArguments;
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Running perl script " + strScript);
                string error = "";
                // The script's standard output is written straight into strRetMsg by reference.
                if (ExecuteProcess(strPerlName, strArguments, ref strRetMsg, ref error) != 0)
                {
                    retVal = 1;
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "perl script failed");
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard output captured is " + strRetMsg);
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Standard error captured is " + error);
                }
            }
            catch (Exception e)
            {
                strRetMsg = "Failed to configure SRM - " + e.Message.ToString();
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Failed to configure SRM");
                retVal = 1;
                return retVal;
            }
            if (retVal == 0)
            {
                strRetMsg = "Successfully configured SRM";
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            else
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, strRetMsg);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return retVal;
        }

        /// <summary>
        /// Shorthand for the full overload: standard output is always redirected and the shell is
        /// never used.
        /// </summary>
        public int ExecuteProcess(string strFileName, string strAugument,
                                    ref string strStdOutput, ref string strStdError)
        {
            return ExecuteProcess(strFileName, strAugument,
                                    ref strStdOutput, ref strStdError,
                                    false);
        }

        /// <summary>
        /// Starts a hidden child process, waits up to ten minutes, and returns its exit code.
        /// Standard error is never redirected, so strStdError comes back exactly as the caller
        /// passed it. Standard output is captured only when UseShellExecute is off, because the two
        /// cannot be combined. Any exception, from a missing executable to a child still running at
        /// the time limit, is logged and returned as 1, the same value as a child that itself exits
        /// with 1.
        /// </summary>
        public int ExecuteProcess(string strFileName, string strAugument,
                                    ref string strStdOutput, ref string strStdError, bool bUseShellExecute)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            int ExitCode;
            try
            {
                // If UseShellExecute is true, then we are not going to capture the
                // standard output of called processes.
                bool bRedirectStandardOutput = !bUseShellExecute;

                ProcessStartInfo Info = new ProcessStartInfo();
                Info.FileName = strFileName;
                Info.Arguments = strAugument;
                Info.WindowStyle = ProcessWindowStyle.Hidden;
                Info.RedirectStandardOutput = bRedirectStandardOutput;
                Info.UseShellExecute = bUseShellExecute;
                Info.CreateNoWindow = true;
                Process proc = Process.Start(Info);

                if (bRedirectStandardOutput == true)
                {
                    // Output is read to the end before waiting. A child that fills the pipe buffer
                    // would otherwise block on its write while this thread waits for it to exit.
                    // ReadToEnd returns once the child closes its output, normally when it exits.
                    strStdOutput = proc.StandardOutput.ReadToEnd();
                }
                // If the child is still running after 600000 ms, reading ExitCode on the next line
                // throws InvalidOperationException, and the catch returns 1.
                proc.WaitForExit(TEN_MINUTES);

                ExitCode = proc.ExitCode;
                proc.Close();
                proc.Dispose();
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Process run is complete");
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return ExitCode;
        }

        /// <summary>
        /// Returns the Domain property of the Win32_ComputerSystem instance from WMI. A WMI failure
        /// falls back to the current user's domain name. Any other exception, such as a null Domain
        /// value, leaves the result empty.
        /// </summary>
        public string GetHostDomain()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string domainName = "";
            try
            {

                // Win32_ComputerSystem has one instance per machine, so the loop reads the first
                // instance and breaks.
                ManagementObjectSearcher wmi = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_ComputerSystem");
                foreach (ManagementObject share in wmi.Get())
                {
                    domainName =  share["Domain"].ToString();

                    break;
                }
            }
            catch (ManagementException)
            {

                // The fallback is the domain of the account running this code, which can differ
                // from the machine's domain.
                domainName = Environment.UserDomainName;

            }
            catch (Exception ex)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return domainName;
        }

        /// <summary>
        /// Writes a fixed set of KEY=value lines, one per line, replacing any existing file. Paths
        /// come from the registry install directory and the common application data folder; the
        /// ports, session timeout and Java options are fixed values. Returns 1 and logs when the
        /// file cannot be opened or written.
        /// </summary>
        public int WriteConfigFile(string strFileName)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            try
            {
                StreamWriter objStreamWriter;
                FileInfo objFileInfo = new FileInfo(strFileName);
                // A new file is written in UTF-8 by CreateText, and an existing file is overwritten
                // in the same UTF-8.
                if (objFileInfo.Exists == false)
                {
                    objStreamWriter = objFileInfo.CreateText();
                }
                else
                {
                    objStreamWriter = new StreamWriter(strFileName, false);
                }

                string allUserProfileDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                // An empty install directory still produces a file, with values such as
                // TOMCATHOME=\tomcat and INSTALLDIR= left blank.
                string ProdInstPath = GetAppControlInstallDir();

                objStreamWriter.WriteLine("SESSIONTIMEOUT=60");
                objStreamWriter.WriteLine("TOMCATHOME=" + ProdInstPath + @"\tomcat");
                objStreamWriter.WriteLine("INSTALLDIR=" + ProdInstPath);
                objStreamWriter.WriteLine("EATHOMEDIR=" + ProdInstPath + @"\sec");
                objStreamWriter.WriteLine("EATDATADIR=" + allUserProfileDirectory + @"\Alvovio\ApplicationHA\sec");
                objStreamWriter.WriteLine("SSLPORT=14152");
                objStreamWriter.WriteLine("ADMINPORT=14151");
                objStreamWriter.WriteLine("APPCONFIGDIR=" + allUserProfileDirectory + @"\Alvovio\ApplicationHA\conf");
                objStreamWriter.WriteLine("APPLOGDIR=" + allUserProfileDirectory + @"\Alvovio\ApplicationHA\logs");
                objStreamWriter.WriteLine("JAVA_OPTS=-Xms128m -Xmx1024m -XX:NewRatio=1");
                objStreamWriter.Flush();
                objStreamWriter.Close();

            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        /// <summary>
        /// Takes service names separated by semicolons; for example, "A;;B" starts A and then B,
        /// skipping the empty middle entry. A service that is already Running is left alone. The
        /// first exception, from a missing service, a refused start or the ten-minute wait running
        /// out, ends the loop and returns 1, so later names are not started.
        /// </summary>
        public int Start_Services(string strServicesString)
        {
            // Helper function to start each service in the "strServices" string
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                if (strServicesString != null)
                {
                    string[] services = strServicesString.Split(';');
                    foreach (string strService in services)
                    {
                        if (strService != "")
                        {
                            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Starting service - " + strService);
                            ServiceController service = new ServiceController(strService);
                            // This Status read is the first call that contacts the service, so an
                            // unknown name throws here rather than in the constructor.
                            if (!service.Status.Equals(ServiceControllerStatus.Running))
                            {
                                service.Start();
                                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Starting service - " + strService);
                                // Waits until the service reports Running, at most as long as a child
                                // process may run; one that falls back to stopped ends in a timeout,
                                // which the catch reports.
                                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(TEN_MINUTES));
                                service.Refresh();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }
            
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return 0;
        }

        /// <summary>
        /// Handles names the same way as Start_Services: semicolon-separated, empty entries
        /// skipped, a service already Stopped left alone, and the first exception returning 1
        /// without reaching later names. Stop throws when the service does not exist or does not
        /// accept a stop request.
        /// </summary>
        public int Stop_Services(string strServicesString)
        {
            // Helper function to stop each service in the "strServices" string

            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            try
            {
                if (strServicesString != null)
                {
                    string[] services = strServicesString.Split(';');
                    foreach (string strService in services)
                    {
                        if (strService != "")
                        {
                            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Stopping service - " + strService);
                            ServiceController service = new ServiceController(strService);
                            if (!service.Status.Equals(ServiceControllerStatus.Stopped))
                            {
                                service.Stop();
                                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Stopping service - " + strService);
                                // ServiceController caches Status, so Refresh must run inside the
                                // loop to re-read the state from the SCM; without it the loop
                                // would never see the change.
                                while (!service.Status.Equals(ServiceControllerStatus.Stopped))
                                {
                                    service.Refresh();
                                }
                                service.Refresh();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }
            
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        /// <summary>
        /// Asks xprtld to stop by running xprtlc.exe from the SFMH bin folder with a local HTTPS
        /// stop request, then waits for the xprtld service to report Stopped. A nonzero tool exit
        /// returns 1 before the wait. An exception, for example when no xprtld service exists, also
        /// returns 1.
        /// </summary>
        public int StopXprtld()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            try
            {
                string sfmhHome = GetSfmhInstallPath();
                // bin\ is appended directly, so the SFMH InstallDir value must end in a backslash.
                string filename = sfmhHome + @"bin\" + "xprtlc.exe";
                string argument = @" -l https://localhost/admin/lifecycle/stop?excludetree=1";

                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format("stopping xprtld: {0} {1}", filename, argument));

                string output = "";
                string error = "";
                int exitCode = ExecuteProcess(filename, argument, ref output, ref error);
                if (exitCode != 0)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, String.Format("failed to stop xprtld, error code: {0}", exitCode.ToString()));
                    return 1;
                }

                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Successfully fired url for stop xprtld");
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format("Standard output captured is - {0}{1}", Environment.NewLine, output));
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, String.Format("Standard error captured is - {0}{1}", Environment.NewLine, error));
                GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "checking stopped status for xprtld");
                ServiceController service = new ServiceController("xprtld");
                // Same refresh polling as Stop_Services; the loop ends once the SCM reports the
                // service Stopped or an exception leaves the try.
                while (!service.Status.Equals(ServiceControllerStatus.Stopped))
                {
                     service.Refresh();
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        /// <summary>
        /// Splits the semicolon-separated list and passes each non-empty name to the private
        /// DeleteService(string). Overload resolution picks that method over the advapi32
        /// DeleteService(IntPtr) by argument type. A zero result from the native delete is only
        /// logged inside that helper, so it does not change the 0 returned here.
        /// </summary>
        public int Delete_Services(string strServicesString)
        {
            // Helper function to delete each service in the "strServices" string

            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);

            try
            {
                if (strServicesString != null)
                {
                    string[] services = strServicesString.Split(';');
                    foreach (string strService in services)
                    {
                        if (strService != "")
                        {
                            GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Deleting service - " + strService);
                            DeleteService(strService);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                return 1;
            }
            
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);

            return 0;
        }

        /// <summary>
        /// Opens the SCM and the service, stops the service if it reports Run, pauses five seconds,
        /// then asks the SCM to delete it. The handles are closed in finally blocks, the service
        /// handle before the manager handle.
        /// </summary>
        private void DeleteService(string ServiceName)		// Delete the service with the name ServiceName
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            IntPtr hSCM = OpenSCManager(ServiceManagerRights.Connect);
            try
            {
                // StandardRightsRequired includes DELETE, which the delete call needs; QueryStatus
                // and Stop cover the status check and the stop.
                IntPtr hService = OpenService(hSCM, ServiceName, ServiceRights.QueryStatus | ServiceRights.Stop | ServiceRights.StandardRightsRequired);

                // A zero handle is logged as not installed. The query and delete below then fail
                // on it, and the delete's error code is logged.
                if (hService == IntPtr.Zero)
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Service not installed.");
                }

                try
                {
                    SERVICE_STATUS Status = new SERVICE_STATUS();
                    QueryServiceStatus(hService, Status);
                    if (Status.dwCurrentState == ServiceState.Run)
                    {
                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Service found running. Attempting to stop.");
                        StopService(hService);
                    }

                    // Fixed five-second pause before the delete request, whether or not a stop was
                    // sent.
                    System.Threading.Thread.Sleep(5000);
                    int i = DeleteService(hService);
                    if (i == 0)
                    {
                        // GetLastWin32Error holds the delete's code here because that import sets
                        // SetLastError.
                        int error = Marshal.GetLastWin32Error();
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Could not delete service due to error" + error.ToString());

                    }
                }
                catch (Exception e)
                {
                    GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                }
                finally
                {
                    // Closing this handle lets the pending deletion finish once no other handles
                    // to the service remain open.
                    CloseServiceHandle(hService);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }
            finally
            {
                CloseServiceHandle(hSCM);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the service's current state from the SCM, asking only for query access. It
        /// returns ServiceState.NotFound when the manager or the service cannot be opened, or when
        /// an exception occurs before the state is read.
        /// </summary>
        public ServiceState GetServiceStatus(string ServiceName)	// Gets the The current ServiceState for this Service
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            IntPtr hSCM = OpenSCManager(ServiceManagerRights.Connect);
            ServiceState retval = ServiceState.NotFound;
            try
            {
                IntPtr hService = OpenService(hSCM, ServiceName, ServiceRights.QueryStatus | ServiceRights.StandardRightsRequired);
                if (hService == IntPtr.Zero)
                {
                    GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Service not installed.");
                }
                else
                {
                    try
                    {
                        SERVICE_STATUS Status = new SERVICE_STATUS();
                        QueryServiceStatus(hService, Status);
                        retval = Status.dwCurrentState;

                        GetLogObject().LogInfo(MethodBase.GetCurrentMethod().Name, "Service state found " + retval.ToString());
                    }
                    catch (Exception e)
                    {
                        GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
                    }
                    finally
                    {
                        CloseServiceHandle(hService);
                    }
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }
            finally
            {
                CloseServiceHandle(hSCM);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retval;
        }

		/// <summary>
		/// Runs sc.exe config so that serviceName depends on dependentServiceName, replacing any
		/// dependency list it already had; sc.exe accepts several names joined by '/'. The built
		/// string keeps the space that sc.exe requires after depend=. Double quotes are stripped
		/// from both names so each stays one quoted argument, and null becomes empty. Waits for
		/// sc.exe to exit with no time limit.
		/// </summary>
		public void SetServiceDependency(string serviceName, string dependentServiceName)
		{
			Process proc = new Process();

			proc.StartInfo.FileName = "sc.exe";
			string arg = "config \"" + (serviceName ?? "").Replace("\"", "") + "\" depend= \"" + (dependentServiceName ?? "").Replace("\"", "") + "\"";

			proc.StartInfo.Arguments = arg;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

			proc.Start();
			proc.WaitForExit();
		}
        /// <summary>
        /// Null machine and database names open the SCM of the local machine's active database. A
        /// zero handle is logged and still returned, and OpenService then fails on it.
        /// </summary>
        private IntPtr OpenSCManager(ServiceManagerRights Rights)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            IntPtr hSCM = OpenSCManager(null, null, Rights);
            if (hSCM == IntPtr.Zero)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, "Could not connect to service control manager.");
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return hSCM;
        }

        /// <summary>
        /// Sends a stop control, then waits while the service reports Stopping until it reaches
        /// Stop; that wait is bounded by the service's own wait hint.
        /// </summary>
        private void StopService(IntPtr hService)
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            try
            {
                SERVICE_STATUS status = new SERVICE_STATUS();

                ControlService(hService, ServiceControl.Stop, status);
                WaitForServiceStatus(hService, ServiceState.Stopping, ServiceState.Stop);
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }
            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
        }

        private bool WaitForServiceStatus(IntPtr hService, ServiceState WaitStatus, ServiceState DesiredStatus)  // Waits for the service to reach DesiredStatus. It won't wait any longer than it's own wait hint
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            SERVICE_STATUS ssStatus = new SERVICE_STATUS();
            try
            {
                QueryServiceStatus(hService, ssStatus);
                // The function returns at once if the service is already in DesiredStatus.
                // Otherwise it polls only while the state equals WaitStatus, so any other state,
                // such as a service that moved from Stopping back to running, ends the loop and
                // returns false.
                if (ssStatus.dwCurrentState == DesiredStatus) return true;

                int dwStartTickCount = Environment.TickCount;
                int dwOldCheckPoint = ssStatus.dwCheckPoint;

                while (ssStatus.dwCurrentState == WaitStatus)
                {
                    // Do not wait longer than the wait hint. A good interval is
                    // one tenth the wait hint, but no less than 1 second and no
                    // more than 10 seconds.

                    int dwWaitTime = ssStatus.dwWaitHint / 10;

                    // Example: a wait hint of 30000 ms gives 3000 ms between polls; a hint of 5000
                    // gives 500, raised to 1000; a hint of 200000 gives 20000, cut to 10000.
                    if (dwWaitTime < 1000) dwWaitTime = 1000;
                    else if (dwWaitTime > 10000) dwWaitTime = 10000;

                    System.Threading.Thread.Sleep(dwWaitTime);

                    // Check the status again.

                    if (QueryServiceStatus(hService, ssStatus) == 0) break;

                    // A rising checkpoint resets both the start time and the baseline, so a
                    // service that keeps reporting progress can be waited on for longer than one
                    // wait hint in total.
                    if (ssStatus.dwCheckPoint > dwOldCheckPoint)
                    {
                        // The service is making progress.
                        dwStartTickCount = Environment.TickCount;
                        dwOldCheckPoint = ssStatus.dwCheckPoint;
                    }
                    else
                    {
                        // Subtracting int TickCount values in unchecked arithmetic still gives the
                        // right elapsed time across the counter's wraparound. Example: with a hint
                        // of 20000 and no checkpoint change for 21000 ms, the loop breaks.
                        if (Environment.TickCount - dwStartTickCount > ssStatus.dwWaitHint)
                        {
                            // No progress made within the wait hint
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            // Uses the last queried state, so a loop that broke early after a failed query or a
            // stall returns false unless that state already matched.
            return (ssStatus.dwCurrentState == DesiredStatus);
        }

        /// <summary>
        /// No separator is added, so the result is a full path only when the install path ends in a
        /// backslash; an empty value gives the relative path bin\perl.exe.
        /// </summary>
        public string GetSfmhPerlPath()
        {
            return GetSfmhInstallPath() + @"bin\perl.exe";
        }

        /// <summary>
        /// Reads InstallDir from the SFMH key in the 64-bit HKLM view. It returns an empty string
        /// when the key or value is missing or the read fails.
        /// </summary>
        public string GetSfmhInstallPath()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string retVal = "";
            try
            {
                UIntPtr hklm;
                // RegOpenKeyEx and RegQueryValueEx return 0 on success; any other code skips
                // ahead, and the result stays empty.
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, sfmhRegName, 0, KEY_READ | KEY_WOW64_64KEY, out hklm) == 0)
                {
                    // lpcbData counts bytes, not characters. 1024 bytes hold at most 512 UTF-16
                    // characters including the terminator, so a longer value makes the query
                    // return nonzero and the result stays empty.
                    uint pathLength = 1024;
                    uint regType;
                    string installPath = null;
                    StringBuilder installPathBuf = new StringBuilder(1024);
                    if (RegQueryValueEx(hklm, "InstallDir", 0, out regType, installPathBuf, ref pathLength) == 0)
                    {
                        installPath = installPathBuf.ToString();
                        retVal = installPath;
                    }

                    // close the key
                    RegCloseKey(hklm);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;
        }

        /// <summary>
        /// Reads InstallDir from the main install key in the 64-bit view. Paths built from the
        /// result add their own leading backslash, for example installDir + \bin\appctlsvc.exe.
        /// </summary>
        public string GetAppControlInstallDir()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string retVal = "";
            try
            {
                UIntPtr hklm;
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, InstallDirRegName, 0, KEY_READ | KEY_WOW64_64KEY, out hklm) == 0)
                {
                    uint pathLength = 1024;
                    uint regType;
                    StringBuilder installPathBuf = new StringBuilder(1024);
                    if (RegQueryValueEx(hklm, "InstallDir", 0, out regType, installPathBuf, ref pathLength) == 0)
                    {
                        retVal = installPathBuf.ToString();
                        // Only a successful read updates the cache; a failed read leaves
                        // applicationHaInstallDir holding its earlier value.
                        applicationHaInstallDir = retVal;
                    }

                    // close the key
                    RegCloseKey(hklm);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;
        }

        /// <summary>
        /// Reads HomeDirectory rather than InstallDir from the guest key, in the 64-bit view; it
        /// does not touch applicationHaInstallDir.
        /// </summary>
        public string GetApplicationHAGuestInstallDir()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string retVal = "";
            try
            {
                UIntPtr hklm;
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, GuestInstallDirRegName, 0, KEY_READ | KEY_WOW64_64KEY, out hklm) == 0)
                {
                    uint pathLength = 1024;
                    uint regType;
                    StringBuilder installPathBuf = new StringBuilder(1024);
                    if (RegQueryValueEx(hklm, "HomeDirectory", 0, out regType, installPathBuf, ref pathLength) == 0)
                    {
                        retVal = installPathBuf.ToString();
                    }

                    // close the key
                    RegCloseKey(hklm);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;
        }

        /// <summary>
        /// Like GetAppControlInstallDir, a successful read overwrites applicationHaInstallDir, so
        /// DeleteApplicationHAFolder's fallback then points at the SRM folder.
        /// </summary>
        public string GetAppHaSrmInstallDir()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string retVal = "";
            try
            {
                UIntPtr hklm;
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, srmInstallDirRegName, 0, KEY_READ | KEY_WOW64_64KEY, out hklm) == 0)
                {
                    uint pathLength = 1024;
                    uint regType;
                    StringBuilder installPathBuf = new StringBuilder(1024);
                    if (RegQueryValueEx(hklm, "InstallDir", 0, out regType, installPathBuf, ref pathLength) == 0)
                    {
                        retVal = installPathBuf.ToString();
                        applicationHaInstallDir = retVal;
                    }

                    // close the key
                    RegCloseKey(hklm);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;
        }

        /// <summary>
        /// Reads SourcePath and returns an empty string when the key or value is missing.
        /// </summary>
        public string GetVpiSourcePath()
        {
            GetLogObject().LogFunctionEntry(MethodBase.GetCurrentMethod().Name);
            string retVal = "";
            try
            {
                UIntPtr hklm;
                // This lookup alone opens the 32-bit registry view (KEY_WOW64_32KEY); the other
                // lookups use the 64-bit view.
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, vpiRegName, 0, KEY_READ | KEY_WOW64_32KEY, out hklm) == 0)
                {
                    uint pathLength = 1024;
                    uint regType;
                    StringBuilder sourcePathBuf = new StringBuilder(1024);
                    if (RegQueryValueEx(hklm, "SourcePath", 0, out regType, sourcePathBuf, ref pathLength) == 0)
                    {
                        retVal = sourcePathBuf.ToString();
                    }

                    // close the key
                    RegCloseKey(hklm);
                }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(MethodBase.GetCurrentMethod().Name, e.Message);
            }

            GetLogObject().LogFunctionExit(MethodBase.GetCurrentMethod().Name);
            return retVal;
        }

    }
}
