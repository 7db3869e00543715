/*
 * Manages one session with a VimService web-service endpoint. The constructor installs a
 * certificate validation callback and builds the ServiceInstance reference. Connect first ends any
 * existing session, then configures a new client, fetches the service content, logs in, marks the
 * connection as Connected and raises AfterConnect. Disconnect raises BeforeDisconnect while the
 * client is still live, logs out, disposes and clears the client, then raises AfterDisconnect.
 * PropCol and Root read from the fetched service content, so they are valid only between Connect
 * and Disconnect.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SRTM.Controls;
using VimApi;

namespace SRTM
{
    public class SvcConnection
    {
        public enum ConnectionState { Connected, Disconnected };

        protected VimService _service;
        protected ConnectionState _state;
        protected ServiceContent _sic;
        protected ManagedObjectReference _svcRef;

        public PromptCredentialsResult ProxyCredentials { get; set; }

        public event ConnectionEventHandler AfterConnect;
        public event ConnectionEventHandler AfterDisconnect;
        public event ConnectionEventHandler BeforeDisconnect;

        /// <summary>
        /// Reads VI_IGNORECERT once and caches the result in _IgnoreCert, so later changes to the
        /// variable are ignored. Only the value "true", in any letter case, enables it.
        /// </summary>
        protected bool IgnoreCert
        {
            get
            {
                if (!_IgnoreCert.HasValue)
                {
                    string viIgnoreCertValue = System.Environment.GetEnvironmentVariable("VI_IGNORECERT");
                    _IgnoreCert = "true".Equals(viIgnoreCertValue, StringComparison.InvariantCultureIgnoreCase);
                }

                return _IgnoreCert.Value;
            }
        }
        private bool? _IgnoreCert;

        /// <summary>
        /// For more information about handling certificate validation
        /// errors that occur when invoking a Web service method see Handling Self-Signed 
        /// Certificate Exceptions on this web page  
        /// http://msdn2.microsoft.com/en-us/library/bb734887.aspx
        /// </summary>
        private bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate,
            X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts certificates with no policy errors, and accepts any certificate when
            // IgnoreCert is set.
            return sslPolicyErrors == SslPolicyErrors.None || IgnoreCert;
        }

        public SvcConnection(string svcRefVal)
        {
            // ServicePointManager holds one callback for the whole process; it applies to every
            // HTTPS request, and each new SvcConnection replaces it.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);

            _state = ConnectionState.Disconnected;
            _svcRef = new ManagedObjectReference { type = "ServiceInstance", Value = svcRefVal };
        }

        public void Connect(string url, string username, string password)
        {
            if (_service != null)
            {
                Disconnect();
            }

            _service = new VimService();
            _service.Url = url;
            // The timeout is in milliseconds: 600000 ms is 10 minutes per call.
            _service.Timeout = 600000;
            // Cookies the server sets are kept across calls made on this client.
            _service.CookieContainer = new CookieContainer();

            _service.Proxy = WebRequest.GetSystemWebProxy();
            if (ProxyCredentials != null)
                _service.Proxy.Credentials = new NetworkCredential(ProxyCredentials.UserName, ProxyCredentials.Password);

            // If this call or Login throws, _service stays set while the state remains
            // Disconnected; the next Connect call therefore runs Disconnect first.
            _sic = _service.RetrieveServiceContent(_svcRef);

            // Without a session manager, the login is skipped but the connection is still marked
            // Connected.
            if (_sic.sessionManager != null)
            {
                _service.Login(_sic.sessionManager, username, password, null);
            }
            _state = ConnectionState.Connected;

            if (AfterConnect != null)
            {
                AfterConnect(this, new ConnectionEventArgs());
            }
        }

        public void CancelTask()
        {
            try
            {
                // Aborts only while not Connected, so a pending request can be cancelled during
                // connecting while an established session is left alone; any error from Abort is
                // ignored.
                if (_service != null && _state != ConnectionState.Connected)
                {
                    _service.Abort();
                }
            }
            catch { }
        }

        public VimService Service
        {
            get { return _service; }
        }

        public ManagedObjectReference ServiceRef
        {
            get { return _svcRef; }
        }

        public ServiceContent ServiceContent
        {
            get { return _sic; }
        }

        /// <summary>
        /// Throws NullReferenceException when no service content is held, which is the case before
        /// Connect and after Disconnect.
        /// </summary>
        public ManagedObjectReference PropCol
        {
            get { return _sic.propertyCollector; }
        }

        public ManagedObjectReference Root
        {
            get { return _sic.rootFolder; }
        }

        public ConnectionState State
        {
            get { return _state; }
        }

        public void Disconnect()
        {
            if (_service != null)
            {
                if (BeforeDisconnect != null)
                {
                    BeforeDisconnect(this, new ConnectionEventArgs());
                }

                // Logout is attempted only if the service content was fetched.
                if (_sic != null)
                {
                    _service.Logout(_sic.sessionManager);
                }
                _service.Dispose();
                _service = null;
                _sic = null;
                _state = ConnectionState.Disconnected;

                if (AfterDisconnect != null)
                {
                    AfterDisconnect(this, new ConnectionEventArgs());
                }
            }
        }
    }

    /// <summary>
    /// Carries no data; handlers learn which connection raised the event from the sender argument.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
    }
}
