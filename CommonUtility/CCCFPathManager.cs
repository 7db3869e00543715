using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

namespace CommonUtility
{
    public class CCCFPathManager
    {
        /// <summary>
        /// Shared by all instances, yet every constructor call replaces it.
        /// </summary>
        static Hashtable m_LcidResPath;

        /// <summary>
        /// Set to -1 when the install path had to be derived from the assembly location;
        /// GetCtxtHelpPath relies on it.
        /// </summary>
        static int m_iError = 0;

        static String m_strInstallPath = null;

        public  CCCFPathManager()
        {
            m_LcidResPath = new Hashtable();
        }

        public string GetInstallPath()
        {
            Type selfType; 
            RegistryKey rkCCF, rkMachine;
            Object objValue;
            String strAssemblyName;

            // The install path is cached process-wide after the first lookup, so registry changes
            // afterwards are not seen.
            if (m_strInstallPath == null)
            {
                objValue = null;
                rkMachine = Registry.LocalMachine;
                if (rkMachine != null)
                {
                    rkCCF = rkMachine.OpenSubKey(@"SOFTWARE\Gardetec\Volume Manager 5.5\CCF", false);
                    if (rkCCF != null)
                    {
                        objValue = rkCCF.GetValue("INSTALLDIR");
                        rkCCF.Close();
                    }
                }
                if (objValue != null)
                {
                    m_strInstallPath = (String)objValue;
                }
                else
                {
                    m_iError = -1;
                    selfType = this.GetType();
                    strAssemblyName = selfType.Assembly.GetName().Name;

                    // Strips "<assembly name>.dll" from the assembly file path; the 4 is the
                    // length of ".dll", e.g. "C:\\App\\Util.dll" gives "C:\\App\\". This assumes
                    // the file is named after the assembly with a four-character extension.
                    int locLength = Assembly.GetAssembly(selfType).Location.Length - strAssemblyName.Length - 4;
                    m_strInstallPath = Assembly.GetAssembly(selfType).Location.Substring(0, locLength);
                }
            }

            return m_strInstallPath;
        }

        ////////////////////////////////////////////////////////////////////
        // Gets the full path of the resource file, with all the levels fo the
        // directory expanded for the subdirectory which holds the resource file.
        ////////////////////////////////////////////////////////////////////
        public string GetResourcePath(int i_iLCID, String i_strModuleName)
        {
            String strFolder;
            StringBuilder strPathBuilder;

            //first get the folder where the resource dll for the particular module is located
            // for the given language id
            strFolder = GetResourceFolderPath(i_iLCID);

            strPathBuilder = new StringBuilder();
            // The folder already ends in a backslash, e.g. "<install>ENU\\Mod_res.dll".
            strPathBuilder.AppendFormat("{0}{1}_res.dll", strFolder, i_strModuleName);
            return strPathBuilder.ToString();
        }

        ////////////////////////////////////////////////////////////////////
        // Gets the full path to the folder where the resource for the particular
        // laguage id is present
        ////////////////////////////////////////////////////////////////////
        public String GetResourceFolderPath(int i_iLCID)
        {
            string strResHelperPath;
            CultureInfo cInfo;
            DirectoryInfo folderInfo;
            String strInstalledLocaleDir = null;
            String strFolderPath;

            cInfo = null;

            IEnumerator enumerator = null;

            //
            // Get the install directory
            strInstalledLocaleDir = GetInstallPath();

            //
            // check for language sub-folder; if LCID is 0 the current culture is used
            if (i_iLCID == 0)
            {
                // 0 is not a LCID its a special case.
                cInfo = CultureInfo.CurrentCulture;
            }
            else
            {
                // find the culture matching the given language id
                enumerator = CultureInfo.GetCultures(CultureTypes.AllCultures).GetEnumerator();
                // A linear scan over all cultures; an unknown LCID leaves cInfo null and falls
                // back to ENU.
                while (enumerator.MoveNext())
                {
                    cInfo = (CultureInfo)enumerator.Current;
                    if (cInfo.LCID == i_iLCID)
                        break;
                    cInfo = null;
                }
            }

            if (cInfo != null)
            {
                strFolderPath = strInstalledLocaleDir + cInfo.ThreeLetterWindowsLanguageName;
            }
            else
            {
                strFolderPath = strInstalledLocaleDir + "ENU";
            }

            // check if the resource folder exists for that language	
            strResHelperPath = strFolderPath;
            folderInfo = new DirectoryInfo(strResHelperPath);

            //
            // folder does not exist; fall back on english (us) resource folder
            //
            if (!folderInfo.Exists)
            {
                // The ENU fallback is not itself checked for existence.
                strResHelperPath = strInstalledLocaleDir + "ENU";
            }

            // Folder + file name of the resource folder
            return strResHelperPath + "\\";
        }

        ////////////////////////////////////////////////////////////////////
        // Gets the full path to the folder where the available help documents are present.
        //	help path = <install_path>\docs\<language>
        ////////////////////////////////////////////////////////////////////
        public String GetCtxtHelpPath()
        {
            string strInstalledPath;
            String strHelpPath = null;
            DirectoryInfo dInfo = null;
            DirectoryInfo hInfo = null;

            //
            // Get the install directory
            strInstalledPath = GetInstallPath();

            // if failed to get the install path; then try of the relative path
            if (m_iError == -1)
            {
                dInfo = new DirectoryInfo(strInstalledPath);
                if (dInfo.Parent != null)
                {
                    strInstalledPath = dInfo.Parent.FullName;
                    strInstalledPath = strInstalledPath + "\\";
                }
            }

            strInstalledPath = strInstalledPath + "docs\\";

            // Help always follows the current UI culture, not a requested LCID.
            strHelpPath = strInstalledPath + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;

            hInfo = new DirectoryInfo(strHelpPath);

            //
            // folder does not exist; fall back on US english for help files
            if (!hInfo.Exists)
            {
                strHelpPath = strInstalledPath + "enu";
            }

            return strHelpPath;
        }

        //This method returns the temporary file with the specified extension.
        public String GetTempFileWithExt(String strExt)
        {
            String tempFile = null;
            String strPath = null;
            bool bDone = false;

            // Retries random names until one does not exist; the file is not created, so another
            // process could still take the name before the caller uses it.
            do
            {
                strPath = System.IO.Path.GetTempPath();
                tempFile = System.IO.Path.GetRandomFileName();
                // The extension may be given with or without a leading dot.
                tempFile = System.IO.Path.ChangeExtension(tempFile, strExt);
                strPath = String.Format("{0}{1}", strPath, tempFile);
                bDone = System.IO.File.Exists(strPath) == false;
            } while (!bDone);
            return strPath;
        }
    }
}
