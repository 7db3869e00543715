/*
 * Command-line entry point that reads paired options, checks a value derived from the credentials
 * and host, then runs one of four operations: backup, restore, listbackup or listrestore. Backup,
 * Restore and List do the work, and Main reads iErrorType after each call and folds it into
 * iOperationErrorType. It reads logVMFolders and the erase flags when finishing. A background
 * abort-check thread runs during the call, and an unhandled-exception handler logs a generic error
 * and kills the process. Runs that reach the end of Main write a single final status line through
 * Log.log_operation.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using Microsoft.VisualBasic;
using AppUtil;

namespace PrireVan
{
    public class ESXTool
    {
        /// <summary>
        /// Shared connection helper, created in Main from the parsed options. List and
        /// KeepAliveThread call through it, so it must be initialized before either runs.
        /// </summary>
        public static AppUtil.AppUtil cb = null;
        public static VimApi.ManagedObjectReference vmMor = null;
        /// <summary>
        /// Cleared after each VM in a backup batch so data from one VM does not carry into the
        /// next.
        /// </summary>
        public static DataSet dsXML = new DataSet();
        public static Uri cli_url;
        public static string cli_username = string.Empty;
        public static string cli_password = string.Empty;
        public static string cli_vmname = string.Empty;
        public static string cli_localpath = string.Empty;
        public static string cli_datastore = string.Empty;
        public static string cli_datacenter = string.Empty;
        /// <summary>
        /// Second part of the datacenter option split on '|', passed to Restore.fileManager when
        /// the restore directory is erased; cli_datacenter holds the first part.
        /// </summary>
        public static string cli_datacenter_value = string.Empty;
        public static string cli_localhost = string.Empty;
        public static string sBackupPath = string.Empty;
        public static string sDirectoryName = string.Empty;
        public static string sDatacenter = string.Empty;
        public static string sDatastoreCfg = string.Empty;
        public static string sDatastoreDisk = string.Empty;
        public static VimApi.ManagedObjectReference snapMor = null;
        /// <summary>
        /// Status codes that start log_operation lines. Main itself writes only the start,
        /// delete-directory, error and final-status codes.
        /// </summary>
        public const string ESX_OP_START = "STA";
        public const string ESX_RES_START = "STR";
        public const string ESX_OP_VMNAMEPATH = "NEP";
        public const string ESX_OP_CONNECTING = "CIC";
        public const string ESX_OP_CONNECTED = "CEF";
        public const string ESX_OP_SEARCHINGVM = "SVM";
        public const string ESX_OP_VMFOUND = "VMF";
        public const string ESX_OP_DELETINGURSNAP = "DSU";
        public const string ESX_OP_URSNAPDELETED = "USD";
        public const string ESX_OP_CREATINGVMDIR = "CVD";
        public const string ESX_OP_DLCONFFILES = "DCF";
        public const string ESX_OP_DLCONFFILESDONE = "DCC";
        public const string ESX_OP_CREATINGTEMPSNAP = "CTS";
        public const string ESX_OP_TEMPSNAPCREATED = "TSC";
        public const string ESX_OP_DLVMFILES = "DVM";
        public const string ESX_OP_DLVMFILESDONE = "DVC";
        public const string ESX_OP_DELTEMPSNAP = "DTS";
        public const string ESX_OP_TEMPSNAPDELETED = "TSD";
        public const string ESX_OP_DISCONNECTING = "DDS";
        public const string ESX_OP_DELOLDBACK = "DOB";
        public const string ESX_OP_DELBACKDIR = "DBD";
        public const string ESX_OP_VERVMEXISTS = "VEM";
        public const string ESX_OP_VERVMOK = "VEC";
        public const string ESX_OP_MAKINGSERVERDIR = "CDS";
        public const string ESX_OP_DELETESERVERDIR = "EDS";
        public const string ESX_OP_SERVERDIRCREATED = "CDC";
        public const string ESX_OP_RESTORINGVM = "RMI";
        public const string ESX_OP_VMRESTOREDOK = "RMC";
        public const string ESX_OP_SEARCHINGDC = "RDI";
        public const string ESX_OP_DCFOUND = "DCT";
        public const string ESX_OP_REGVM = "RMS";
        public const string ESX_OP_REGVMDONE = "RMC";
        /// <summary>
        /// Values separated by ';' that the final status line appends after its code; leading and
        /// trailing semicolons are trimmed there.
        /// </summary>
        public static string logVMFolders = string.Empty;

        /// <summary>
        /// Final-status codes: OK for 0, abort for -1, and error followed by the numeric code
        /// otherwise. List logs OER when its connection fails.
        /// </summary>
        public const string ESX_OP_OER = "OER";
        public const string ESX_OP_OK = "OKK";
        public const string ESX_OP_ERR = "ERR";
        public const string ESX_OP_ABORT = "ABO";

        /// <summary>
        /// Error code of the current sub-operation, where 0 means success. Main copies it into
        /// iOperationErrorType, which decides the final status and whether the restore directory is
        /// erased.
        /// </summary>
        public static int iErrorType = 0;
        public static int iOperationErrorType = 0;
        public static bool abortCheck = false;
        /// <summary>
        /// Acted on only when the final error code is non-zero: the server directory [datastore]
        /// vmname is then deleted through Restore.fileManager.
        /// </summary>
        public static bool eraseRestoreDir = false;
        /// <summary>
        /// Checked after each VM in a backup batch. When it is set and that VM failed, the local
        /// sBackupPath tree is deleted, and the flag is then reset for the next VM.
        /// </summary>
        public static bool eraseBackupDir = false;

        public const int ERR_INSUFFPARAM = 1;
        public const int ERR_MD5CHECK = 2;
        public const int ERR_VMNOTFOUND = 3;
        public const int ERR_PATHNOTFOUND = 4;
        public const int ERR_CONNECTION = 5;
        public const int ERR_DOWNLOADCONFIG = 6;
        public const int ERR_DOWNLOADDISK = 7;
        public const int ERR_XMLNOTFOUND = 8;
        public const int ERR_VMEXISTS = 9;
        public const int ERR_MAKINGDIR = 10;
        public const int ERR_AUTHENTICATION = 11;
        public const int ERR_RESTORINGVM = 12;
        public const int ERR_DCNOTFOUND = 13;
        public const int ERR_VMNOTCOMPATIBLE = 14;
        public const int ERR_GENERIC = 15;
        public const int ERR_NOTVALIDCHARACTERS = 16;
        public const int ERR_SNAPSHOT = 17;
        public static string[] sESXVersion = { "1", "2", "3", "4", "5" };
        public static string[] sVMHVersion = { "4", "5", "6", "7", "8" };

        /// <summary>
        /// Declares the eight extra options that AppUtil.initialize accepts. Main reads url,
        /// username and password without their being listed here.
        /// </summary>
        private AppUtil.OptionSpec[] constructOptions()
        {
            AppUtil.OptionSpec[] optionSpecArr = new AppUtil.OptionSpec[8]{ new AppUtil.OptionSpec("vmname", "String", 0, "Error", null), 
                                                                            new AppUtil.OptionSpec("localpath", "String", 0, "Error", null), 
                                                                            new AppUtil.OptionSpec("datastore", "String", 0, "Error", null), 
                                                                            new AppUtil.OptionSpec("operation", "String", 0, "Error", null),  
                                                                            new AppUtil.OptionSpec("datacenter", "String", 0, "Error", null),
                                                                            new AppUtil.OptionSpec("check", "String", 0, "Error", null),
                                                                            new AppUtil.OptionSpec("keep", "String", 0, "Error", null),
                                                                            new AppUtil.OptionSpec("hostsystem", "String", 0, "Error", null)};
            return optionSpecArr;
        }


        /// <summary>
        /// Registered first in Main, so an exception that escapes any thread ends here. It records
        /// ERR_GENERIC and logs ERR|15| plus the message, with CRLF turned into spaces and cut to
        /// 255 characters. It then kills the process, so no final status line follows.
        /// </summary>
        private static void EsxTool_Error_Handler(object sender, UnhandledExceptionEventArgs e)
        {

            iOperationErrorType = ESXTool.ERR_GENERIC;
            Exception ex = (Exception)(e.ExceptionObject);
            Log.log_operation("ERR|" + iOperationErrorType + "|" + Strings.Mid(ex.Message.Replace("\r\n", " "), 1, 255));
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }


        [STAThread]
        public static void Main(string[] Args)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(EsxTool_Error_Handler);

             // Clears files that an earlier run left in the startup folder. File.Delete does not
             // throw when a file is absent.
             System.IO.File.Delete(Application.StartupPath + "\\log_operation.txt");
             System.IO.File.Delete(Application.StartupPath + "\\log_files.txt");
             System.IO.File.Delete(Application.StartupPath + "\\list.txt");
             System.IO.File.Delete(Application.StartupPath + "\\abort");

             ThreadStart threadABORTCHECK = new ThreadStart(PrireVan.AbortThread.AbortCheck);

             // A background thread cannot keep the process alive; Main also aborts it explicitly
             // at the end.
             Thread aborter = new Thread(threadABORTCHECK);
             aborter.IsBackground = true;
             aborter.Start();

             // Check that we have an even number of parameters
             if (Args.Length % 2 == 1)
             {
                 // Error: Insufficient Parameters
                 Log.log_operation(ESX_OP_ERR + "|" + ESXTool.ERR_INSUFFPARAM);
                 return;
             }

             for (int n = 0; n <= (Args.Length - 1); ++n)
             {
                 if (Args[n] == "--url")
                 {
                     Args[n + 1] = "https://" + Args[n + 1] + "/sdk";
                     break;
                 }

             }

             ESXTool esxT = new ESXTool();
             ESXTool.cb = AppUtil.AppUtil.initialize("ESXTool", esxT.constructOptions(), Args);
             ESXTool.cli_url = new Uri(ESXTool.cb.get_option("url"));
             ESXTool.cli_username = ESXTool.cb.get_option("username");
             ESXTool.cli_password = ESXTool.cb.get_option("password");

             // The check value is the MD5 of the first two characters of the username, the URL
             // host and the last two characters of the password. For example, admin, host esx01
             // and secret99 give the input adesx0199. A username or password shorter than two
             // characters makes Substring throw.
             string checkMD5 = Common.EncryptMD5standard(ESXTool.cli_username.Substring(0, 2) + (ESXTool.cli_url.Host) + ESXTool.cli_password.Substring(ESXTool.cli_password.Length - 2, 2));

             // A mismatch stops the run after logging ERR_MD5CHECK, with no operation and no final
             // status line.
             if (ESXTool.cb.get_option("check") != checkMD5)
             {
                 Log.log_operation(ESX_OP_ERR + "|" + ESXTool.ERR_MD5CHECK);
                 return;
             }

             // Operazione richiesta: backup

             string operation = ESXTool.cb.get_option("operation");
             if (operation == "backup")
             {
                 Log.log_operation(ESX_OP_START);
                 cli_vmname = ESXTool.cb.get_option("vmname");
                 cli_localpath = ESXTool.cb.get_option("localpath");

                 if (ESXTool.cli_vmname == string.Empty | ESXTool.cli_localpath == string.Empty)
                 {
                     Log.log_operation(ESX_OP_ERR + "|" + ESXTool.ERR_INSUFFPARAM);
                     return;
                 }

                 // vmname may list several machines separated by ';'. For example, vm1;vm2 runs
                 // two backups in order, and each sets cli_vmname as the current name.
                 string[] vmsbackup = cli_vmname.Split(';');

                 foreach (string sB in vmsbackup)
                 {
                     cli_vmname = sB;
                     Backup.VirtualMachineBackup();

                     // Must run before the error is latched below, because iErrorType is reset to
                     // 0 there.
                     if (eraseBackupDir == true && iErrorType != 0)
                     {

                         System.IO.Directory.Delete(sBackupPath, true);
                        Log.log_operation($"{ESX_OP_DELBACKDIR}|{sBackupPath}");

                     }

                     // Moves a failure into iOperationErrorType and resets iErrorType so the next
                     // VM starts clean. A later success leaves the earlier code in place, while a
                     // later failure replaces it. For example, if vm1 fails with 7 and vm2
                     // succeeds, the run ends with error 7.
                     if (ESXTool.iErrorType != 0)
                     {
                         ESXTool.iOperationErrorType = ESXTool.iErrorType;
                         ESXTool.iErrorType = 0;
                     }

                     ESXTool.dsXML.Clear();
                     eraseBackupDir = false;
                 }
             }
             else if (operation == "restore")
             {
                 Log.log_operation(ESX_RES_START + "|" + ESXTool.cli_vmname);
                 ESXTool.cli_datastore = ESXTool.cb.get_option("datastore");
                 // The datacenter option must contain '|', as in name|value. Without it the [1]
                 // index throws and the unhandled-exception handler ends the process.
                 ESXTool.cli_datacenter = ESXTool.cb.get_option("datacenter").Split('|')[0];
                 ESXTool.cli_datacenter_value = ESXTool.cb.get_option("datacenter").Split('|')[1];
                 ESXTool.cli_vmname = ESXTool.cb.get_option("vmname");
                 ESXTool.cli_localpath = ESXTool.cb.get_option("localpath");

                 if (ESXTool.cli_vmname == string.Empty | ESXTool.cli_localpath == string.Empty | ESXTool.cli_datastore == string.Empty)
                 {
                     Log.log_operation(ESX_OP_ERR + "|" + ESXTool.ERR_INSUFFPARAM);
                     return;
                 }

                 Restore.VirtualMachineRestore();
                 ESXTool.iOperationErrorType = ESXTool.iErrorType;
             }
             else if (operation == "listbackup")
             {
                 // Both list operations write their results into list.txt through File_IO and
                 // report failure only through iErrorType.
                 Log.log_operation("Creazione della struttura DC/HS/DS del server: " + ESXTool.cli_url.Host);
                 List.listbackup();
                 ESXTool.iOperationErrorType = ESXTool.iErrorType;
             }
             else if (operation == "listrestore")
             {
                 Log.log_operation("Creazione della struttura DC/HS/DS del server: " + ESXTool.cli_url.Host);
                 List.listrestore();
                 ESXTool.iOperationErrorType = ESXTool.iErrorType;
             }
             else
             {
                 // An unknown operation is reported as ERR_INSUFFPARAM in the final status line.
                 Log.log_operation("Tipo di operazione non valida");
                 ESXTool.iOperationErrorType = ESXTool.ERR_INSUFFPARAM;
             }

             // Runs after any operation, not only restore, whenever the flag was set and the final
             // code is non-zero, -1 included.
             if (eraseRestoreDir == true & iOperationErrorType != 0)
             {
                 Restore.fileManager(ESXTool.cli_vmname, ESXTool.cli_datastore, ESXTool.cli_datacenter_value, "deleteFile");
                 Log.log_operation($"{ESX_OP_DELETESERVERDIR}|[{ESXTool.cli_datastore}] {ESXTool.cli_vmname}");
             }

             // The outer Trim('|') drops the separator when logVMFolders is empty. For example,
             // code 0 with vmA;vmB; logs ESX_OP_OK|vmA;vmB, and with nothing it logs ESX_OP_OK
             // alone.
             switch (ESXTool.iOperationErrorType)
             {

                 case 0:
                     Log.log_operation((ESX_OP_OK + "|" + ESXTool.logVMFolders.Trim(';')).Trim('|'));
                     break;
                 case -1:
                     Log.log_operation((ESX_OP_ABORT + "|" + ESXTool.logVMFolders.Trim(';')).Trim('|'));
                     break;
                 default:
                     Log.log_operation((ESX_OP_ERR + "|" + ESXTool.iOperationErrorType + "|" + ESXTool.logVMFolders.Trim(';')).Trim('|'));
                     break;
             }

             // Waits three seconds, then aborts the abort-check thread before Main returns.
             Thread.Sleep(3000);
             aborter.Abort();
             return;
         }
    }
}
