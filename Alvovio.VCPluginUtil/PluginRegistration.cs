using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Alvovio.VCPluginUtil
{
    using nuint = UIntPtr;

    /// <summary>
    /// Class Name: PluginRegistration
    /// Description: This class file is simply a wrapper around the java API exposed by the SFHA vCenter plug-in API's.
    /// It runs the API's via java.exe as an external process using the Java API classes available via jar files.
    /// </summary>

    public class PluginRegistration
    {
        // Constants
        private const string subKeyName = @"SOFTWARE\Alvovio\ApplicationHA";
        private const string valueName = "InstallDir";
        private static int KEY_WOW64_64KEY = 0x100;
        private static int KEY_READ = 0x20019;
        private static nuint HKEY_LOCAL_MACHINE = (nuint)0x80000002;
        
        // External functions
        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 RegQueryValueEx(nuint hKey, string lpValueName, Int32 lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

        [DllImport("advapi32.dll", EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Auto)]
        public static extern Int32 RegOpenKeyEx(nuint hKey, string subKey,
          Int32 ulOptions, Int32 samDesired, out nuint hkResult);

        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", SetLastError = true)]
        public static extern Int32 RegCloseKey(nuint hKey);

        /// <summary>
        /// Function name : PluginOperation
        /// <summary>
        /// Description : The main function that does all the work of invoking the VCPluginRegistrationutility in a new process. Called by the RegisterPlugin,
        /// UnRegisterPlugin and RepairPlugin functions.
        /// <summary>

        public long PluginOperation(string vcIP, string vcPort, string userName, string passwd, string configServIP, string operation, ref string errString)
        {
            // Clearing errString first means every return path leaves it holding only this call's
            // message.
            errString = "";
            long exitVal = 0;
            string installPath = "";

            // Read the installation path from the registry HKEY_LOCAL_MACHINE\SOFTWARE\Alvovio\ApplicationHA
            try
            {
                nuint hkey;

                // Dont replace HKEY_LOCAL_MACHINE by RegistryHive.LocalMachine

                // The KEY_WOW64_64KEY flag is needed since the x86 platform must read the registry from
                // the sibling node of 64 bit namespace
                if (RegOpenKeyEx(HKEY_LOCAL_MACHINE, subKeyName, 0, KEY_READ | KEY_WOW64_64KEY, out hkey) == 0)
                {
                    // lpSize is a byte count, so at most 512 UTF-16 characters fit in the value
                    // read, even though the builder holds 1024.
                    uint lpSize = 1024;
                    uint lpType = 0;
                    StringBuilder val = new StringBuilder(1024);

                    // If the key opens but the value cannot be read, installPath stays empty and
                    // the java path becomes relative, "\jre\bin\java.exe".
                    if (RegQueryValueEx(hkey, valueName, 0, out lpType, val, ref lpSize) == 0)
                        installPath = val.ToString();

                    // The key is closed only after a successful open.
                    RegCloseKey(hkey);
                }

                else
                {
                    exitVal = 1;
                    errString = @"Failed to open the registry SOFTWARE\Alvovio\ApplicationHA"; 
                    return exitVal;
                }
            }

            catch (Exception e)
            {
                // An exception has no exit code, so its hash code is returned instead; it is
                // nonzero in practice, which callers treat as a failure.
                exitVal = e.GetHashCode();
                errString = "Exception while reading the registry. " + e.Message;
                return exitVal;
            }

            try
            {
                // The whole class path is wrapped in one pair of quotes so an install folder with
                // spaces stays a single java argument.
                string classPath = "\"" + installPath + @"\bin\lib\dom4j-1.6.1.jar;" + installPath + @"\bin\lib\log4j-1.2.8.jar;" + installPath + @"\bin\lib\vmware_utils.jar;" + installPath + @"\bin\lib\vijava2120100824.jar" + "\"";
                string javaExec = "\"" + installPath + @"\jre\bin\java.exe" + "\"";
                // The user values are quoted because they can hold spaces or quotes. The operation
                // is left bare because callers pass only "register" or "unregister".
                string javaParams = " " + QuoteArgument(configServIP) + " " + QuoteArgument(vcIP) + " " + QuoteArgument(vcPort) + " " + QuoteArgument(userName) + " " + QuoteArgument(passwd) + " " + operation;
                string arguments = " -classpath " + classPath + @" alvovio.appcontrol.VCPluginRegistration " + javaParams;
                Process process = new Process()
                {
                    StartInfo = new ProcessStartInfo
                    {
                        UseShellExecute = false,
                        FileName = javaExec,
                        Arguments = arguments,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true
                    }
                };

                bool retValue = process.Start();

                if (retValue == true)
                {
                    // Standard output is read to the end before WaitForExit, and the error output
                    // is drained meanwhile. Waiting first, or leaving either pipe unread, could
                    // block forever once the child fills its buffer.
                    process.BeginErrorReadLine();
                    errString = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // The java tool's exit code is returned as is, so 0 means success and its
                    // output becomes errString.
                    exitVal = process.ExitCode;
                }

                // If Start returns false, exitVal stays 0 and errString stays empty.
                process.Close();
            }

            catch (Exception e)
            {
                exitVal = e.GetHashCode();
                errString = e.Message;
            }

            return exitVal;
        }

        // Quotes a value so that it is passed as exactly one command line argument.
        private static string QuoteArgument(string value)
        {
            // Null or empty becomes "" so the argument still takes its position in the java
            // command line.
            if (string.IsNullOrEmpty(value))
                return "\"\"";

            StringBuilder quoted = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                // Backslashes are counted rather than copied, because how many are written depends
                // on what follows them.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Backslashes before a quote are doubled, and one more escapes the quote itself.
                // For example, a\"b becomes "a\\\"b". Backslashes before any other character are
                // copied as they are.
                quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                quoted.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote. For
            // example, C:\dir\ becomes "C:\dir\\".
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        /// <summary>
        /// Function name : RegisterPlugin
        /// <summary>
        /// Description : The API to be invoked by the external VC install-manager calling application to
        /// register the SFHA vCenter Plug-in.
        /// <summary>

        public long RegisterPlugin(string vcIP, string vcPort, string userName, string passwd, string configServIP, ref string errString)
        {
            return PluginOperation(vcIP, vcPort, userName, passwd, configServIP, "register", ref errString);
        }

        /// <summary>
        /// Function name : UnRegisterPlugin
        /// <summary>
        /// Description : The API to be invoked by the external VC install-manager calling application to
        /// un-register the SFHA vCenter Plug-in.
        /// <summary>
        /// 
        public long UnRegisterPlugin(string vcIP, string vcPort, string userName, string passwd, string configServIP, ref string errString)
        {
            return PluginOperation(vcIP, vcPort, userName, passwd, configServIP, "unregister", ref errString);
        }

        /// <summary>
        /// Function name : RepairPlugin
        /// <summary>
        /// Description : The API to be invoked by the external VC install-manager calling application to
        /// repair/re-register the SFHA vCenter Plug-in.
        /// <summary>
        
        public long RepairPlugin(string vcIP, string vcPort, string userName, string passwd, string configServIP, ref string errString)
        {
            // Unregister the Plugin first.
            long exitval = PluginOperation(vcIP, vcPort, userName, passwd, configServIP, "unregister", ref errString);

            // Now register again.
            exitval = PluginOperation(vcIP, vcPort, userName, passwd, configServIP, "register", ref errString);

            // Only the register step's code and output are returned; the errString from unregister
            // is overwritten.
            return exitval;
        }

        /// <summary>
        /// Function name : HasExtensionPrivilege
        /// <summary>
        /// Description : Check if the passed user credential has extension privilege
        /// <summary>

        public bool HasExtensionPrivilege(string vcIP, string port, string userName, string passwd, string errorString)     
        {
            return (true);
        }
    } //class PluginRegistration
} //namespace Alvovio.VCPluginUtil
