#region Using directives

using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace SentryVmVMwareDataCollector
{
    [ SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "String") ,
      SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance") ]
    internal class CollectorUtils 
        {

        /// <summary>
        /// These values are defined on the Virtualcenter document "vSphere Web Services SDK Version Compatibility"
        ///     rev. 20090112
        /// </summary>
        internal const String Esx50Version = "5.0.0";
        /// <summary>
        /// Each IsESXv method compares esxVersion with these strings exactly, so "4.1" or a null
        /// esxVersion matches none of them.
        /// </summary>
        internal const String Esx41Version = "4.1.0";
        internal const String Esx40Version = "4.0.0";
        internal const String Esx3Version  = "3.5.0";

        // VMware object identifier strings
        internal const String hostVMwareName    = "VMware.Host";
        internal const String vmVMwareName      = "VMware.VM";
        internal const String respoolVMwareName = "VMware.ResPool";

        /// <summary>
        /// A number of instances and caches need to know what time base the execution of this assembly chain has
        /// </summary>
        internal static DateTime startTime;

        /// <summary>
        /// useful global values fetched from VMware server to be used in this instance of the collector
        /// </summary>
        internal static String esxFullName;
        internal static String esxVersion;
        internal static String esxApiVersion;

        internal static string vnote = "VMware Host data collection x86 licensed version\r\n\t\t\tESX 5.0 support version";

        private static string logMsg;

        /// <summary>
        /// see if this target string = ESX 5.0
        /// </summary>
        internal static bool IsESXv50() {
	        return(esxVersion == Esx50Version);
            }
        /// <summary>
        /// see if this target string = ESX 4.1
        /// </summary>
        internal static bool IsESXv41() {
	        return(esxVersion == Esx41Version);
            }

        /// <summary>
        /// see if this target string = ESX 4.0
        /// </summary>
        internal static bool IsESXv40() {
	        return(esxVersion == Esx40Version);
            }

        /// <summary>
        /// see if this target string = ESX 3.5
        /// </summary>
        internal static bool IsESXv3() {
	        return(esxVersion == Esx3Version);
            }

        /// <summary>
        /// makes a datetime string for log files, etc.
        /// </summary>
        internal static string GetFormattedDateTime() {

            String dateTime;
            String month;
            String day;
            String hour;
            String minute;
            String second;
            // Local time as MM/dd/yyyy HH:mm:ss, with 24-hour, zero-padded fields. Month 3, day 7
            // at 9:05:02 gives "03/07/", the four-digit year, then " 09:05:02".
            DateTime dtn = DateTime.Now;
            if (dtn.Month < 10) {
                month = "0" + dtn.Month.ToString();
                } else {
                month = dtn.Month.ToString();
                }
            if (dtn.Day < 10) {
                day = "0" + dtn.Day.ToString();
                } else {
                day = dtn.Day.ToString();
                }
            if (dtn.Hour < 10) {
                hour = "0" + dtn.Hour.ToString();
                } else {
                hour = dtn.Hour.ToString();
                }
            if (dtn.Minute < 10) {
                minute = "0" + dtn.Minute.ToString();
                } else {
                minute = dtn.Minute.ToString();
                }
            if (dtn.Second < 10) {
                second = "0" + dtn.Second.ToString();
                } else {
                second = dtn.Second.ToString();
                }

            dateTime = month + "/" + day + "/" + dtn.Year.ToString() + " " + hour + ":" + minute + ":" + second;

            return dateTime;
            }

        /// <summary>
        /// makes a datetime string for log files, etc.   extended to include millisecond time
        /// </summary>
        internal static string GetFormattedDateTimeEx() {

            String dateTime;
            String month;
            String day;
            String hour;
            String minute;
            String second;
            String millisecond = null;
            // Same layout as GetFormattedDateTime, plus ":" and three-digit milliseconds, ending
            // in " - ". For example, 7 ms gives ":007 - ", 45 gives ":045 - " and 123 gives ":123
            // - ".
            DateTime dtn = DateTime.Now;

            if (dtn.Month < 10) {
                month = "0" + dtn.Month.ToString();
                } else {
                month = dtn.Month.ToString();
                }
            if (dtn.Day < 10) {
                day = "0" + dtn.Day.ToString();
                } else {
                day = dtn.Day.ToString();
                }
            if (dtn.Hour < 10) {
                hour = "0" + dtn.Hour.ToString();
                } else {
                hour = dtn.Hour.ToString();
                }
            if (dtn.Minute < 10) {
                minute = "0" + dtn.Minute.ToString();
                } else {
                minute = dtn.Minute.ToString();
                }
            if (dtn.Second < 10) {
                second = "0" + dtn.Second.ToString();
                } else {
                second = dtn.Second.ToString();
                }

            // The two tests are not exclusive: below 10 both add a zero, while below 100 only the
            // second does. The null start concatenates as empty.
            if (dtn.Millisecond < 10) {
                millisecond = "0";
                }
            if (dtn.Millisecond < 100) {
                millisecond = millisecond + "0" + dtn.Millisecond.ToString();
                } else {
                millisecond = dtn.Millisecond.ToString();
                }

            dateTime = month + "/" + day + "/" + dtn.Year.ToString() + " " + hour + ":" + minute + ":" + second + ":" + millisecond + " - ";

            return dateTime;
            }

        /// <summary>
        /// makes a valid output path by appending the output folder parameter to the base folder
        /// or if no parameter, just returns the base folder.
        /// </summary>
        internal static String MakeFolderPath() {
            // No base folder gives the default path, no output folder gives the base folder, and a
            // relative output folder is appended to the base folder. The folder is created if
            // missing. Any failure falls back to MakeDefaultPath, which may itself return null.
            String folderPath = null;
            try {
                String winBasePath;
                String outFolder = DtsRunParameters.GetOutFolder();
                String baseDir = RalmedexWinRunEnvironment.GetBaseFolder();
                if (baseDir == null)
                    return MakeDefaultPath();

                // A null token here makes Path.Combine or CreateDirectory throw
                // ArgumentNullException, and the first catch turns that into the default path.
                winBasePath = MakeValidPathToken(baseDir);

                if (outFolder == null) {
                    folderPath = winBasePath;
                    } else {
                        /// if the provided path contains ":" then it is complete and goes in as is
                        /// otherwise it is a subfolder
                        if (outFolder.Contains(":")) {
                            folderPath = outFolder;
                        } else {
                            baseDir = outFolder;
                            outFolder = MakeValidPathToken(baseDir);
                            }
                    // This runs for both branches. An output folder starting with a drive letter
                    // is rooted, so Path.Combine returns it unchanged and the base folder is
                    // dropped.
                    folderPath = Path.Combine(winBasePath, outFolder);
                    }
                /// if this path does not exist, create it.
                if (!Directory.Exists(folderPath)) {
                    // Creates all missing parent folders too.
                    Directory.CreateDirectory(folderPath);
                }
                return folderPath;

                } catch(ArgumentException e1) {
                    logMsg = "MakeFilePath() folderPath " + folderPath + "\r\nArgumentException:\r\n" + e1.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
                    folderPath = MakeDefaultPath();
                    return folderPath;
                } catch(Exception e2) {
                    logMsg = "MakeFilePath() folderPath " + folderPath + "\r\nException:\r\n" + e2.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
                    folderPath = MakeDefaultPath();
                    return folderPath;
                }
        }

        /// <summary>
        ///	makes a path string with doubled "\\" separators
        /// </summary>
        /// <param name="inBuf">a string input</param>
        /// <returns>
        /// 		edited string or null on error
        /// </returns>
        internal static string MakeValidPathToken(string inBuf) {
            // Example: @"\a\b\" trims to @"a\b" and becomes @"a\\b". A separator already doubled
            // stays a single pair, and input without a backslash is returned unchanged. A null
            // input is logged and gives null.
            string sepStr = @"\";               // these are used by the string editing routines below
            char[] sepCh = { '\\' };
            string delimStr = "|";
            char[] delimCh = { '|' };

            string outBuf;
            int oldSlash = 0;
            int newSlash = 0;

            try {

            if (inBuf.Contains(sepStr) == false) {
                /// just return the input
                outBuf = inBuf;
            } else {
                string localBuf = inBuf.Trim(sepCh);            // remove leading and trailing slashes
                // The "|" sentinel marks the end of the text; the loop stops when oldSlash lands
                // on it.
                localBuf = localBuf + delimStr;                 // add trailing identifier

                while (string.Compare(localBuf.Substring(oldSlash, 1),delimStr) != 0) {
                    newSlash = localBuf.IndexOf(sepStr, newSlash);
                    if (newSlash == -1)
                        break;

                    // Steps past the separator found, then inserts a second separator unless one
                    // is already there, so every separator ends up as a pair.
                    newSlash++;
                    if (string.Compare(localBuf.Substring(newSlash, 1), sepStr) != 0) {
                        localBuf = localBuf.Insert(newSlash, sepStr);
                    }
                /// skip past next pair of slashes to prepare for next iteration
                newSlash++;
                oldSlash = newSlash;
                }
                outBuf = localBuf.TrimEnd(delimCh);             // remove the delim
            }

            } catch(Exception e) {
                logMsg = "MakeValidPathToken() exception on string " + inBuf + "  Exception:\r\n" + e.ToString();
                DtsEventLog.WriteAppEventLog(2, logMsg);
                outBuf = null;
                }


            return outBuf;

            }

        /// <summary>
        /// makes a path string to the default location for the Collector
        /// </summary>
        internal static String MakeDefaultPath() {
            // An existing qpPath folder is preferred; otherwise defPath is created if needed and
            // returned. Any exception, such as lacking rights to create the folder, gives null.
            string qpPath   = @"c:\Program Files\NTSMF31";
            string defPath  = @"C:\Program Files\SentryVM";

            try {
            if (!Directory.Exists(qpPath)) {
                Directory.CreateDirectory(defPath);
                return defPath;
                }
            /// else ... return the existing NTSMF folder
            return qpPath;
            } catch(IOException ioe) {
                logMsg = "MakeDefaultPath() IO exception:\r\n" + ioe.ToString();
                DtsEventLog.WriteAppEventLog(2, logMsg);
                return null;
                } catch(Exception  e) {
                logMsg = "MakeDefaultPath() exception:\r\n" + e.ToString();
                DtsEventLog.WriteAppEventLog(2, logMsg);
                return null;
                }

            }
        }
}
