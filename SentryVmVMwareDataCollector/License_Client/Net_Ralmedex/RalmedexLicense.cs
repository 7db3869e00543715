#region Using directives

using System;
using System.Threading;

#endregion

/// <summary>
/// This namespace provides the code for the Ralmedex.NET "license client dll" to acquire a license to execute the Collector.
/// </summary>
namespace SentryVmVMwareDataCollector.License_Client.Net_Ralmedex
    {
    /// <summary>
    /// Carries the arguments into the licence worker thread and its result back. Result starts
    /// false, so a worker that fails before SetResult leaves the request reporting failure.
    /// </summary>
    class Request
    {
    private string Product;
    private string Feature;
    private int MajorVersion;
    private int MinorVersion;
    private int MajorMinorVersion;
    private int MinorMinorVersion;
    private bool Result;

    public Request() {
        Product = "";
        Feature = "";
        MajorVersion = 0;
        MinorVersion = 0;
        MajorMinorVersion = 0;
        MinorMinorVersion = 0;
        Result = false;
        }

    public Request(String Product, String Feature, int MajorVersion, int MinorVersion, int MajorMinorVersion, int MinorMinorVersion) {
        this.Product = Product;
        this.Feature = Feature;
        this.MajorVersion = MajorVersion;
        this.MinorVersion = MinorVersion;
        this.MajorMinorVersion = MajorMinorVersion;
        this.MinorMinorVersion = MinorMinorVersion;
        Result = false;
        }

    public string GetProduct() {
        return Product;
        }

    public string GetFeature() {
        return Feature;
        }

    public int GetMajorVersion() {
        return MajorVersion;
        }

    public int GetMinorVersion() {
        return MinorVersion;
        }

    public int GetMajorMinorVersion() {
        return MajorMinorVersion;
        }

    public int GetMinorMinorVersion() {
        return MinorMinorVersion;
        }

    public bool GetResult() {
        return Result;
        }

    public void SetResult(bool Result) {
        this.Result = Result;
        }
    }

    /// <summary>
    /// This class provides the interface to the Ralmedex.NET license client .. acquire a license for executing the application.
    /// 
    /// This license client uses the Ralmedex license server to control runs of this product.
    /// 
    /// This "client dll" is acquired and used at run time of this application.
    /// </summary>
    public class RalmedexLicense
        {
        /// <summary>
        /// This method is called by the business objects constructor to acquire a license for running the  application.
        /// 
        /// This application is licensed to the Product and Feature printed here.
        /// Product  = "Sentry VM";
        /// Feature  = "Collection" ; version 2.0.0.0
        /// </summary>
        /// <returns>boolean result of license acquire</returns>
        /// 
        public static bool SentryVmAcquire()
        {
            // The failure is logged here only when the acquire returns false, which includes a
            // failure through an exception.
            bool rc = RalmedexClientAcquire();

            if (rc == false)
                log.LogLicenseFailure();

            return rc;
        }

        /// <summary>
        /// This method is called by this software installation routine to install the license, and create a license file.
        /// The license file locks the  onto this computer, so you can't move it
        /// </summary>
        /// <returns>boolean result of license install</returns>
        public static bool RalmedexClientInstall() {
            ParameterizedThreadStart ThreadStart;
            Thread thread;
            Request request;

            try {
                // The native call runs on its own thread so it gets a single-threaded apartment,
                // whatever the apartment of the calling thread.
                ThreadStart = new ParameterizedThreadStart(Install);
                thread = new Thread(ThreadStart);

                request = new Request();

                // SetApartmentState has to come before Start; once the thread has started it
                // throws instead.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(request);
                // Join has no timeout, so this returns only after the native Install has returned.
                thread.Join();
                // Read after Join, so the worker's SetResult is visible here.
                return request.GetResult();
            } catch(Exception e) {
                string logMsg = "RalmedexClientInstall() caught exception:\r\n" + e.Message.ToString() + "\r\n";
                log.WriteAppEventLog(1, logMsg);
                log.Flush();
                return false;
            }
        }

        private static bool RalmedexClientAcquire() {
            ParameterizedThreadStart ThreadStart;
            Thread thread;
            Request request;

            try {
                ThreadStart = new ParameterizedThreadStart(Acquire);
                thread = new Thread(ThreadStart);

                request = new Request("Sentry VM", "Collection", 2, 0, 0, 0);

                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(request);
                thread.Join();
                return request.GetResult();
            } catch(Exception e) {
                string logMsg = "RalmedexClientAcquire() caught exception:\r\n" + e.Message.ToString() + "\r\n";
                log.Event(2, logMsg);
                log.Flush();
                return false;
            }
        }

        /// <summary>
        /// Exceptions are caught inside the worker because one left unhandled on a thread ends the
        /// whole process. The request then keeps Result false.
        /// </summary>
        private static void Install(object param) {
            try {
                Request r = (Request)param;
                bool Result = License.Install();
                r.SetResult(Result);
            } catch(Exception e) {
                string logMsg = "in RalmedexLicenseClient Install() caught exception:\r\n" + e.Message.ToString() + "\r\n";
                log.WriteAppEventLog(1, logMsg);
            }
        }

        private static void Acquire(object param) {
            try {
                // A param that is not a Request makes this cast throw, and the catch below handles
                // it.
                Request r = (Request)param;
                bool Result = License.Acquire(r.GetProduct(), r.GetFeature(), r.GetMajorVersion(), r.GetMinorVersion(), r.GetMajorMinorVersion(), r.GetMinorMinorVersion());
                r.SetResult(Result);
            } catch(Exception e) {
                string logMsg = "in RalmedexLicenseClient Acquire() caught exception:\r\n" + e.Message.ToString() + "\r\n";
                log.Event(2, logMsg);
                log.Flush();
            }
        }
    }

}
