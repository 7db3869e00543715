using System;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// The collector as the service starts and stops it, once its licence is granted.
    /// </summary>
    public static class SentryVMwareHostCollector
    {
        private const int maxTextLogBytes = 10 * 1024 * 1024;
        private const int maxTextLogDays = 7;

        /// <summary>
        /// Opens the event log and the text log (in the service's folder). The service opens them
        /// before its licence check, so that a refusal is logged; opening them again does nothing.
        /// </summary>
        public static void StartLogs()
        {
            RalmedexWinRunEnvironment.WinReadRegExeImagePath();
            RalmedexWinRunEnvironment.WinEnvDnsInfo();
            RalmedexTextLog.SetMaxAppTextLogBytes(maxTextLogBytes);
            RalmedexTextLog.SetMaxAppTextLogDays(maxTextLogDays);
            DtsEventLog.Initialize();
            RalmedexTextLog.Initialize();
        }

        /// <summary>Ends the log threads once they have written what is queued.</summary>
        public static void StopLogs()
        {
            RalmedexTextLog.Shutdown();
            DtsEventLog.Shutdown();
        }

        /// <summary>
        /// Logs the run environment (to the logs that StartLogs opened), reads the run parameters
        /// and the host and guest filter, and starts one collector thread per host.
        /// </summary>
        public static void SentryVMProvider()
        {
            CollectorUtils.startTime = DateTime.Now;
            log.Event(LV.TIP_TOP, "Sentry VM collector starting, " + CollectorUtils.vnote);
            try
            {
                RalmedexWinRunEnvironment.WinEnvironmentAttributes();
            }
            catch (Exception e)
            {
                log.Event(LV.WARNING, "SentryVMProvider() could not read all of the run environment: ", e.Message);
            }
            log.Event(LV.INFO, "Run parameters from " + DtsRunParameters.GetFilePath() + ": collect interval ms " + DtsRunParameters.GetCollectIntervalMsecs()
                + ", smfdata output " + DtsRunParameters.GetEmitSmfDataOutput() + ", output folder " + DtsRunParameters.GetOutFolder());
            DtsFilterParameters.GetMachinesList();
            if (DtsFilterParameters.MachinesFilterEnabled())
            {
                DtsFilterParameters.LogHostList();
                DtsFilterParameters.LogGuestList();
            }
            EsxHostManager.StartCollectors();
            log.Flush();
        }

        /// <summary>Ends every collector thread, closes the data log and ends the logs.</summary>
        public static void StopSentryVMProvider()
        {
            log.Event(LV.TIP_TOP, "Sentry VM collector stopping");
            EsxHostManager.StopCollectors();
            DtsDataLog.Close();
            StopLogs();
        }
    }
}
