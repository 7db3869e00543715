/*
 * Loads an optional XML list of guest and host names from the application's base directory into
 * static lists, then answers whether a given guest or host name passes that list. GetMachinesList
 * decides whether filtering is on and calls InputXmlElements, which fills guestList and hostList
 * and sets the wildcard flags that ProvideThisGuest and ProvideThisHost read. The log methods
 * report the lists as loaded. All state is static and shared, so the lists must be loaded before
 * the Provide methods give meaningful answers.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace SentryVmVMwareDataCollector
{
    internal class DtsFilterParameters
    {
        /// <summary>
        /// Set only by GetMachinesList: true when the list file exists, even if parsing it then
        /// fails.
        /// </summary>
        private static bool machinesFilterEnabled = false;
        /// <summary>
        /// Set once any guest entry contains '*', so ProvideThisGuest can skip the prefix scan when
        /// no entry is a wildcard.
        /// </summary>
        private static bool guestNameWildCard = false;
        private static bool hostNameWildCard = false;
        /// <summary>
        /// Hold the names read from the list file; each load appends to these lists and nothing
        /// here clears them.
        /// </summary>
        private static ArrayList guestList = new ArrayList();
        private static ArrayList hostList = new ArrayList();

        internal static bool MachinesFilterEnabled()
        {
            return machinesFilterEnabled;
        }

        /// <summary>
        /// Accepts a guest on an exact, case-sensitive match, or, when wildcard entries exist, on a
        /// case-insensitive match of the text before an entry's first '*'. An empty list rejects
        /// every guest.
        /// </summary>
        internal static bool ProvideThisGuest(string guest)
        {
            if (guestList == null)
            {
                return true;
            }

            if (guestList.Contains(guest))
            {
                return true;
            }

            if (!guestNameWildCard)
            {
                return false;
            }

            // For entry "web*", starIndex is 3, so guest "WEB01" matches because "web" equals
            // "WEB" ignoring case. Anything after the '*' is ignored, and a guest shorter than the
            // prefix does not match.
            foreach (string entry in guestList)
            {
                int starIndex = entry.IndexOf('*');
                if (starIndex >= 0)
                {
                    if (string.Compare(entry, 0, guest, 0, starIndex,
                        StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same rules as ProvideThisGuest, applied to hostList and hostNameWildCard.
        /// </summary>
        internal static bool ProvideThisHost(string host)
        {
            if (hostList == null)
            {
                return true;
            }

            if (hostList.Contains(host))
            {
                return true;
            }

            if (!hostNameWildCard)
            {
                return false;
            }

            foreach (string entry in hostList)
            {
                int starIndex = entry.IndexOf('*');
                if (starIndex >= 0)
                {
                    if (string.Compare(entry, 0, host, 0, starIndex,
                        StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one log message listing every host name and flagging blank entries. It appends
        /// the warning block when the list is empty or holds only blank names.
        /// </summary>
        internal static void LogHostList()
        {
            string message = "Host list to filter";
            string emptyWarning = "\r\n" +
                "\t\t\t***********************************************\r\n" +
                "\t\t\t  Host list to include in data is empty\r\n" +
                "\t\t\t  No HOST DATA WILL BE PROVIDED\r\n" +
                "\t\t\t***********************************************\r\n";

            // Stays true until a non-blank name is seen, so a list of only empty strings still
            // triggers the warning.
            bool allBlank = true;

            if (hostList == null || hostList.Count == 0)
            {
                message += emptyWarning;
            }
            else
            {
                message = message + ": # of host names = " + hostList.Count.ToString() + "\r\n";
                foreach (string host in hostList)
                {
                    if (host.Length == 0)
                    {
                        message += "\t\t\t\t\tname blank\r\n";
                        continue;
                    }

                    allBlank = false;
                    message = message + "\t\t\t\t\t" + host + "\r\n";
                }

                if (allBlank)
                {
                    message += emptyWarning;
                }
            }

            log.Event(3, message);
            log.Flush();
        }

        /// <summary>
        /// Mirrors LogHostList for guestList.
        /// </summary>
        internal static void LogGuestList()
        {
            string message = "Guest list to filter";
            string emptyWarning = "\r\n" +
                "\t\t\t***********************************************\r\n" +
                "\t\t\t  Guest list to include in data is empty\r\n" +
                "\t\t\t  No GUEST DATA WILL BE PROVIDED\r\n" +
                "\t\t\t***********************************************\r\n";

            bool allBlank = true;

            if (guestList == null || guestList.Count == 0)
            {
                message += emptyWarning;
            }
            else
            {
                message = message + ": # of guest names = " + guestList.Count.ToString() + "\r\n";
                foreach (string guest in guestList)
                {
                    if (guest.Length == 0)
                    {
                        message += "\t\t\t\t\tname blank\r\n";
                        continue;
                    }

                    allBlank = false;
                    message = message + "\t\t\t\t\t" + guest + "\r\n";
                }

                if (allBlank)
                {
                    message += emptyWarning;
                }
            }

            log.Event(3, message);
            log.Flush();
        }

        /// <summary>
        /// Filtering is enabled only when SentryVMMachineList.xml exists in the application's base
        /// directory; otherwise no list is read.
        /// </summary>
        internal static void GetMachinesList()
        {
            string machinesListFileName = "SentryVMMachineList.xml";
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = Path.Combine(baseDirectory, machinesListFileName);

            if (File.Exists(filePath))
            {
                InputXmlElements(filePath);
                // Set after parsing, and set even when InputXmlElements catches an exception, so a
                // malformed file can leave filtering on with partial or empty lists.
                machinesFilterEnabled = true;
            }
            else
            {
                machinesFilterEnabled = false;
                log.Event(3, "No host guest list filter file found, host and guest filtering not enabled\r\n" +
                    "\t\t\t\tall powered on hosts and guests will be included\r\n");
            }
        }

        /// <summary>
        /// Reads every element named guest or host, at any nesting depth, and takes its text
        /// content as one list entry; other elements are skipped. Exceptions are logged rather than
        /// thrown.
        /// </summary>
        internal static void InputXmlElements(string XmlFilePath)
        {
            XmlTextReader reader = null;
            try
            {
                log.Event(3, "InputXmlElements(string) IN xmlFilePath:\r\n\t\t\t" + XmlFilePath + "\r\n");
                reader = new XmlTextReader(XmlFilePath);
                // With no resolver, external resources such as DTDs or entities referenced by the
                // file are not fetched.
                reader.XmlResolver = null;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name.ToString())
                        {
                            case "guest":
                                string guestName = reader.ReadString();
                                guestList.Add(guestName);
                                // A single wildcard entry turns on the prefix scan for all guests.
                                if (guestName.Contains("*"))
                                {
                                    guestNameWildCard = true;
                                }
                                break;
                            case "host":
                                string hostName = reader.ReadString();
                                hostList.Add(hostName);
                                if (hostName.Contains("*"))
                                {
                                    hostNameWildCard = true;
                                }
                                break;
                        }
                    }
                }

                reader.Close();
                // Sorting happens only on success; after an exception the lists keep whatever was
                // read, in file order.
                guestList.Sort();
                hostList.Sort();
            }
            catch (Exception ex)
            {
                string errorMessage = "InputXmlElements(string) caught exception " + ex.ToString() + "\r\n";
                log.Event(1, errorMessage);
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
