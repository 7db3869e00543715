#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Microsoft.Win32;

#endregion

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Static values filled by WinReadRegExeImagePath and WinEnvDnsInfo; every getter returns null
    /// until the matching method has run.
    /// </summary>
    internal static class RalmedexWinRunEnvironment {
        private static string execImagePath;            // the full directory path to this assembly location
        private static string baseFolder;               // the base directory path where DEC records can be written

	    /// <summary> 
	    ///  values of the local guest, refreshed by WinEnvDnsInfo()
	    /// </summary>
        private static string dnsComputerName;          // DNS computer name of the local guest
        private static string[] dnsWinIpAddresses;      // target IP address values
        private static IPAddress[] dnsIpAddresses;      // target IP address values

        internal static string GetDnsWinComputerName() {
	        return dnsComputerName;
	        }
        internal static string[] GetDnsWinIpAddress() {
	        return dnsWinIpAddresses;
	        }
        internal static string GetImageExePath() {
	        return execImagePath;
	        }
        internal static string GetBaseFolder() {
	        return baseFolder;
	        }

        /// <summary>
        /// GET AND LOG WINDOWS SYSTEM ATTRIBUTES FOR SENTRY VM
        /// </summary>
        [ SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities") ]
        internal static void WinEnvironmentAttributes() {
		    // WinReadRegExeImagePath and WinEnvDnsInfo must run before this. This method only logs
		    // the path values read earlier, and WinThisGuestNameAndIpAddrs throws on a null
		    // address array. The registry readers catch nothing, so a missing key surfaces here as
		    // an exception.
		    LogWinRegExeImagePath();

		    /// Win environment, log file attributes
		    WinEnvOSandNetValues();
		    WinRegOpSysProcessorTarget();
		    WinRegFrameworkVersion();
            WinThisGuestNameAndIpAddrs();
            }
	    ///	<summary>
	    /// NOTE difference here, this Collector supports installing to any location in the destination system Program Files
	    /// updates the RalmedexWinRunEnvironment in this class so anything can use it
	    ///	</summary>
        internal static void WinReadRegExeImagePath() {
		    // Trims the quotes that surround an ImagePath containing spaces.
		    char[] sepCh = { '\"' };
		    string imagePath = null;
            try {
                 using (RegistryKey sysKey = Registry.LocalMachine.OpenSubKey("SYSTEM")) {
                    using (RegistryKey subSysKey = sysKey.OpenSubKey(@"CurrentControlSet\Services\Performance Sentry VM")) {
				        string[] regNames = subSysKey.GetValueNames();
				        // The value name is matched case-sensitively, although the registry itself
				        // ignores case.
				        foreach(string regName in regNames) {
					        if (regName == "ImagePath") {
						        imagePath = subSysKey.GetValue(regName).ToString();
						        break;
						        }
					        }
				        }
			        }

			        // With no ImagePath both values stay null, and CollectorUtils.MakeFolderPath
			        // then uses the default path.
			        if (imagePath == null) {
				        execImagePath = null;
				        baseFolder = null;
				        return;
			        }

			        execImagePath = imagePath.Trim(sepCh);
			        // A quoted "D:\Apps\Collector\SentryVMService.exe" gives base folder
			        // "D:\Apps\Collector". If the file name is not found, IndexOf returns -1,
			        // Substring throws, and the catch nulls both values.
			        int baseEnd = execImagePath.IndexOf(@"\SentryVMService.exe");
			        baseFolder = execImagePath.Substring(0, baseEnd);
		            } catch(Exception e) {
			            execImagePath = null;
			            baseFolder = null;
			            log.Event(2, "WinRegExeImagePath() got exception:\r\n", e.ToString());
                        }
            }

	    /// <summary>
	    /// logs these values with own method
	    /// </summary>
        private static void LogWinRegExeImagePath() {
		    string logstring = "SentryVMService.exe image path is: " + execImagePath + "\r\n\t\t\tbase folder is: " + baseFolder + "\r\n";
		    log.Event(3, logstring);
            }
	    ///	<summary>
	    ///	gets and prints operating system version
	    ///	</summary>
        private static void WinEnvOSandNetValues() {
		    /// Win App environment
		    string logstring = "OS Version: " + Environment.OSVersion.ToString()
				    + "\r\n\t\tOS Platform: " + Environment.OSVersion.Platform.ToString()
				    + "\r\n\t\tOS Service Pack: " + Environment.OSVersion.ServicePack.ToString()
				    + "\r\n\t\tCLR Version: " + Environment.Version.ToString() + "\r\n";
		    log.Event(3, logstring);  DtsConsole.CmdConsole(logstring);
            }
	    ///	<summary>
	    ///	gets and prints processor and count values from registry
        /// Note that this app runs as an Windows service so most of what we need 
        /// (i.e., information about the environment which the sampled processes are running under)
        /// must come from the registry "environment" key
	    ///	</summary>
        private static void WinRegOpSysProcessorTarget() {
            // OpenSubKey returns null for a missing key, and the next call on it then throws.
            using (RegistryKey sysKey = Registry.LocalMachine.OpenSubKey("SYSTEM")) {
                using (RegistryKey subsysKey = sysKey.OpenSubKey(@"CurrentControlSet\Control\Session Manager\Environment")) {
				    string logstring = "Processor information: ";
				    string[] regNames = subsysKey.GetValueNames();
				    foreach(string z in regNames) {
					    // Only these two values are logged, in the order the registry lists them.
					    if (z == "PROCESSOR_ARCHITECTURE" || z == "NUMBER_OF_PROCESSORS") {
						    logstring = logstring + "\r\n\t\t" + z + "= " + subsysKey.GetValue(z).ToString();
						    }
					    }
				    logstring = logstring + "\r\n";
				    log.Event(3, logstring); DtsConsole.CmdConsole(logstring);
				    }
			    }
            }

	    ///	<summary>
	    ///	gets and prints version of target instantiated release (.net level)
	    ///	</summary>
        private static void WinRegFrameworkVersion() {
            using (RegistryKey softKey = Registry.LocalMachine.OpenSubKey("SOFTWARE"))
            using (RegistryKey subsoftKey = softKey.OpenSubKey(@"Microsoft\NET Framework Setup\NDP")) {
                string logstring = ".Net versions: ";
                String[] keyNames = subsoftKey.GetSubKeyNames();
                // Only values directly under each NDP subkey are read; deeper subkeys are not
                // walked.
                foreach (String keyName in keyNames) {
                    using (RegistryKey subKey = subsoftKey.OpenSubKey(keyName)) {
                        // Name is the full key path, starting with HKEY_LOCAL_MACHINE.
                        logstring += "\r\n\t\t" + subKey.Name;
                        String[] keyValues = subKey.GetValueNames();
                        foreach (String keyValue in keyValues) {
                            if (keyValue == "Version" || keyValue == "SP" || keyValue == "InstallPath") {
                                logstring += "\r\n\t\t" + keyValue + "=" + subKey.GetValue(keyValue).ToString();
                                }
                            }
                        }
                    }
                logstring += "\r\n";
                log.Event(3, logstring);
                DtsConsole.CmdConsole(logstring);
                }
            }

        /// <summary>
        /// Resolves the NetBIOS machine name through DNS. The result may hold both IPv4 and IPv6
        /// addresses, and a failed lookup throws SocketException to the caller. This must run
        /// before MakeTextLogFilePath, WinThisGuestNameAndIpAddrs and IsGuestIp use the values.
        /// </summary>
        internal static void WinEnvDnsInfo() {
            dnsComputerName = Environment.MachineName;
            dnsIpAddresses = Dns.GetHostAddresses(dnsComputerName);
            dnsWinIpAddresses = new string[dnsIpAddresses.Length];
            for (int j = 0; j < dnsIpAddresses.Length; j++) {
                dnsWinIpAddresses[j] = dnsIpAddresses[j].ToString();
                }
            }

	    ///	<summary>
	    ///	logs this guest's computer name and IPv4 addresses
	    ///	</summary>
        private static void WinThisGuestNameAndIpAddrs() {
            /// note, we only accept IPv4, not 6
            string logstring = "Windows this Guest DNS computer name: " + dnsComputerName + "\r\n\t\tIPv4 Addresses\r\n\t\t";
            // Each IPv4 address is followed by a line break and two tabs, so the text ends with
            // that indent.
            for (int j = 0; j < dnsWinIpAddresses.Length; j++) {
                if (IsIPv4(dnsWinIpAddresses[j])) {
                    logstring = logstring + dnsWinIpAddresses[j] + "\r\n\t\t";
                    }
                }

            log.Event(3, logstring);
            }

        /// <summary>
        /// ip == the IP address string; IPv6 addresses contain colons, IPv4 addresses do not
        /// </summary>
        private static bool IsIPv4(string ip) {
            // IPAddress.ToString always writes IPv6 with colons and IPv4 without, so a colon alone
            // tells them apart.
            if (ip.Contains(":") == false) {
                return true;
                }
            return false;
            }

        internal static bool IsGuestIp(string ip) {
            foreach(String testIp in dnsWinIpAddresses) {               // search IP name string
                if (ip == testIp) {
                    return true;
                    }
                }
            return false;
            }
        }
    }
