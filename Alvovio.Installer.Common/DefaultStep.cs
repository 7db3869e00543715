/*
 * DefaultStep is an installer wizard step that works out locale-specific welcome and license page
 * paths under the VPI process directory. It also writes a finish page, taken from embedded
 * resources, into the temp folder, and records each path in a one-row table of its page
 * repository. The path helpers rely on the process directory and page repository that the
 * constructor sets up. Other public methods run discovery on the local host, mark product
 * solutions and options as installed when the host tables list them, and show warnings from the
 * VPI proxy. ResourceInfo looks up localized strings.
 */
using System;
using System.Text;
using System.Data;
using CCCommonInterfaces;
using VPIProxy;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Net;
using System.Collections;
using Alvovio.CCF.Utils;

namespace Alvovio.Installer.Common
{
	class DefaultStep : CStep 
	{
        /// <summary>
        /// Fallback folder name, used when no folder exists for the current locale's three-letter
        /// name.
        /// </summary>
        private const string defaultLocale = "enu";
        private const string licenseFile = "LICENSE.HTM";
        private const string welcomeFileForInstall = "InstallWelcome.html";
        private const string welcomeFileForUninstall = "UnInstallWelcome.html";
        private const string finishFileForInstall = "InstallFinish.html";
        private const string finishFileForUninstall = "UnInstallFinish.html";
        /// <summary>
        /// After the constructor this ends in a backslash, so folder and file names can be appended
        /// directly.
        /// </summary>
        private string vpiProcessDir;
        private VPIRep vpiRepository;
        /// <summary>
        /// Same object as m_dsStepRep, held with its concrete type so the WelcomeFile, LicenseFile,
        /// FinishFile and Workflow tables can be reached.
        /// </summary>
        private DefaultStepRepository pageRepository;
        
        public DefaultStep()
		{
            this.vpiProxy = new CVPIProxy();
            this.m_dsStepRep = new DefaultStepRepository();
            pageRepository = this.m_dsStepRep as DefaultStepRepository;
            this.vpiProxy.getVPIProcessDir(ref this.vpiProcessDir);
            // Adds a trailing backslash when missing, e.g. "C:\Proc" becomes "C:\Proc\" and
            // "C:\Proc\" is unchanged. For an empty string LastIndexOf gives -1, which equals
            // Length - 1, so nothing is appended.
            if (vpiProcessDir.LastIndexOf('\\') != (vpiProcessDir.Length - 1))
            {
                vpiProcessDir = vpiProcessDir + @"\";
            }
            DataSet dsDataSet = null;
            // GetDataRW fills the DataSet through the ref argument; the as-cast gives null if it
            // is not a VPIRep.
            this.vpiProxy.GetDataRW(ref dsDataSet);
            this.vpiRepository = dsDataSet as VPIRep;            
		}

        CVPIProxy vpiProxy;
        /// <summary>
        /// Method to find the Name of the Welcome Page depend upon the Install Mode and Product Prefix.
        /// </summary>
        private string GetWelcomeFileName()
        {
            string fileName = "";
            int InstallMode = this.vpiProxy.getInstallMode();
            // Install and reinstall share the install welcome page and uninstall gets its own. Any
            // other mode, upgrade included, leaves fileName empty, so only the prefix is returned.
            if ((InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_INSTALL) ||
                InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_REINSTALL)
            {
                fileName = DefaultStep.welcomeFileForInstall;
            }
            else if (InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_UNINSTALL)
            {
                fileName = DefaultStep.welcomeFileForUninstall;
            }
            return GetProductPrefix() + fileName;
        }

        /// <summary>
        /// Method to find the Locale Folder Name depending upon the Locale and Directory Availability
        /// </summary>
        private string GetLocaleFolderName()
        {
            // The LCID maps to a three-letter Windows language name, e.g. 1033 gives "ENU". That
            // name is used as a folder name under the process directory.
            CultureInfo oCultureInfo = new CultureInfo(base.GetLCID());
            string folderName = oCultureInfo.ThreeLetterWindowsLanguageName;
            DirectoryInfo oDirectoryInfo =new DirectoryInfo(this.vpiProcessDir + folderName);
            if (!oDirectoryInfo.Exists)
            {
                folderName = defaultLocale;
            }
            return folderName;
        }
        /// <summary>
        /// This method returns the Product Name Prefix to be used by File Accessing Methods
        /// </summary>
        private string GetProductPrefix()
        {
            string productPrefix = "";
            // The prefix comes from the first Workflow row only. An empty table gives an empty
            // prefix, so file and resource names are used without one.
            if (pageRepository.Workflow.Count > 0)
            {
                productPrefix = pageRepository.Workflow[0].ProductPrefix;
            }
            return productPrefix;
        }
        /// <summary>
        /// This method loads the InstallWelcome.html or UninstallWelcome.html 
        /// file from respective Locale folder to the Repository.
        /// </summary>
        public void LoadWelcomeFile()
        {
            //File path of InstallWelcome.html or UninstallWelcome respective to locale 
            string filepath = vpiProcessDir + GetLocaleFolderName() + @"\" + GetWelcomeFileName();

            //to update FileCollection table records.
            if (pageRepository.WelcomeFile.Count > 0)
                pageRepository.WelcomeFile[0].FileName = filepath;
            //Add the WelcomeFile Name to PageRepository
            else
                pageRepository.WelcomeFile.AddWelcomeFileRow(filepath);

        }
        /// <summary>
        /// This method loads the LICENSE.HTM file from respective Locale folder to the Repository.
        /// </summary>
        public void LoadLicenseFile()
        {
            //File path of LICENSE.HTM respective to locale 
            string filepath = vpiProcessDir + GetLocaleFolderName() + @"\" + licenseFile;

            //Add the LicenseFile Name to PageRepository
            if (pageRepository.LicenseFile.Count > 0)
                pageRepository.LicenseFile[0].FileLocation = filepath;
            else
                pageRepository.LicenseFile.AddLicenseFileRow(filepath);

        }
        /// <summary>
        /// This method Create and loads the InstallFinish.html or UninstallFinish.html file and add 
        /// respective to the Page Repository.
        /// </summary>
        public void LoadFinishFile()
        {
            // Resources are read from the assembly of the solution plugin's type, under the base
            // name "Alvovio.Installer.Common.Resources".
            System.Resources.ResourceManager rManager = new System.Resources.ResourceManager("Alvovio.Installer.Common.Resources",
                       this.GetSolnPlugin().GetType().Assembly);
            // Get the Finish text from resource file
            string installFinishPageHTMLFileData = rManager.GetObject(GetProductPrefix()+"FinishForInstall").ToString();
            string uninstallFinishPageHTMLFileData = rManager.GetObject(GetProductPrefix()+"FinishForUninstall").ToString();

            int InstallMode = this.vpiProxy.getInstallMode();

            // Unlike the welcome page, upgrade also uses the install finish page here. Modes other
            // than these and uninstall write no file and leave FinishFile unchanged.
            if ((InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_INSTALL) ||
                (InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_UPGRADE) ||
                (InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_REINSTALL))
            {
                // GetTempPath ends with a separator, so with prefix "X" this gives
                // "...\Temp\XInstallFinish.html".
                string installFinishPageHTMLPath = (Path.GetTempPath() + GetProductPrefix()) + DefaultStep.finishFileForInstall;
                CreateFinishHTMLFile(installFinishPageHTMLFileData, installFinishPageHTMLPath);
            }
            else if (InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_UNINSTALL)
            {
                string uninstallFinishPageHTMLPath = (Path.GetTempPath() + GetProductPrefix()) + DefaultStep.finishFileForUninstall;
                CreateFinishHTMLFile(uninstallFinishPageHTMLFileData, uninstallFinishPageHTMLPath);
            }
        }

        /// <summary>
        /// This method Create file with the spcified content 
        /// </summary>
        /// <param name="finishFileContents">File Contents to be written </param>
        /// <param name="finishPageHTMLPath">File Path</param>
        private void CreateFinishHTMLFile(string finishFileContents, string finishPageHTMLPath)
        {
            // The file is written as UTF-16 (Encoding.Unicode) before its path is recorded.
            // Recording follows the same one-row overwrite rule as the other pages.
            FileOperationHelper.CreateFile(finishPageHTMLPath, finishFileContents, Encoding.Unicode);
            //to update FileCollection table records.
            if (pageRepository.FinishFile.Count > 0)
                pageRepository.FinishFile[0].FileName = finishPageHTMLPath;
            //Add the Finish Page Name to PageRepository
            else
                pageRepository.FinishFile.AddFinishFileRow(finishPageHTMLPath);
        }

        /// <summary>
        /// This Method is used by ModifyWarnIfNoDiscovery utility for performing Discovery only.
        /// </summary>
        public void ModifyModeDiscovery()
        {
            // The method name is used as the tag for entry, error and exit log lines.
            string strFunctionName = MethodInfo.GetCurrentMethod().Name;
            GetLogObject().LogFunctionEntry(strFunctionName);
            try
            {
                string localHostName = Dns.GetHostName();
                // The domain is passed as the fixed value "WORKGROUP", not looked up.
                string localDomainName = "WORKGROUP";

                string outputState = null;
                string outputProc = null;
                string outputMsg = null;
                string outMach = null;
                ArrayList outSol = null;
                ArrayList outOpt = null;

                // The status text is shown before the call to discoverNode. The out values from
                // that call are not read afterwards.
                GetGuiContainer().UpdateStatus(Strings.DiscoveryProgressStatus);
                vpiProxy.discoverNode(localHostName, localDomainName,
                    ref outputState, ref outMach, ref outSol, ref outOpt, ref outputProc, ref outputMsg);

                DataSet dsDataSet = null;
                vpiProxy.GetDataRW(ref dsDataSet);
            }
            catch (Exception e)
            {
                GetLogObject().LogError(strFunctionName, e.Message);
            }
            GetLogObject().LogFunctionExit(strFunctionName);
        }

        /// <summary>
        /// PreOptionSelection
        /// </summary>
        public void PreOptionSelection()
        {
            string strFunctionName = MethodInfo.GetCurrentMethod().Name;
            GetLogObject().LogFunctionEntry(strFunctionName);
            try
            {
            // A new proxy is created here; the data is fetched through GetDataRW as in the
            // constructor.
            CVPIProxy cVPI = new CVPIProxy();
            DataSet ds = null;
            cVPI.GetDataRW(ref ds);

            VPIRep vpi = ds as VPIRep;
            for (int i = 0; i < vpi.ProdSolutions.Count; i++)
            {
                VPIRep.ProdSolutionsRow psr = vpi.ProdSolutions[i];

                // Builds a list like ",'P1','P2'" from every parent solution ID. The list is the
                // same on each pass of the outer loop.
                StringBuilder psExclusionStr = new StringBuilder();
                foreach (VPIRep.ProdParentSolutionsRow ppsr in vpi.ProdParentSolutions)
                {
                    psExclusionStr.Append(",'"); psExclusionStr.Append(ppsr.ID); psExclusionStr.Append("'");
                }

                // Example: solution "S1" with parent "P1" gives "ID IN ('S1','P1')". The solution
                // is therefore marked installed if the host lists either its own ID or any parent
                // solution ID.
                string itemUninstallable = "ID IN ('" + psr.ID + "'" + psExclusionStr + ")";
                DataRow[] solutions = vpi.HostSolutions.Select(itemUninstallable);
                if (solutions.Length > 0)
                {
                    psr.IsInstalled = true;
                    // Only options of a solution found on the host are checked. Each one is marked
                    // installed when HostOptions has a row with its ID; the others keep their
                    // current flag.
                    string psSelectStr = "SolutionID = '" + psr.ID + "'";
                    DataRow[] solutionOptions = vpi.ProdOptions.Select(psSelectStr);
                    foreach (DataRow dr in solutionOptions)
                    {
                        VPIRep.ProdOptionsRow por = dr as VPIRep.ProdOptionsRow;
                        string poSelectStr = "ID = '" + por.ID + "'";
                        DataRow[] hostOptions = vpi.HostOptions.Select(poSelectStr);
                        if (hostOptions.Length > 0)
                            por.IsInstalled = true;

                    }
                }
            }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(strFunctionName, e.Message);
            }
            GetLogObject().LogFunctionExit(strFunctionName);
        }
        public void WarnIfNotAllClusterNodesSelected()
        {
            // Shows a warning with a single OK button whenever the proxy reports that not every
            // cluster node is selected.
            if (!vpiProxy.allClusterNodesSelected())
            {
                this.GetGuiContainer().ShowMessage(this, Strings.Warn_NotAllClusterNodesSelected, "",
                            CCCommonInterfaces.enumMSGFLAGS.MB_OK, CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON1, CCCommonInterfaces.enumMSGICON.MB_ICONWARNING,
                            "", null);
            }
        }
        public void DisplayOptionSpecificWarningMessages()
        {
            string strFunctionName = MethodInfo.GetCurrentMethod().Name;
            GetLogObject().LogFunctionEntry(strFunctionName);
            try
            {
            DataSet ds = null;
            this.vpiProxy.GetDataRW(ref ds);
            VPIRep vpiRep = ds as VPIRep;
            bool isUpgrade = false;

            // The Select runs only when HostInfo has a schema. IsUpgrade is compared with the
            // string 'true'.
            if (vpiRep.HostInfo.Columns.Count > 0)
            {
            // check if some nodes are pending for upgrade.
            DataRow[] hostRows=vpiRep.HostInfo.Select("IsUpgrade = 'true'");

                if (hostRows.Length > 0)
                {
                    isUpgrade = true;
                }
            }
            int InstallMode = this.vpiProxy.getInstallMode();

            // An install while any host is pending upgrade is reported to the proxy as MIXED;
            // every other mode is passed through unchanged.
            if (InstallMode == (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_INSTALL && isUpgrade)
            {
                InstallMode = (int)g_vpiProxy.enumVPIINSTALLMODE.INSTALLMODE_MIXED;
            }

            string msg = "";
            vpiProxy.getOptionSpecificWarningMessages(InstallMode, ref msg);

            // An empty message means no dialog is shown.
            if ( msg.Length > 0)
            {
                this.GetGuiContainer().ShowMessage(this, msg, "",
                                    CCCommonInterfaces.enumMSGFLAGS.MB_OK,
                                    CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON1,
                                    CCCommonInterfaces.enumMSGICON.MB_ICONWARNING,
                                    "", null);
            }
            }
            catch (Exception e)
            {
                GetLogObject().LogError(strFunctionName, e.Message);
            }
            GetLogObject().LogFunctionExit(strFunctionName);
        }

	}//end class DefaultStep
	/// <summary>
	/// A static wrapper over the Strings resources; ResourceManager.GetString returns null for an
	/// unknown id.
	/// </summary>
	public class ResourceInfo
	{
		public static string GetString(string msgid)
		{
			return(Strings.ResourceManager.GetString(msgid));
		}
	}
}
