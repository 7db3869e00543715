using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PrireVan
{
    /// <summary>
    /// Runs one VM backup as a fixed sequence of steps. Every step logs a progress code, and the
    /// run stops quietly when ESXTool.abortCheck is set. Failures set ESXTool.iErrorType and log an
    /// "OER|" code before returning.
    /// </summary>
    public class Backup
    {
        private static System.Threading.Timer _progressTimer;
        // Declare timer to log status in pipe file.
        public static bool writePercent = false;
        // Boolean that checks if timer has arrived.        
        private static System.Threading.TimerCallback _TimerCallBack = new System.Threading.TimerCallback(timerTick);

        // timerTick flags every 2 seconds that the progress must be written in the pipe file.
        private static void timerTick(System.Object state)
        {
            writePercent = true;
        }

        /// <summary>
        /// Streams remoteurl to localpath in 4096-byte reads and adds the byte counts to
        /// Log.iBytesDownloaded. Progress goes to the log no more than once per timer tick.
        /// Creating the file with FileMode.Create overwrites any existing file at localpath.
        /// </summary>
        public static void download_Http_File(string remoteurl, string localpath)
        {

            // Set _progressTimer to 2 seconds.
            _progressTimer = new System.Threading.Timer(_TimerCallBack, null, 2000, 2000);

            byte[] buffer;
            System.IO.FileStream fileStreamUploadLocation = new System.IO.FileStream(localpath, System.IO.FileMode.Create);
            int bytesSize;
            System.IO.Stream remoteStream = null;
            System.Net.HttpWebResponse httpRespone = null;

            try
            {
                // The request uses the same command-line credentials as the SOAP connection, so the
                // datastore file browser sees the same user.
                System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(remoteurl);
                httpRequest.Method = "GET";
                httpRequest.Credentials = new System.Net.NetworkCredential(ESXTool.cli_username, ESXTool.cli_password);
                httpRespone = (System.Net.HttpWebResponse)httpRequest.GetResponse();

                remoteStream = httpRespone.GetResponseStream();
                buffer = new byte[4096];   // make a buffer with the size of 4kb (4096 bytes).
                // The first read happens before the loop, so a zero-length body skips the loop and
                // goes straight to the 100% entry.
                bytesSize = remoteStream.Read(buffer, 0, buffer.Length);    // Bytecount is the bytes read, means how many bytes are read from the http stream. Could be 4kb, could be less.

                // Log total download bytes.
                Log.calcTotalBytesDownload(remoteurl);

                // Log first log to show 0%.
                Log.log_files_backup(localpath);

                while (bytesSize > 0)
                {

                    // An abort returns with a partial file on disk; the streams close below.
                    if (ESXTool.abortCheck)
                    {
                        return;
                    }

                    // Increase Contadores.
                    Log.iBytesDownloaded += bytesSize;

                    // Write in disk.
                    fileStreamUploadLocation.Write(buffer, 0, bytesSize);
                    // Flushing after every chunk keeps the file on disk in step with the byte counter
                    // the progress log reports.
                    fileStreamUploadLocation.Flush();

                    // Read again http
                    bytesSize = remoteStream.Read(buffer, 0, buffer.Length);

                    // The timer only raises the flag, and the log is written here on the download
                    // thread, so logging never runs on the timer thread.
                    if (writePercent)
                    {

                        // Send to pipe.
                        Log.log_files_backup(localpath);
                        // Clearing the flag means the next progress line waits for the next 2-second
                        // tick.
                        writePercent = false;

                    }

                }

                // Send files status of 100%.
                Log.iBytesUploaded += bytesSize;
                // The loop ends only when bytesSize is 0, so this entry reports the completed file.
                Log.log_files_backup(localpath);
                // The counter resets so the next file's progress starts from zero.
                Log.iBytesDownloaded = 0;
            }
            finally
            {
                // Every way out, an abort or a failed request or read too, closes the file and the
                // response and stops the progress timer.
                fileStreamUploadLocation.Close();
                if (remoteStream != null)
                    remoteStream.Close();
                if (httpRespone != null)
                    httpRespone.Close();

                // Dispose _progressTimer
                _progressTimer.Dispose();
            }
        }

        /// <summary>
        /// A file name reported by the server may contain ".." or a rooted path. Comparing full
        /// paths rejects any name that resolves outside sBackupPath. The trailing backslash stops a
        /// sibling folder such as "X-old" from matching "X".
        /// </summary>
        private static string localFilePath(string fileName)
        {
            // Build the local path of a downloaded file and make sure it stays inside the backup folder.
            string localFile = ESXTool.sBackupPath + @"\" + fileName;
            string basePath = System.IO.Path.GetFullPath(ESXTool.sBackupPath + @"\");
            if (!System.IO.Path.GetFullPath(localFile).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                // This is a plain Exception, so the calling try block reports it as error 6 or 7
                // unless CheckName has already set 16.
                throw new Exception("Invalid file name: \"" + fileName + "\"");
            }
            return localFile;
        }

        /// <summary>
        /// Keeps the newest backup folders for this VM and deletes the rest. Only folders named
        /// like the timestamp pattern and holding this VM's manifest count.
        /// </summary>
        private static void deleteOldBackups(int iBackupsToKeep)
        {
            //using delete each backup based on the argument "iBackupsToKeep"
            //get file names of backups  
            var BackupsArray = System.IO.Directory.GetDirectories(ESXTool.cli_localpath + @"\" + ESXTool.cli_vmname, "????????-??????");
            // create an arraylist to object the ones targeted for deletion
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

            // filter out sub-directories other than those produced by the backup utility
            foreach (string strDir in BackupsArray)
            {
                // A folder gets a manifest only at the very end of a run. An unfinished or aborted
                // backup is therefore never counted or deleted here.
                if ((System.IO.Directory.GetFiles(strDir, "UraniumBackup_" + ESXTool.cli_vmname + ".xml").Length != 0))
                {
                    arrayList.Add(strDir);
                }
            }
            //check with the stored variable to delete the old ones
            arrayList.Sort();
            // The "yyyyMMdd-HHmmss" names sort in time order, so the oldest come first. The folder
            // for the current run has no manifest yet, so it is not in the list. Deleting indices
            // 0 to Count-keep leaves keep-1 old folders plus the new one. For example, with 5 old
            // folders and keep=3, indices 0 to 2 are deleted and 2 are kept.
            if (arrayList.Count + 1 > iBackupsToKeep)
            {
                for (int i = 0; i <= arrayList.Count - iBackupsToKeep; i++)
                {
                    System.IO.Directory.Delete((string)arrayList[i], true);
                }
            }
        }

        /// <summary>
        /// Downloads every file in the VM layout's configfile list, then the .vmx named by
        /// config.files.vmPathName. It also sets the datacenter, datastore and directory used by
        /// the disk download that follows.
        /// </summary>
        private static void downloadVmConfigFiles(VimApi.ManagedObjectReference vmMor)
        {

            // Related to downloadVmConfigFiles sub
            string[] layoutArray;
            string _layoutConverted;
            string layoutFileName;
            string urlPath;
            //Get configuration files
            var layout_ex = ESXTool.cb.getServiceUtil().GetDynamicProperty(vmMor, "layout");
            var _config = ESXTool.cb.getServiceUtil().GetDynamicProperty(vmMor, "config");
            layoutArray = (string[])NewLateBinding.LateGet(layout_ex, null, "configfile", new object[0], null, null, null);
            // The count is one more than the list because the .vmx file is downloaded separately
            // after the loop.
            Log.log_operation(ESXTool.ESX_OP_DLCONFFILES + "|" + (layoutArray.Length + 1));
            // vmPathName has the form "[datastore] dir/file.vmx". The local name is the part after
            // the last "/".
            layoutFileName = Common.getFileName(Conversions.ToString(NewLateBinding.LateGet(NewLateBinding.LateGet(_config, null, "files", new object[0], null, null, null), null, "vmpathname", new object[0], null, null, null)));
            _layoutConverted = NewLateBinding.LateGet(NewLateBinding.LateGet(_config, null, "files", new object[0], null, null, null), null, "vmpathname", new object[0], null, null, null).ToString();
            // sDatacenter is the first info for creating the URL.
            ESXTool.sDatacenter = Common.getDatacenterName(vmMor);

            // Datastore is where the configuration and the disks are located.
            ESXTool.sDatastoreCfg = _layoutConverted.Substring(_layoutConverted.IndexOf("[") + 1, _layoutConverted.LastIndexOf("]") - 1);

            // sDirectoryName is the second info for downloading files.
            ESXTool.sDirectoryName = _layoutConverted.Substring(_layoutConverted.LastIndexOf("]") + 2, _layoutConverted.IndexOf("/") - _layoutConverted.LastIndexOf("]") - 2);

            // Loop to download the different config files.
            foreach (string layoutFile in layoutArray)
            {
                // Check if the operation was aborted.
                if (ESXTool.abortCheck)
                {
                    return;
                }
                else
                {
                    // Check filename has no invalid chars (vSphere strange behaviour!)
                    Common.CheckName(new[] { ESXTool.cli_url.Host, ESXTool.sDirectoryName, layoutFile, ESXTool.sDatacenter, ESXTool.sDatastoreCfg });
                }

                // Form the download URL.
                urlPath = "https://" + ESXTool.cli_url.Host + "/folder/" + ESXTool.sDirectoryName + "/" + layoutFile + "?dcPath=" + ESXTool.sDatacenter + "&dsName=" + ESXTool.sDatastoreCfg;
                // localFilePath throws if the name would leave the backup folder, and nothing is
                // written in that case.
                download_Http_File(urlPath, localFilePath(layoutFile));

                // Add entry in the XML table for this VM.
                ESXTool.dsXML.Tables[ESXTool.cli_vmname].Rows.Add(new[] { layoutFile, ESXTool.sDatastoreCfg, ESXTool.sDatacenter });
            }

            // Check if the operation was aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }
            else
            {
                // Check filename has no invalid chars (vSphere strange behaviour!)
                Common.CheckName(new[] { layoutFileName });
            }

            // Download the LAYOUT file.
            urlPath = "https://" + ESXTool.cli_url.Host + "/folder/" + ESXTool.sDirectoryName + "/" + layoutFileName + "?dcPath=" + ESXTool.sDatacenter + "&dsName=" + ESXTool.sDatastoreCfg;
            // The .vmx goes last, after the other config files listed in layout.configfile.
            download_Http_File(urlPath, localFilePath(layoutFileName));

            // Add entry in the XML table for this VM.
            ESXTool.dsXML.Tables[ESXTool.cli_vmname].Rows.Add(new[] { layoutFileName, ESXTool.sDatastoreCfg, ESXTool.sDatacenter });
        }

        /// <summary>
        /// Builds the list of disk descriptors from layout.snapshot and downloads each one. For
        /// every .vmdk it then reads the descriptor, downloads the extent file it names, and
        /// rewrites its parent hint to a bare file name.
        /// </summary>
        private static void downloadVmDiskFiles(VimApi.ManagedObjectReference vmMor)
        {
            // Related to download_Vm_Disk_Files sub.
            System.Threading.Thread tkKeepAlive;
            // The disk URLs use the host from the "url" option. The config URLs use cli_url.Host.
            string vcFqdn = new Uri(ESXTool.cb.get_option("url")).Host;
            System.Net.WebClient webClient = new System.Net.WebClient();
            webClient.Credentials = new System.Net.NetworkCredential(ESXTool.cli_username, ESXTool.cli_password);
            var _layout = ESXTool.cb.getServiceUtil().GetDynamicProperty(vmMor, "layout");
            if (ESXTool.abortCheck)
            {
                return;
            }
            System.Collections.ArrayList snapshotList;
            snapshotList = new System.Collections.ArrayList();
            // related to get fileList
            string[] snapshot_files;
            string visibleSnapshotName;
            int counter;
            string _snapshot;
            foreach (object snapshot_a in (System.Collections.IEnumerable)NewLateBinding.LateGet(_layout, null, "snapshot", new object[0], null, null, null))
            {
                // For the backup snapshot, files from index 1 onward are taken. Every other
                // snapshot adds only its file at index 0.
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(NewLateBinding.LateGet(snapshot_a, null, "key", new object[0], null, null, null), null, "value", new object[0], null, null, null), ESXTool.snapMor.Value.ToString(), false))
                {
                    snapshot_files = (string[])NewLateBinding.LateGet(snapshot_a, null, "snapshotfile", new object[0], null, null, null);
                    visibleSnapshotName = string.Empty;
                    for (counter = 1; counter <= snapshot_files.Length - 1; counter++)
                    {
                        _snapshot = Conversions.ToString(NewLateBinding.LateGet(snapshot_a, null, "snapshotfile", new object[] { counter }, null, null, null));
                        visibleSnapshotName = _snapshot;
                        snapshotList.Add(visibleSnapshotName);
                    }
                }
                else
                {
                    snapshotList.Add(NewLateBinding.LateGet(snapshot_a, null, "snapshotfile", new object[] { 0 }, null, null, null));
                }
            }

            // A background thread keeps the session alive during long disk transfers. It is
            // aborted at the end, but not on the early returns or on exceptions.
            tkKeepAlive = new System.Threading.Thread(KeepAliveThread.KeepAlive);
            tkKeepAlive.IsBackground = true;
            tkKeepAlive.Start();
            int totalFileCount = 0;

            foreach (object snapshotLocation in snapshotList)
            {
                if (snapshotLocation.ToString().EndsWith("vmdk"))
                {

                    // Each .vmdk counts twice because its extent file is downloaded after it.
                    totalFileCount = totalFileCount + 2;
                }
                else
                {

                    totalFileCount = totalFileCount + 1;
                }
            }

            // Log Start of DVM.
            Log.log_operation(ESXTool.ESX_OP_DLVMFILES + "|" + totalFileCount);

            string vmFullPath;
            int i;
            System.IO.StreamReader fileToParse = null;
            string vmdkContentLine;
            string headerInitLine;
            string parentFileInitLine = string.Empty;
            string parentFileName = string.Empty;
            bool needToRenameHeader;


            // Start download of disks, check if the snapshotLocation contains "vmdk" as string to control size and download process.
            for (i = 0; i <= snapshotList.Count - 1; i++)
            {
                if (ESXTool.abortCheck)
                {
                    return;
                }

                // The datastore is the text between the leading "[" and the first "]", which
                // assumes the path starts with "[".
                ESXTool.sDatastoreDisk = snapshotList[i].ToString().Substring(1, snapshotList[i].ToString().IndexOf("]") - 1);

                // Check filename has no invalid chars (vSphere strange behaviour!)
                Common.CheckName(new[] { vcFqdn, ESXTool.sDirectoryName, Common.getFileName(Conversions.ToString(snapshotList[i])), ESXTool.sDatacenter, ESXTool.sDatastoreDisk });

                vmFullPath = "https://" + vcFqdn + "/folder/" + ESXTool.sDirectoryName + "/" + Common.getFileName(Conversions.ToString(snapshotList[i])) + "?dcPath=" + ESXTool.sDatacenter + "&dsName=" + ESXTool.sDatastoreDisk;
                download_Http_File(vmFullPath, localFilePath(Common.getFileName(Conversions.ToString(snapshotList[i]))));

                ESXTool.dsXML.Tables[ESXTool.cli_vmname].Rows.Add(new[] { Common.getFileName(Conversions.ToString(snapshotList[i])), ESXTool.sDatastoreDisk, ESXTool.sDatacenter });

                if (Common.getFileName(Conversions.ToString(snapshotList[i])).EndsWith("vmdk"))
                {
                    if (ESXTool.abortCheck)
                    {
                        return;
                    }

                    // The descriptor is read from the file just saved under sBackupPath.
                    fileToParse = System.IO.File.OpenText(ESXTool.sBackupPath + @"\" + Common.getFileName(Conversions.ToString(snapshotList[i])));
                    vmdkContentLine = string.Empty;
                    headerInitLine = string.Empty;
                    parentFileInitLine = string.Empty;
                    parentFileName = string.Empty;
                    needToRenameHeader = false;

                    // Skip the first line.
                    fileToParse.ReadLine();

                    // Read the whole file contents.
                    while (!vmdkContentLine.Contains(@"# Extent description"))
                    {
                        if (vmdkContentLine.Contains("parentFileNameHint"))
                        {
                            // The quoted value is taken from between the first and last double
                            // quote on the line.
                            parentFileInitLine = vmdkContentLine.Substring(vmdkContentLine.IndexOf("\"") + 1, vmdkContentLine.LastIndexOf("\"") - vmdkContentLine.IndexOf("\"") - 1);
                            parentFileName = parentFileInitLine;
                            parentFileInitLine = "parentFileNameHint=" + "\"" + parentFileInitLine + "\"";
                            // The parent path is cut down to its file name so the restored chain
                            // resolves inside the backup folder.
                            parentFileName = "parentFileNameHint=" + "\"" + Common.getFileName(parentFileName) + "\"";
                            needToRenameHeader = true;
                        }

                        vmdkContentLine = fileToParse.ReadLine();
                    }

                    // The first line after the marker is taken as the extent line, and its quoted
                    // name is the data file.
                    headerInitLine = fileToParse.ReadLine();
                    fileToParse.Close();

                    if (needToRenameHeader)
                    {
                        // The rewrite happens after fileToParse is closed, because ReplaceString
                        // reopens the same file.
                        Common.ReplaceString(ESXTool.sBackupPath + @"\" + Common.getFileName(Conversions.ToString(snapshotList[i])), parentFileInitLine, parentFileName);
                    }

                    if (ESXTool.abortCheck)
                    {
                        return;
                    }
                    else
                    {
                        // Get datafile path and name
                        headerInitLine = headerInitLine.Substring(headerInitLine.IndexOf("\"") + 1, headerInitLine.LastIndexOf("\"") - headerInitLine.IndexOf("\"") - 1);
                        // Download the file as binary for VMDK's
                        // Check filename has no invalid chars (vSphere strange behaviour!)
                        Common.CheckName(new[] { vcFqdn, ESXTool.sDirectoryName, headerInitLine, ESXTool.sDatacenter, ESXTool.sDatastoreDisk });
                        vmFullPath = "https://" + vcFqdn + "/folder/" + ESXTool.sDirectoryName + "/" + headerInitLine + "?dcPath=" + ESXTool.sDatacenter + "&dsName=" + ESXTool.sDatastoreDisk;
                        download_Http_File(vmFullPath, localFilePath(headerInitLine));
                        ESXTool.dsXML.Tables[ESXTool.cli_vmname].Rows.Add(new[] { headerInitLine, ESXTool.sDatastoreDisk, ESXTool.sDatacenter });
                    }
                }
            }
            tkKeepAlive.Abort();
        }

        /// <summary>
        /// Polls the task every 2 seconds until it reports "success". It returns false with error
        /// 17 on "error". Any other state keeps the loop going.
        /// </summary>
        private static bool waitForSnapTask(VimApi.ManagedObjectReference _snapTaskMor, string operation)
        {
            int i = 0;
            Log.log_snapshot(i, operation);
            System.Threading.Thread.Sleep(1000);
            string state = ESXTool.cb.getServiceUtil().GetDynamicProperty(_snapTaskMor, "info.state").ToString();
            while (state != "success")
            {
                i = Conversions.ToInteger(ESXTool.cb.getServiceUtil().GetDynamicProperty(_snapTaskMor, "info.progress"));
                Log.log_snapshot(i, operation);
                System.Threading.Thread.Sleep(2000);
                state = ESXTool.cb.getServiceUtil().GetDynamicProperty(_snapTaskMor, "info.state").ToString();
                if (state == "error")
                {
                    Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_SNAPSHOT);
                    ESXTool.iErrorType = ESXTool.ERR_SNAPSHOT;
                    return false;
                }
                if (state == "queued")
                {
                    Log.log_operation("snapshot queued");
                }
            }
            Log.log_snapshot(100, operation);
            return true;
        }

        public static void VirtualMachineBackup()
        {
            string sVCVersion;
            string sVMVersion;
            string sSnapshotName;
            string sSnapshotDescription;
            int iBackupToDelete;
            // The timestamp folder name matches the "????????-??????" pattern that
            // deleteOldBackups looks for.
            ESXTool.sBackupPath = ESXTool.cli_localpath + @"\" + ESXTool.cli_vmname + @"\" + DateTime.Now.ToString("yyyyMMdd-HHmmss");
            Log.log_operation(ESXTool.ESX_OP_VMNAMEPATH + "|" + ESXTool.cli_vmname + "|" + ESXTool.sBackupPath);

            // The manifest holds two tables: "<vm>_info" with one Server/VirtualMachine row, and
            // "<vm>" with one row per downloaded file.
            ESXTool.dsXML.DataSetName = "UraniumBackup";
            ESXTool.dsXML.Tables.Add(ESXTool.cli_vmname + "_info");
            ESXTool.dsXML.Tables[ESXTool.cli_vmname + "_info"].Columns.Add("Server");
            ESXTool.dsXML.Tables[ESXTool.cli_vmname + "_info"].Columns.Add("VirtualMachine");
            ESXTool.dsXML.Tables.Add(ESXTool.cli_vmname);
            ESXTool.dsXML.Tables[ESXTool.cli_vmname].Columns.Add("FileName");
            ESXTool.dsXML.Tables[ESXTool.cli_vmname].Columns.Add("Datastore");
            ESXTool.dsXML.Tables[ESXTool.cli_vmname].Columns.Add("Datacenter");

            VimApi.ManagedObjectReference _snapTaskMor = null;
            sSnapshotName = "UraniumBackup";
            sSnapshotDescription = "Temporary Snaphost for Backup";

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_CONNECTING + "|" + ESXTool.cli_url.Host);

            try
            {
                ESXTool.cb.connect();
            }
            catch (Exception ex)
            {
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_CONNECTION);
                ESXTool.iErrorType = ESXTool.ERR_CONNECTION;
                return;
            }

            sVCVersion = ESXTool.cb.getConnection()._sic.about.fullName;

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_CONNECTED + "|" + ESXTool.cli_url.Host + "|" + sVCVersion);

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_SEARCHINGVM + "|" + ESXTool.cli_vmname);
            var _vmMor = ESXTool.cb.getServiceUtil().GetDecendentMoRef(null, "VirtualMachine", ESXTool.cli_vmname);
            sVMVersion = string.Empty;

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            if (_vmMor == null)
            {
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_VMNOTFOUND + "|" + ESXTool.cli_vmname);
                ESXTool.iErrorType = ESXTool.ERR_VMNOTFOUND;
                return;
            }

            sVMVersion = ESXTool.cb.getServiceUtil().GetDynamicProperty(_vmMor, "config.version").ToString();
            Log.log_operation(ESXTool.ESX_OP_VMFOUND + "|" + ESXTool.cli_vmname + "|" + sVMVersion);

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DELETINGURSNAP + "|" + sSnapshotName);

            // Leftover "UraniumBackup" snapshots are removed first. Only the first root and then
            // the first child at each level down are checked.
            var _snap = (VimApi.VirtualMachineSnapshotInfo)ESXTool.cb.getServiceUtil().GetDynamicProperty(_vmMor, "snapshot");

            if (_snap != null)
            {
                // delete snapshots
                if (_snap.rootSnapshotList[0].name == "UraniumBackup")
                {
                    _snapTaskMor = ESXTool.cb.getConnection()._service.RemoveSnapshot_Task(_snap.rootSnapshotList[0].snapshot, false);
                    if (!waitForSnapTask(_snapTaskMor, "delete"))
                    {
                        return;
                    }
                }

                // childSnapshots[0] is read from the tree fetched earlier, even after that node
                // has been deleted above.
                for (VimApi.VirtualMachineSnapshotTree[] childSnapshots = _snap.rootSnapshotList[0].childSnapshotList; childSnapshots != null; childSnapshots = childSnapshots[0].childSnapshotList)
                {
                    if (childSnapshots[0].name == "UraniumBackup")
                    {
                        _snapTaskMor = ESXTool.cb.getConnection()._service.RemoveSnapshot_Task(childSnapshots[0].snapshot, false);
                        if (!waitForSnapTask(_snapTaskMor, "delete"))
                        {
                            return;
                        }
                    }
                }
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_URSNAPDELETED + "|" + sSnapshotName);

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_CREATINGVMDIR);
            System.IO.Directory.CreateDirectory(ESXTool.sBackupPath);


            // From here on the new folder exists, and the flag marks it for the caller to handle.
            ESXTool.eraseBackupDir = true;

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            try
            {
                downloadVmConfigFiles(_vmMor);
            }
            catch (Exception ex)
            {
                // Error 16, set by CheckName, is kept. Any other failure becomes 6.
                if (ESXTool.iErrorType != 16)
                {
                    ESXTool.iErrorType = ESXTool.ERR_DOWNLOADCONFIG;
                }
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.iErrorType + "|" + ex.Message);
                return;
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DLCONFFILESDONE);

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_CREATINGTEMPSNAP);
            // The snapshot is created with memory=false and quiesce=true.
            _snapTaskMor = ESXTool.cb.getConnection()._service.CreateSnapshot_Task(_vmMor, sSnapshotName, sSnapshotDescription, false, true);

            if (!waitForSnapTask(_snapTaskMor, "create"))
            {
                return;
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_TEMPSNAPCREATED);
            // snapMor is the snapshot created here, and downloadVmDiskFiles uses it to pick which
            // snapshot's files to take from index 1 onward.
            ESXTool.snapMor = (VimApi.ManagedObjectReference)ESXTool.cb.getServiceUtil().GetDynamicProperty(_snapTaskMor, "info.result");

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            try
            {
                downloadVmDiskFiles(_vmMor);
            }
            catch (Exception ex)
            {

                if (ESXTool.iErrorType != 16)
                {
                    ESXTool.iErrorType = ESXTool.ERR_DOWNLOADDISK;
                }
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.iErrorType + "|" + ex.Message);
                return;
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DLVMFILESDONE);

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DELTEMPSNAP);
            _snapTaskMor = ESXTool.cb.getConnection()._service.RemoveSnapshot_Task(ESXTool.snapMor, false);
            if (!waitForSnapTask(_snapTaskMor, "delete"))
            {
                return;
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_TEMPSNAPDELETED);

            // Disconnect from the ESXi/vCenter host.
            // Disconnect operation needs to be done after snapshot deletion to avoid ESXi error
            // on old versions (with ESX 3.x API 2.5).            

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DISCONNECTING + "|" + ESXTool.cli_url.Host);

            try
            {
                ESXTool.cb.disConnect();
            }
            catch (Exception ex)
            {
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            // If the "keep" option is empty, only one backup is kept.
            iBackupToDelete = !string.IsNullOrEmpty(ESXTool.cb.get_option("keep")) ? System.Convert.ToInt32(ESXTool.cb.get_option("keep")) : 1;
            try
            {
                deleteOldBackups(iBackupToDelete);
            }
            catch (Exception ex)
            {
                // If there's an error deleting directories, log it and continue.
                Log.log_operation("WARNING: Error while deleting old backups!" + Constants.vbCrLf + ex.Message);
            }

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_DELOLDBACK + "|" + iBackupToDelete.ToString());

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            ESXTool.dsXML.Tables[ESXTool.cli_vmname + "_info"].Rows.Add(sVCVersion, sVMVersion);
            // The manifest is written last. Its presence marks the folder as a complete backup for
            // deleteOldBackups.
            ESXTool.dsXML.WriteXml(ESXTool.sBackupPath + @"\UraniumBackup_" + ESXTool.cli_vmname + ".xml");

            // Check if the operation has been aborted.
            if (ESXTool.abortCheck)
            {
                return;
            }

            // Entries are appended as "vm>path;".
            ESXTool.logVMFolders = ESXTool.logVMFolders + ESXTool.cli_vmname + ">" + ESXTool.sBackupPath + ";";

        }
    }
}
