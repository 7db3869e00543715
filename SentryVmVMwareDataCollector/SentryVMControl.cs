using System;
using System.Threading;
using System.Web.Services.Protocols;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Connection control of the collector threads: connect with retries, reconnect after a failed
    /// interval, and the wait that puts the intervals on the collection interval's boundaries.
    /// </summary>
    internal static class SentryVMControl
    {
        /// <summary>
        /// Tries retryCount + 1 times, retryDelayMsecs apart, ending early when the exit event is
        /// set. A refused login is not retried: the host is recorded as an authentication failure.
        /// </summary>
        internal static bool SentryConnect(string host, string userId, string password, int retryCount, int retryDelayMsecs,
                                           ref EsxConnectionManager connectionMgr)
        {
            for (int attempt = 0; attempt <= retryCount; attempt++)
            {
                try
                {
                    connectionMgr.Connect(host, userId, password);
                    EsxHostAuthFailures.Remove(host);
                    log.Event(LV.INFO, "SentryConnect() connected to host ", host);
                    return true;
                }
                catch (SoapException se)
                {
                    if (se.Code != null && se.Code.Name == "InvalidLogin")
                    {
                        EsxHostAuthFailures.ReportFailure(host);
                        log.Event(LV.TIP_TOP, "SentryConnect() authentication failed for host " + host + ": ", se.Message);
                        DtsEventLog.WriteAppEventLog(MsgType.ERROR, "Sentry VM authentication failed for host " + host + ": " + se.Message);
                        return false;
                    }
                    log.Event(LV.WARNING, "SentryConnect() host " + host + " SoapException: ", se.Message);
                }
                catch (Exception e)
                {
                    log.Event(LV.WARNING, "SentryConnect() host " + host + " exception: ", e.Message);
                }
                if (attempt < retryCount && DtsThreadSynch.ExitThreadEvent.WaitOne(retryDelayMsecs, false))
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Drops the collector's providers and session, connects again and initializes it again.
        /// </summary>
        internal static bool SentryReConnect(string host, string userId, string password, int retryCount, int retryDelayMsecs,
                                             ref EsxConnectionManager connectionMgr, ref EsxHostDataCollector hostColl)
        {
            log.Event(LV.WARNING, "SentryReConnect() reconnecting to host ", host);
            try
            {
                hostColl.ReleaseVmHostProviders();
            }
            catch (Exception e)
            {
                log.Event(LV.INFO, "SentryReConnect() release: ", e.Message);
            }
            connectionMgr.Disconnect();
            if (!SentryConnect(host, userId, password, retryCount, retryDelayMsecs, ref connectionMgr))
                return false;
            return hostColl.InitializeVmHostCollector(false);
        }

        /// <summary>
        /// Milliseconds from now to the next multiple of the collection interval since midnight, so
        /// that every host's intervals end together.
        /// </summary>
        internal static int NormalizeInterval()
        {
            int interval = DtsRunParameters.GetCollectIntervalMsecs();
            if (interval <= 0)
                return 0;
            long sinceMidnight = (long)DateTime.Now.TimeOfDay.TotalMilliseconds;
            return (int)(interval - sinceMidnight % interval);
        }
    }
}
