using System;

using System.Resources;
using System.Net;

namespace CommonUtility
{
    /// <summary>
    /// Resolves a host name or IP address once, at construction, to its canonical DNS name and
    /// first address; IsValid is false when resolution failed.
    /// </summary>
    public class CHostValidator
    {

        private String m_strHostName;
        private String m_strFQHN;
        String m_strIPAddress;
        bool m_bIsIp;

        public CHostValidator(String strHost)
        {
            m_strIPAddress = null;
            m_strHostName = strHost;
            // An empty string is never resolved, so FQHN stays null and IsValid is false; a null
            // host throws here.
            m_strFQHN = strHost.Length > 0 ? GetHostName(strHost): null;
        }

        public bool IsIpAddress { get { return m_bIsIp; } }
        public bool IsValid { get { return m_strFQHN != null; } }
        public String FQHN { get { return m_strFQHN; } }
        public String IPAddress { get { return m_strIPAddress; } }

        /// Constructs a fully qualitfied host name (if applicable) for the target host.
        /// The CANONICAL name of the machine is used, so that on the UI we have one
        /// single name for a machine however it was entered.
        private String GetHostName(String str)
        {
            System.Net.IPHostEntry ipHost = null;
            try
            {
                ipHost = null;

                // IsIP also sets m_strIPAddress to the text as entered, but a successful lookup
                // below overwrites it.
                if ((m_bIsIp = IsIP(str)) == true)
                {
                    IPAddress ipAddr = System.Net.IPAddress.Parse(str);
                    ipHost = Dns.GetHostEntry(ipAddr);
                }
                else
                    ipHost = Dns.GetHostEntry(str);

                // Only the first entry of the address list is kept; any DNS failure or empty list
                // falls to the catch and leaves the host invalid.
                m_strIPAddress = ipHost.AddressList[0].ToString();
                return ipHost.HostName;
            }
            catch (Exception)
            {
            }
            return null;
        }
        private bool IsIP(String strHostName)
        {
            IPAddress ipAddr = null;
            try
            {
                // Parse throws on anything that is not an IP literal, which is the only way this
                // returns false.
                ipAddr = System.Net.IPAddress.Parse(strHostName);
                m_strIPAddress = strHostName;
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
