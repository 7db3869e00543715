/*
 * Runs the application as a single copy per Windows session and opens the help page in a browser.
 * At startup a session-local named mutex decides which copy is first. The first copy publishes
 * ArgPasser on an IPC remoting channel whose name includes the session id. Any later copy calls
 * that object across processes so the first copy's main window comes forward, then shuts itself
 * down. Both unhandled-exception hooks are attached before that check and lead to ExceptionWindow.
 * Help launching caches the browser path taken from the registry and builds a file URL to the help
 * page that sits beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows;
using Microsoft.Win32;

namespace SRTM
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Because this derives from MarshalByRefObject, a later copy holds only a proxy, and
        /// ActivateWindow runs inside the first copy's process. It runs on a remoting thread there,
        /// not on the UI thread.
        /// </summary>
        private class ArgPasser : MarshalByRefObject
        {
            public void ActivateWindow()
            {
                if (App.Current == null) return;
                System.Windows.Threading.Dispatcher dispatcher = App.Current.Dispatcher;
                if (dispatcher == null) return;
                // Window members may only be touched on the UI thread, so the work is queued on
                // the dispatcher. BeginInvoke returns at once, so the calling copy does not wait
                // for the window to appear.
                dispatcher.BeginInvoke(new Action(delegate()
                {
                    Window win = App.Current.MainWindow;
                    if (App.Current.MainWindow == null) return;
                    // If restoring visibility or window state throws, the error is ignored so that
                    // Activate is still attempted.
                    try
                    {
                        win.Visibility = Visibility.Visible;
                        win.WindowState = WindowState.Normal;
                    }
                    catch { }
                    win.Activate();
                }));
            }
        }
        private static IEnumerable<string> _pendingServers = Enumerable.Empty<string>();
        private static readonly object _lock = new object();
        private static readonly string _logContext = "App";        
        /// <summary>
        /// Cached browser executable path. It stays empty until a registry lookup succeeds, so a
        /// failed lookup is simply retried on the next help request.
        /// </summary>
        private static string _activeBrowser = string.Empty;

        public static void LaunchHelp()
        {
            LaunchHelp(string.Empty);
        }

        /// <summary>
        /// Sends a request that has an anchor straight to the browser executable with the anchored
        /// URL as its argument. A request without an anchor, or with no usable browser path, goes
        /// through PerformLaunch and the shell.
        /// </summary>
        public static void LaunchHelp(string landingAnchor)
        {
            string request = string.Empty;
            try
            {
                if (_activeBrowser == string.Empty)
                {
                    RegistryKey key = null;
                    try
                    {
                        key = Registry.ClassesRoot.OpenSubKey(@"\http\shell\open\command\");
                        if (key != null)
                        {
                            object urlValue = key.GetValue(null);
                            if (urlValue != null)
                            {
                                // Example: the command text "C:\Browser\b.exe" -- "%1" becomes
                                // c:\browser\b.exe -- %1 after lowering and removing quotes. It
                                // does not end in .exe, so it is cut just after the last ".exe",
                                // giving c:\browser\b.exe.
                                string australia = urlValue.ToString().ToLowerInvariant().Trim();
                                Logging.Instance.Debug(_logContext, "Browser string = '{0}'", australia);
                                australia = australia.Replace("" + '"', "");
                                Logging.Instance.Debug(_logContext, "Browser string = '{0}'", australia);
                                if (!australia.EndsWith(".exe"))
                                {
                                    australia = australia.Substring(0, australia.LastIndexOf(".exe") + 4);
                                }

                                Logging.Instance.Debug(_logContext, "Browser string = '{0}'", australia);
                                _activeBrowser = australia;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Instance.Error(_logContext, ex);
                    }
                    finally
                    {
                        if (key != null)
                        {
                            key.Close();
                        }
                    }
                }

                request = Path.GetDirectoryName(typeof(App).Assembly.Location);
                request = Path.Combine(request, "SRTMHelp.htm");
                request = "file:///" + request.Replace(@"\", "/");
                if (landingAnchor == null)
                {
                    landingAnchor = string.Empty;
                }
                landingAnchor = landingAnchor.Trim();
                // A null anchor counts as empty, and "intro" is normalised to "#intro" so it can
                // be appended directly to the URL.
                if (landingAnchor.Length > 0 && !landingAnchor.StartsWith("#"))
                {
                    landingAnchor = "#" + landingAnchor;
                }

                if (landingAnchor.Length > 0 && _activeBrowser.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = "\"" + _activeBrowser + "\"";
                    process.StartInfo.Arguments = "\"" + request + landingAnchor + "\"";
                    Logging.Instance.Debug(_logContext, "Filename='{0}', arguments='{1}'", process.StartInfo.FileName, process.StartInfo.Arguments);
                    process.Start();
                }
                else
                {
                    PerformLaunch(request);
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.Error(_logContext, ex);
                if (request != null && request.Trim().Length > 0)
                {
                    PerformLaunch(request);
                }
            }
            Logging.Instance.Flush();
        }

        /// <summary>
        /// Process.Start with a single string goes through the shell, so a file URL or web address
        /// opens in the associated handler. Errors are logged and not rethrown.
        /// </summary>
        public static void PerformLaunch(string request)
        {
            try
            {
                Process.Start(request);
            }
            catch (Exception ex)
            {
                Logging.Instance.Error(_logContext, ex);
            }
        }

        public static void LaunchValteMexWebsite()
        {
            PerformLaunch("www.valtemex.com");
        }

        #region Single instance logic
        /// <summary>
        /// The Local\ prefix scopes the mutex to the current session, so users in other sessions
        /// each get their own copy.
        /// </summary>
        private static string MutexName
        {
            get
            {
                return @"Local\ValteMex_SRTM_Mutex";
            }
        }

        private static string ChannelName
        {
            get
            {
                // The session id keeps channel names from different sessions apart, matching the
                // session scope of the mutex.
                return string.Format("ValteMex_StorageResponseTimeMonitor_{0}_Channel", Process.GetCurrentProcess().SessionId);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The handlers are attached first so that failures during the single-instance check
            // are also reported.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);

            bool createdNew = true;
            try
            {
                // The mutex is created but not owned; only createdNew matters. If creating it
                // throws, this copy is treated as a later copy.
                _mutex = new Mutex(false, MutexName, out createdNew);
            }
            catch
            {
                createdNew = false;
            }
            if (!createdNew)
            {
                try
                {
                    // If the first copy is not listening, the call throws and the user is shown
                    // the single-instance message. Either way, this copy shuts down.
                    ArgPasser passer = Activator.GetObject(typeof(ArgPasser), string.Format(@"ipc://{0}/ArgPasser", ChannelName)) as ArgPasser;
                    passer.ActivateWindow();
                }
                catch (Exception)
                {
                    MessageBox.Show("Only one instance of Storage Response Time Monitor per session is allowed.");
                }
                finally
                {
                    Shutdown();
                }
            }
            else
            {
                // The channel, the service registration and the mutex exist only in the first
                // copy.
                IpcChannel ipcChannel = new IpcChannel(ChannelName);
                ChannelServices.RegisterChannel(ipcChannel, false);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ArgPasser), "ArgPasser", WellKnownObjectMode.Singleton);
                // The channel listens from its creation, before base.OnStartup opens the main
                // window, so a later launch can reach this copy.
                base.OnStartup(e);
            }
        }
        /// <summary>
        /// Keeps the mutex object reachable for the life of the application, so its named handle
        /// stays open and later copies see createdNew as false.
        /// </summary>
        private Mutex _mutex;
        #endregion
        
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                ShowUnhandledException(e.Exception);
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception. In that case null is passed on, and the
            // dialog shows its fallback text.
            Exception ex = e.ExceptionObject as Exception;
            ShowUnhandledException(ex);
            if (e.IsTerminating)
            {
                MessageBox.Show("ValteMex Storage Response Time Monitor for Windows has encountered an error and must close. We are sorry for the inconvenience.");
            }
        }
        /// <summary>
        /// Whether anything is shown depends on the ShowDebugWindowOnError setting checked in
        /// ExceptionWindow.ShowExceptionDialog.
        /// </summary>
        private static void ShowUnhandledException(Exception ex)
        {
            ExceptionWindow.ShowExceptionDialog(ex);
        }
    }
}
