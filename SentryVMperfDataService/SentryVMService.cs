/*
 * Hosts the performance-data collector as a Windows service. Main creates the only instance, keeps
 * it in a static field that GetServiceHandle returns, and hands it to ServiceBase.Run. OnStart
 * opens the collector logs, requires the licence check to pass, writes the public key file beside
 * the executable and starts the provider. OnStop stops the provider. Messages go to the
 * Application event log through one shared static EventLog, and start-up failures are rethrown so
 * the start fails.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Configuration.Install;

using SentryVmVMwareDataCollector.License_Client.Net_Ralmedex;
using SentryVmVMwareDataCollector;
using ObbeVia;


namespace SentryVMperfDataService
{
    public class SentryVMService : ServiceBase
    {
        #region Members

        /// <summary>
        /// Set true only at the end of a successful OnStart and false in OnStop, and read only by
        /// the pause and continue log messages.
        /// </summary>
        static bool serviceStarted = false;

        // The EventLog object used for logging.
        static EventLog appEventLog = new EventLog();

        public static string serviceName = "Performance Sentry VM";
        internal static string serviceDescription = "Provides VMware host and guest performance metrics";
        internal static string serviceLog = "Application";
        /// <summary>
        /// Name of the key container that SavePublicKey exports from.
        /// </summary>
        internal static string KeyContainer = "DTS05";
        private const string appEventSource = "Sentry VM";
        /// <summary>
        /// Milliseconds of extra start-up time asked of the service control manager, so that the
        /// licence check and collector start-up are not timed out.
        /// </summary>
        private const int extraTime = 15000; // 15 seconds
        /// <summary>
        /// Stays null until Main assigns it.
        /// </summary>
        private static SentryVMService theService;

        #endregion


        public static SentryVMService GetServiceHandle()
        { return theService; }
  
        public SentryVMService()
        {
            // CreateEventSource throws if the source is already registered, hence the check.
            if (!EventLog.SourceExists(appEventSource))
            {
                EventLog.CreateEventSource(appEventSource, serviceLog);
            }
            // Source and Log must be set before any WriteEntry, and every catch block in this
            // class depends on that.
            appEventLog.Source = appEventSource;
            appEventLog.Log = serviceLog;

            InitializeComponent();
        }


        /// <summary>
        /// With AutoLog true, ServiceBase itself also writes start and stop entries to the event
        /// log alongside these messages.
        /// </summary>
        protected void InitializeComponent()
        {
            try
            {
                this.ServiceName = SentryVMService.serviceName;
                this.CanStop = true;
                this.CanPauseAndContinue = false;
                this.AutoLog = true;
            }
            catch (Exception e)
            {
                string exceptMsg = "In constructor InitializeComponent() exception:\n\r" + e.ToString();
                appEventLog.WriteEntry(exceptMsg);
            }
        }
        
        protected override void OnStart(string[] args)
        {
            try
            {
                WriteAppLog("In OnStart()");
                try
                {
                    RequestAdditionalTime(extraTime);
                }
                catch (NotImplementedException)
                {
                    // Mono's service host has no service manager to ask.
                }
                // Without a licence, nothing below runs and the start fails; the logs are open
                // before, so the refusal is logged.
                SentryVMwareHostCollector.StartLogs();
                if (RalmedexLicense.SentryVmAcquire()==false)
                    throw new Exception("Sentry VM could not acquire license.  Shutting down.\r\n");

                SavePublicKey();
                SentryVMwareHostCollector.SentryVMProvider();
                serviceStarted = true;
            }
            catch (ArgumentException a)
            {
                string exceptMsg = "In OnStart argument exception:\n\r" + a.ToString();
                appEventLog.WriteEntry(exceptMsg);   
                throw a;
            }
            catch (Exception  e)
            {
                // Closes the logs opened above before rethrowing, so a failed start, including a
                // licence refusal, leaves them shut.
                string exceptMsg = "In OnStart exception:\n\r" + e.ToString();
                appEventLog.WriteEntry(exceptMsg); 
                SentryVMwareHostCollector.StopLogs();
                throw e;
            }
        }

        private static void SavePublicKey()
        {
            string dirname = AppDomain.CurrentDomain.BaseDirectory;
            const string fname = "rsa_psvm.xml";
            // For example, a BaseDirectory of C:\Svc\ gives C:\Svc\rsa_psvm.xml.
            string fullpathname = System.IO.Path.Combine(dirname, fname);

            RalmedexKeyUtil.SavePublicKey(fullpathname, KeyContainer);
        }

        protected override void OnStop()
        {
            // Exceptions are logged and swallowed, so the stop always completes from the service
            // manager's side.
            try
            {
                WriteAppLog("In OnStop, set exit event");
                SentryVMwareHostCollector.StopSentryVMProvider();
                serviceStarted = false;
            }
            catch (Exception e)
            {
                string exceptMsg = "In OnStop() exception:\n\r\t" + e.ToString();
                appEventLog.WriteEntry(exceptMsg);
            }
        }
        
		protected override void OnPause()
        {
            try
            {
                appEventLog.WriteEntry("In OnPause() and serviceStarted = " + serviceStarted.ToString());
            }
            catch (Exception e)
            {
                string exceptMsg = "In OnPause exception:\n\r" + e.ToString();
                appEventLog.WriteEntry(exceptMsg);
            }
        }

        protected override void OnContinue()
        {
            try
            {
                appEventLog.WriteEntry("In OnContinue()and serviceStarted = " + serviceStarted.ToString());  
            }
            catch (Exception e)
            {
                string exceptMsg = "In OnContinue exception:\n\r" + e.ToString();
                appEventLog.WriteEntry(exceptMsg);
            }
        }

        /// <summary>
        /// Returns local time as MM/dd/yyyy HH:mm:ss:fff followed by " - ", padding each field by
        /// hand.
        /// </summary>
        internal static string GetFormattedDateTimeEx()
        {
            string month, day, hour, min, sec, mSec=null;


            // Now is read once so that all the fields come from the same instant.
            DateTime n = DateTime.Now;

            if (n.Month < 10)
                month = "0" + n.Month;
            else
                month = n.Month.ToString();

            if (n.Day < 10)
                day = "0" + n.Day;
            else
                day = n.Day.ToString();

            // Hour runs 0 to 23, so this is a 24-hour clock.
            if (n.Hour < 10)
                hour = "0" + n.Hour;
            else
                hour = n.Hour.ToString();

            if (n.Minute < 10)
                min = "0" + n.Minute;
            else
                min = n.Minute.ToString();

            if (n.Second < 10)
                sec = "0" + n.Second;
            else
                sec = n.Second.ToString();

            //- to ensure the same length for the milisecond, assign it "0" if less than 10
            if (n.Millisecond < 10)
                mSec = "0";

            //- to make another condition for milisec, assign "0" after the 0 if the latter is less than 10
            //- as an example, number of miliseconds 4 will be seen as "004" not "04" or "4"
            if (n.Millisecond < 100)
                mSec = mSec + "0" + n.Millisecond;
            else
                mSec = n.Millisecond.ToString();

            return month + "/" + day + "/" + n.Year + " " + hour + ":" + min + ":" + sec + ":" + mSec + " - ";
        }

        //- used to generate error log
        private static void WriteAppLog(string msg)
        {
            string csNow = GetFormattedDateTimeEx();
			// The timestamp goes on a new line after the message, so each entry starts with its
			// text.
			msg = msg + "\r\n" + csNow;

            appEventLog.WriteEntry(msg);
                
        }


        /// <summary>
        /// ServiceBase.Run blocks until the service stops. Exceptions here are logged rather than
        /// rethrown, so the process exits normally.
        /// </summary>
        static void Main()
        {
            try {
                theService = new SentryVMService();

                ServiceBase[] ServicesToRun = new ServiceBase[] { theService };
                ServiceBase.Run(ServicesToRun);
            }
            catch (ArgumentException a)
            {
                string exceptMsg = "In Main()argument exception:\n\r" + a.ToString();
               
                appEventLog.WriteEntry(exceptMsg);
            }
            catch (Exception e)
            {
                string exceptMsg = "In Main() exception:\n\r" + e.ToString();
               
                appEventLog.WriteEntry(exceptMsg);
            }
        }
    }
}
