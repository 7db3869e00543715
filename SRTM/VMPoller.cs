using System;
using System.Net;
using System.Threading;

namespace SRTM
{
    /// <summary>
    /// Polls the data provider on a background thread every Settings.PollInterval seconds and
    /// hands each result to DataReady, or the failure to Error. A proxy that asks for a login is
    /// answered through ProxyCredsPromt and the poll is repeated with the login given.
    /// </summary>
    public class VMPoller
    {
        private const string LogContext = "VMPoller";
        private readonly DataReady dataReady;
        private readonly Error error;
        private readonly ProxyCredsPromt proxyCredsPromt;
        private readonly AutoResetEvent wake = new AutoResetEvent(false);
        private Thread thread;
        private volatile bool stopping;

        public VMDataProvider DataProvider { get; set; }

        public VMPoller(DataReady dataReady, Error error, ProxyCredsPromt proxyCredsPromt)
        {
            this.dataReady = dataReady;
            this.error = error;
            this.proxyCredsPromt = proxyCredsPromt;
        }

        public void Start()
        {
            stopping = false;
            thread = new Thread(Poll) { IsBackground = true, Name = "VMPoller" };
            thread.Start();
        }

        /// <summary>Ends the polling; with wait, returns once the polling thread has ended.</summary>
        public void Stop(bool wait)
        {
            stopping = true;
            wake.Set();
            if (DataProvider != null)
                DataProvider.CancelGetData();
            if (wait && thread != null && thread != Thread.CurrentThread)
                thread.Join();
        }

        /// <summary>The next poll is timed with the current Settings.PollInterval.</summary>
        public void UpdateInterval()
        {
            wake.Set();
        }

        private void Poll()
        {
            while (!stopping)
            {
                DateTime polled = DateTime.Now;
                try
                {
                    VMData data = DataProvider.GetData();
                    if (!stopping)
                        dataReady(data);
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    if (!stopping && response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired && proxyCredsPromt != null)
                    {
                        var login = proxyCredsPromt(response.ResponseUri.Host);
                        if (login != null)
                        {
                            DataProvider.Connection.ProxyCredentials = login;
                            continue;
                        }
                    }
                    if (!stopping)
                        error(ex);
                }
                catch (Exception ex)
                {
                    Logging.Instance.Error(LogContext, ex);
                    if (!stopping)
                        error(ex);
                }
                // A wake-up (new interval or stop) measures the wait again from the last poll.
                while (!stopping)
                {
                    TimeSpan left = polled.AddSeconds(Math.Max(1, Settings.PollInterval)) - DateTime.Now;
                    if (left <= TimeSpan.Zero || !wake.WaitOne(left))
                        break;
                }
            }
        }
    }
}
