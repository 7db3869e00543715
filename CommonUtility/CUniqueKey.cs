using System;
using System.Text;
using System.Threading; 

using System.Net;
using System.Runtime.InteropServices; 
using System.Resources;

namespace CommonUtility
{
    /// <summary>
    /// Makes keys from an IP, a seed and a per-instance counter, unique within one running
    /// application.
    /// </summary>
    public class CUniqueKey : IDisposable
    {
        private static long m_curTimeSeed =0;
        static object m_monitorObj=new object();

        String m_Seed;
        String m_IP;
        int m_number;

        /// constructor to create a cookie with a seed
        /// time is used to avoid cookie number colisions
        public CUniqueKey(String IP, String seed)
        {

            IPHostEntry ipHost=null;
            m_Seed = seed;
            m_IP = IP;
            m_number = 0;
            // lock the monitor object
            if (m_monitorObj == null)
            {
                m_monitorObj = new object();
            }
            System.Threading.Monitor.Enter(m_monitorObj);
            try
            {

                // manage the seed here; there is a race condition here;
                // we do not use OS Time as it is not good enough to distinguish b/w two
                // incoming requests
                if (m_Seed == null)
                {
                    long timeVal;
                    DateTime tmNow = System.DateTime.Now;
                    // Shifting ticks by 17 gives units of 131072 ticks, about 13 ms, so the seed
                    // advances only every such interval.
                    timeVal = tmNow.Ticks >> 17;
                    while (true)
                    {
                        // A seed is only taken once it exceeds the last one issued, keeping seeds
                        // strictly increasing across instances.
                        if (timeVal > m_curTimeSeed)
                        {
                            m_curTimeSeed = timeVal;
                            break;
                        }
                        // forcibly wait for the threshold limit to cross to ensure that the new request
                        // is truly new ( when 100 ms will elapse the old job will be over, this will make
                        // cookie unique.
                        System.Threading.Thread.Sleep(100);
                        timeVal = System.DateTime.Now.Ticks >> 17;
                    }

                    // translate this to a string
                    m_Seed = timeVal.ToString();
                }

                // IP address is also a race condtion here - we lock
                if (m_IP == null)
                {
                    ipHost = Dns.GetHostEntry(Dns.GetHostName());
                    m_IP = ipHost.AddressList[0].ToString();
                }

            }
            finally
            {
                System.Threading.Monitor.Exit(m_monitorObj);
            }

        }

        /// Gets a unique key based on seed , IP, Number (if not already configured).
        public String GetUniqueKey()
        {
            // cookies are unique accross one instance of the application only.
            StringBuilder tokenBld = new StringBuilder(64);
            tokenBld.Append(m_IP);
            // Only the dots of an IPv4 address are replaced; IPv6 colons stay in the key.
            tokenBld.Replace('.', '_');
            tokenBld.Append(m_Seed);
            System.Threading.Monitor.Enter(m_monitorObj);
            // The counter is per instance, so keys from one instance differ only in this number.
            tokenBld.Append(m_number++.ToString());
            System.Threading.Monitor.Exit(m_monitorObj);
            return tokenBld.ToString();
        }

        #region IDisposable Members

        private void free_all_resources_()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) free_all_resources_();
        }

        public void Dispose()
        {
            Dispose(true/*disposing*/);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
