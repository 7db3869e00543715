/*
 * Restores a virtual machine from a local backup folder onto an ESX host or vCenter server, driven
 * by VirtualMachineRestore. First it makes HTTP checks: the VM folder must not already exist,
 * exactly one backup XML must be present, and the hardware version must fit. It then reads the
 * server type, creates the VM directory on the datastore through the web object browser, and PUTs
 * each file listed in the XML. Last, it connects through the VimApi client, finds the datacenter
 * and the compute resource holding the host, and registers the .vmx. Failures set
 * ESXTool.iErrorType and log a line before returning early, and ESXTool.abortCheck is polled
 * between steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;
using VimApi;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PrireVan
{
    public class Restore
    {
        /// <summary>
        /// A new timer is made for each uploaded file and disposed after that file, whether the
        /// upload succeeded or failed.
        /// </summary>
        static System.Threading.Timer _progressTimer;
        /// <summary>
        /// One callback is shared by every timer; it only raises writePercent, and the upload loop
        /// does the printing.
        /// </summary>
        static TimerCallback _TimerCallBack = new
            System.Threading.TimerCallback(timerTick);

        /// <summary>
        /// VirtualMachineRestore sets this from the server's apiType before calling fileManager; if
        /// the apiType matches neither check, the value is left as it was, which is empty on first
        /// use.
        /// </summary>
        static string str_serverType = String.Empty;
        /// <summary>
        /// Set from the timer thread and cleared by the upload loop, so a progress line is printed
        /// about every 2 seconds instead of once per 4096-byte chunk.
        /// </summary>
        public static bool writePercent = false;

        public Restore()
        {
        }

        private static void timerTick(Object state)
        {
            writePercent = true;
        }

        /// <summary>
        /// Calls a file manager method in two requests. A GET of the method page yields any session
        /// nonce, then a form POST sends the nonce, the datastore path and the datacenter. Both
        /// requests share one cookie container, so the POST runs in the session the nonce came
        /// from. str_serverType must be set first, because it chooses the moid.
        /// </summary>
        public static void fileManager(string filepath, string datastore, string datacenter, string method)
        {
            CookieContainer cookieJar;
            string sData, sParam;
            StreamReader stSource;
            StreamWriter stDest;
            string sAuth, url;
            HttpWebRequest oRequest;
            WebResponse response;
            string moid = string.Empty;

            if (str_serverType == "ESX")
            {
                moid = "ha%2dnfc%2dfile%2dmanager";
            }
            else if (str_serverType == "vCenter")
            {
                moid = "FileManager";
            }

            url = ESXTool.cb.get_option("url").Replace("sdk", "mob") +
                  "/?moid=" + moid +
                  "&method=" + method;
            oRequest = (HttpWebRequest)WebRequest.Create(url);
            oRequest.Credentials = new NetworkCredential(ESXTool.cli_username,
                                                         ESXTool.cli_password);
            cookieJar = new CookieContainer();
            oRequest.CookieContainer = cookieJar;

            response = oRequest.GetResponse();
            stSource = new System.IO.StreamReader(response.GetResponseStream());
            sData = stSource.ReadToEnd();
            stSource.Close();
            // If the page has no nonce, sAuth stays empty and the POST carries only the name and
            // datacenter fields.
            sAuth = String.Empty;

            // The first Substring keeps the 20-character field name itself. The value is read as
            // 36 characters starting 43 characters after the start of that name, so this relies on
            // a fixed layout of the page markup.
            if (sData.Contains("vmware-session-nonce"))
            {
                sAuth =
                sData.Substring(sData.IndexOf("vmware-session-nonce"), 20) + "=" +
                sData.Substring(sData.IndexOf("vmware-session-nonce") + 43, 36) + "&";
            }

            oRequest.GetResponse().Close();
            response.Close();

            // file manager
            oRequest = (HttpWebRequest)WebRequest.Create(url);
            oRequest.CookieContainer = cookieJar;
            oRequest.Credentials = new NetworkCredential(ESXTool.cli_username,
                                                        ESXTool.cli_password);
            oRequest.ContentType = "application/x-www-form-urlencoded";
            oRequest.Method = "POST";

            // The name is sent as "[datastore] filepath", with the brackets form-encoded, which is
            // the same path form used later for RegisterVM_Task. The datacenter is wrapped in an
            // encoded datacenter element whose type is Datacenter.
            sParam = sAuth +
                     "name=%5B" + datastore + "%5D+" + filepath +
                     "&datacenter=%3Cdatacenter+type%3D%22Datacenter%22%3E" + datacenter +
                     "%3C%2Fdatacenter%3E" +
                     "%0D%0A";
            // The writer is closed before GetResponse so that the whole form body has been sent
            // when the server answers.
            stDest = new StreamWriter(oRequest.GetRequestStream());
            stDest.Write(sParam);
            stDest.Close();
            oRequest.GetResponse();
            stDest.Close();
            oRequest.GetResponse().Close();
        }

        /// <summary>
        /// Provides local information metadata about the server instance
        /// </summary>
        /// <param name="info">Can be apiType or version</param>
        /// <returns></returns>
        public static string getContentAbout(string info)
        {
            string sData, sReturn;
            StreamReader stSource;
            string url;
            HttpWebRequest oRequest;
            WebResponse response;

            // Reads the ServiceInstance's content.about data page from the object browser, using
            // the same "sdk" to "mob" swap as fileManager.
            url = ESXTool.cb.get_option("url").Replace("sdk", "mob") +
                  "/?moid=ServiceInstance&doPath=content%2eabout";
            oRequest = (HttpWebRequest)WebRequest.Create(url);
            oRequest.Credentials = new NetworkCredential(ESXTool.cli_username,
                                                         ESXTool.cli_password);

            response = oRequest.GetResponse();
            stSource = new System.IO.StreamReader(response.GetResponseStream());

            sData = stSource.ReadToEnd();
            stSource.Close();
            // Returns the text between the opening and closing tag. For info "version" (7
            // characters), the start skips 7 + 2 = 9 characters, the length of "<version>". If the
            // tags are missing, the computed length is negative and Substring throws.
            sReturn = sData.Substring(sData.IndexOf("<" + info + ">") + info.Length + 2,
                                      sData.IndexOf("</" + info + ">") - sData.IndexOf("<" + info + ">") - info.Length - 2);
            oRequest.GetResponse().Close();
            response.Close();
            return sReturn;
        }

        /// <summary>
        /// Open the conection with the server, for this we use another Http header. We need this for
        /// authentication
        /// </summary>
        /// <param name="remotePath"></param>
        public static void preAuth_request(string remotePath)
        {
            HttpWebRequest myRequest;

            // A HEAD request with a 10-second timeout. GetResponse throws a WebException on an
            // error status or timeout, and callers use that throw as the answer: at the first
            // check, success means the VM folder already exists, and at the second, a throw means
            // authentication failed.
            myRequest = (HttpWebRequest)WebRequest.Create(remotePath);
            myRequest.Credentials = new NetworkCredential(ESXTool.cli_username,
                                                          ESXTool.cli_password);
            myRequest.PreAuthenticate = true;
            myRequest.UserAgent = "Upload Test";
            myRequest.Method = "HEAD";
            myRequest.Timeout = 10000;
            myRequest.GetResponse().Close();
        }
        
        /// <summary>
        ///  Here we establish the connection and decide the amount of bytes we are going to use 
        ///  in each transfer. We replicate the protocol algorithm.
        /// </summary>
        /// <param name="localFile"></param>
        /// <param name="uploadUrl"></param>
        public static void Upload_Http_File(string localFile, string uploadUrl)
        {
            HttpWebRequest myRequest;
            // The file stays open for the whole transfer and is closed on both the normal path and
            // the abort path.
            FileStream fileStream = new FileStream(localFile,
                                                   FileMode.Open, FileAccess.Read);
            byte[] buffer;
            int bytesRead;
            Stream requestStream;

            myRequest = (HttpWebRequest)
            HttpWebRequest.Create(uploadUrl);
            myRequest.Method = "PUT";
            myRequest.Credentials = new NetworkCredential(ESXTool.cli_username,
                                                          ESXTool.cli_password);
            // With write buffering off, the body streams straight to the connection instead of
            // being held in memory, which is why ContentLength has to be known before
            // GetRequestStream.
            myRequest.AllowWriteStreamBuffering = false;
            
            // This property ensures that the http header will be sent with the appropiate size of data
            // it is going to be transfered
            myRequest.ContentLength = fileStream.Length;
            myRequest.PreAuthenticate = true;
            // 172,800,000 ms is 48 hours, so very large files are not cut off by the request
            // timeout.
            myRequest.Timeout = 172800000;
            requestStream = myRequest.GetRequestStream();

            buffer = new byte[4096];
            // The first chunk is read before the loop so that the while condition has a byte count
            // to test; an empty file skips the loop entirely.
            bytesRead = fileStream.Read(buffer, 0, buffer.Length);

            // The total is set before the first progress line, so that line shows 0% of the file
            // size, as long as iBytesUploaded was reset by the previous file.
            Log.calcTotalBytesUpload(localFile);
            Log.log_files_restore(localFile);
            while (bytesRead > 0)
            {
                // On abort, both streams are closed and the method returns without reading the
                // response; any close error is cleared and ignored.
                if (ESXTool.abortCheck)
                {
                    try
                    {
                        fileStream.Close();
                        requestStream.Close();
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }
                    return;
                }

                // The counter is advanced before each write. For a 10,000-byte file the chunks are
                // 4,096, 4,096 and 1,808, which ends at 10,000, or 100%.
                Log.iBytesUploaded += bytesRead;
                requestStream.Write(buffer, 0, bytesRead);
                bytesRead = fileStream.Read(buffer, 0, buffer.Length);

                if (writePercent)
                {
                    Log.log_files_restore(localFile);
                    writePercent = false;
                }
            }

            // bytesRead is 0 when the loop ends, so this adds nothing, and the final line reports
            // the full count.
            Log.iBytesUploaded += bytesRead;
            Log.log_files_restore(localFile);
            // Resetting here makes the next file's percentages start from zero.
            Log.iBytesUploaded = 0;

            fileStream.Close();
            requestStream.Close();
            // Reading the response completes the PUT; an error status throws, and
            // VirtualMachineRestore reports that as ERR_RESTORINGVM.
            myRequest.GetResponse().Close();
        }

        public static void VirtualMachineRestore()
        {
            ManagedObjectReference resourcePool;
            ArrayList computeRes;
            ManagedObjectReference hostFolder, hostSystem, entity;
            ManagedObjectReference morefolderVM, moref_vmo, registerTask;

            string strURL, hsName, cli_VMXPath;
            string[] alFiles;
            string convURL;

            cli_VMXPath = String.Empty;
            convURL = ESXTool.cli_url.ToString().Replace("sdk", "folder");

            // With no datacenter given, the host-level default name "ha-datacenter" is used.
            if (string.IsNullOrEmpty(ESXTool.cli_datacenter))
                ESXTool.cli_datacenter = "ha-datacenter";

            try
            {
                // Any exception from the name check, whatever its cause, is reported as
                // ERR_NOTVALIDCHARACTERS.
                Common.CheckName(new string[] { convURL, ESXTool.cli_datastore, ESXTool.cli_datacenter, ESXTool.cli_vmname });
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ESXTool.iErrorType = ESXTool.ERR_NOTVALIDCHARACTERS;
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.iErrorType + "|" +
                                  ex.Message);
                ProjectData.ClearProjectError();
                return;
            }

            Log.log_operation(ESXTool.ESX_OP_VERVMEXISTS + "|" + ESXTool.cli_vmname);

            // Comprovar si existe la maquina
            try
            {
                // The logic is inverted: if the HEAD request succeeds, the VM folder already
                // exists and the restore stops; if it throws, the code goes on.
                preAuth_request(convURL + "/" + ESXTool.cli_vmname +
                                "?dcPath=" + ESXTool.cli_datacenter +
                                "&dsName=" + ESXTool.cli_datastore);
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_VMEXISTS + "|" +
                                  ESXTool.cli_vmname);
                ESXTool.iErrorType = ESXTool.ERR_VMEXISTS;
                return;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Log.log_operation(ESXTool.ESX_OP_VERVMOK);
                ProjectData.ClearProjectError();
            }

            // Comprovar si existe el backup
            if (!Directory.Exists(ESXTool.cli_localpath))
            {
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_PATHNOTFOUND + "|" +
                                  ESXTool.cli_localpath);
                ESXTool.iErrorType = ESXTool.ERR_PATHNOTFOUND;
                return;
            }

            // Exactly one file matching the backup XML pattern must be present; zero or several
            // matches stop with ERR_XMLNOTFOUND.
            alFiles = Directory.GetFiles(ESXTool.cli_localpath, "UraniumBackup*.xml");
            if (alFiles.Length != 1)
            {
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_XMLNOTFOUND);
                ESXTool.iErrorType = ESXTool.ERR_XMLNOTFOUND;
                return;
            }

            // Cargar fichero XML del directorio
            ESXTool.dsXML.ReadXml(alFiles[0]);

            // Comprovación de la versión del host VMware ESX
            if (Array.IndexOf(ESXTool.sVMHVersion, ESXTool.dsXML.Tables[0].Rows[0][1].ToString().Substring(5, 1)) >
                Array.IndexOf(ESXTool.sESXVersion, getContentAbout("version").Substring(0, 1)))
            {
                // Reached when the character at index 5 of table 0, row 0, column 1 ranks higher
                // in sVMHVersion than the first character of the server version ranks in
                // sESXVersion. A character not found in either array gives -1, so an unknown
                // backup value never fails the check, and the index used here is always 0 or more.
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_VMNOTCOMPATIBLE + "|" +
                                  ESXTool.sESXVersion[Array.IndexOf(ESXTool.sVMHVersion,
                                  ESXTool.dsXML.Tables[0].Rows[0][1].ToString().Substring(5, 1))]);
                ESXTool.iErrorType = ESXTool.ERR_VMNOTCOMPATIBLE;
                return;
            }

            // Comprovar tipo de servidor
            hsName = getContentAbout("apiType");
            // The apiType decides which moid fileManager uses for the object browser.
            if (hsName.Contains("HostAgent"))
                str_serverType = "ESX";
            else if (hsName.Contains("VirtualCenter"))
                str_serverType = "vCenter";

            // An abort returns at once, without setting iErrorType or logging; the same check
            // repeats between the later steps.
            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_MAKINGSERVERDIR);

            // Generar el fichero remoto para backup
            try
            {
                // Creates the folder named after the VM on the target datastore. This call passes
                // cli_datacenter_value, while the HTTP file URLs use cli_datacenter.
                fileManager(ESXTool.cli_vmname, ESXTool.cli_datastore, ESXTool.cli_datacenter_value, "makeDirectory");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_MAKINGDIR + "|" +
                                  ex.Message);
                ESXTool.iErrorType = ESXTool.ERR_MAKINGDIR;
                ProjectData.ClearProjectError();
                return;
            }

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_SERVERDIRCREATED);

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_RESTORINGVM + "|" + ESXTool.dsXML.Tables[1].TableName + "|" +
                              ESXTool.cli_vmname);
            try
            {
                // The second HEAD is expected to succeed now that the folder exists; only after
                // that is eraseRestoreDir set, and a failure here is reported as
                // ERR_AUTHENTICATION.
                preAuth_request(convURL + "/" + ESXTool.cli_vmname +
                                          "?dcPath=" + ESXTool.cli_datacenter +
                                          "&dsName=" + ESXTool.cli_datastore);
                ESXTool.eraseRestoreDir = true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_AUTHENTICATION + "|" +
                                  ex.Message);
                ESXTool.iErrorType = ESXTool.ERR_AUTHENTICATION;
                ProjectData.ClearProjectError();
                return;
            }

            IEnumerator files = null;
            try
            {
                // Each row of table 1 names one backup file; its FileName column is read through
                // late binding to the row's Item indexer.
                files = ESXTool.dsXML.Tables[1].Rows.GetEnumerator();
                while (files.MoveNext())
                {
                    object item = RuntimeHelpers.GetObjectValue(files.Current);
                    if (ESXTool.abortCheck)
                        break;

                    strURL = ESXTool.cli_localpath + "\\" + RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(item,
                                                                                  null, "item", new object[] { "FileName" }, null, null, null));

                    // The last listed file ending in "vmx" is kept for registration; if none
                    // matches, cli_VMXPath stays empty.
                    if (strURL.EndsWith("vmx"))
                    {
                        cli_VMXPath = strURL;
                    }
                    // Each file goes to convURL/vmname/filename, with the same dcPath and dsName
                    // query used for the folder checks.
                    hsName = convURL + "/" + ESXTool.cli_vmname + "/" +
                        Path.GetFileName(strURL) +
                        "?dcPath=" + ESXTool.cli_datacenter +
                        "&dsName=" + ESXTool.cli_datastore;

                    try
                    {
                        // The first tick comes after 2,000 ms, then every 2,000 ms, until the
                        // timer is disposed after this file.
                        _progressTimer = new System.Threading.Timer(_TimerCallBack,
                                                                    null, 2000, 2000);
                        Upload_Http_File(strURL, hsName);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_RESTORINGVM + "|" +
                                          ex.Message);
                        ESXTool.iErrorType = ESXTool.ERR_RESTORINGVM;
                        ProjectData.ClearProjectError();
                        // The timer is disposed before the early return so that it stops raising
                        // writePercent.
                        _progressTimer.Dispose();
                        return;
                    }
                    _progressTimer.Dispose();
                }
            }
            finally
            {
                // The finally block disposes the row enumerator only if it implements IDisposable,
                // whether the loop ended, broke on abort or returned.
                IDisposable disposable = files as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_VMRESTOREDOK);

            /*DC vm*/
            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_CONNECTING + "|" + ESXTool.cli_url.Host);
            try
            {
                // From here on, the SDK connection held by ESXTool.cb replaces the plain HTTP
                // requests.
                ESXTool.cb.connect();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_CONNECTION);
                ESXTool.iErrorType = ESXTool.ERR_CONNECTION;
                ProjectData.ClearProjectError();
                return;
            }

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_CONNECTED + "|" + ESXTool.cli_url.Host);

            /*Datacenter Connection*/
            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_SEARCHINGDC + "|" + ESXTool.cli_datacenter);
            // A null root searches from the top of the inventory for a Datacenter with this name;
            // a null result disconnects and stops with ERR_DCNOTFOUND.
            moref_vmo = ESXTool.cb.getServiceUtil().GetDecendentMoRef(null, "Datacenter",
                                                                      ESXTool.cli_datacenter);
              if (moref_vmo == null)
              {
                  Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_DCNOTFOUND + "|" +
                                    ESXTool.cli_datacenter);
                  ESXTool.iErrorType = ESXTool.ERR_DCNOTFOUND;
                  ESXTool.cb.disConnect();
                  return;
              }

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_DCFOUND + "|" + ESXTool.cli_datacenter);

            //Getting all the Host Off the Datacenter DC, Geting the HostFolder, and all the hosts
            if (ESXTool.abortCheck)
                return;

            hostFolder = ESXTool.cb.getServiceUtil().GetMoRefProp(moref_vmo,
                                                                  "hostFolder");
            computeRes = ESXTool.cb.getServiceUtil().GetDecendentMoRefs(hostFolder,
                                                                        "ComputeResource",
                                                                        null);

            // The "hostsystem" option must contain at least one '|', because the element after the
            // first '|' is taken as the host's reference value.
            string[] host1 = ESXTool.cb.get_option("hostsystem").Split('|');
            ESXTool.cli_localhost = host1[1];

            // A non-empty value builds the HostSystem reference directly; an empty one falls back
            // to the first HostSystem found under the datacenter.
            if (ESXTool.cli_localhost != string.Empty)
            {
                entity = new ManagedObjectReference();
                entity.type = "HostSystem";
                entity.Value = ESXTool.cli_localhost;
            }
            else
            {
                entity = ESXTool.cb.getServiceUtil().GetFirstDecendentMoRef(moref_vmo,
                                                                            "HostSystem");
            }

            hostSystem = null;
            // The host is matched by its name, compared against the name of each host listed by
            // every compute resource under the host folder.
            string nameHost1 = Conversions.ToString(ESXTool.cb.getServiceUtil().GetDynamicProperty(entity, "name"));

            for (int i = 0; i <= computeRes.Count - 1; i++)
            {
                ManagedObjectReference[] pHosts = (ManagedObjectReference[])ESXTool.cb.getServiceUtil().GetDynamicProperty((ManagedObjectReference)computeRes[i], "host");
                if (pHosts != null && pHosts.Length > 0)
                {
                    for (int j = 0; j <= unchecked(pHosts.Length) - 1; j++)
                    {
                        string sruta = Conversions.ToString(ESXTool.cb.getServiceUtil().GetDynamicProperty(pHosts[j], "name"));
                        if (sruta.Equals(nameHost1))
                        {
                            // This keeps the ComputeResource, not the host, because the
                            // resourcePool read next is a ComputeResource property.
                            hostSystem = (ManagedObjectReference)computeRes[i];
                            // Pushing both counters past their bounds ends both loops after the
                            // first match; if nothing matches, hostSystem stays null.
                            i = computeRes.Count + 1;
                            j = unchecked(pHosts.Length) + 1;
                        }
                    }
                }
            }

            //End Get all the Host Off the Datacenter DC
            //Getting the resource pool of the Host
            resourcePool = ESXTool.cb.getServiceUtil().GetMoRefProp(hostSystem,
                                                                    "resourcePool");
            //Get the default vmfolder of the Datacenter
            morefolderVM = ESXTool.cb.getServiceUtil().GetMoRefProp(moref_vmo,
                                                                    "vmFolder");
            //Register The Virtual Machine

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_REGVM + "|" + ESXTool.cli_vmname);
            // Registers the uploaded .vmx at "[datastore] vmname/file.vmx" in the datacenter's VM
            // folder, as a normal VM rather than a template, in the chosen resource pool, with no
            // host given.
            registerTask = ESXTool.cb.getConnection()._service.RegisterVM_Task(morefolderVM,
                                                                                "[" + ESXTool.cli_datastore + "] " + ESXTool.cli_vmname + "/" + Path.GetFileName(cli_VMXPath)
                                                                                                                                               , ESXTool.cli_vmname, false,
                                                                                resourcePool, null);
            // Blocks until the registration task ends before logging it as done.
            ESXTool.cb.getServiceUtil().WaitForTask(registerTask);
            //End register the vitual machine

            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_REGVMDONE + "|" + ESXTool.cli_vmname);
            // End DC vm
            if (ESXTool.abortCheck)
                return;

            Log.log_operation(ESXTool.ESX_OP_DISCONNECTING + "|" + ESXTool.cli_url.Host);
            try
            {
                // Any error during disconnect is cleared and ignored, since the restore has
                // already finished.
                ESXTool.cb.disConnect();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }
    }
}
