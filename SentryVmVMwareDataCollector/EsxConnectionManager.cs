using System.Net;
using VimApi;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// One logged-in session with a vCenter or ESX host's web service.
    /// </summary>
    internal class EsxConnectionManager
    {
        private VimService service;
        private ServiceContent svcContent;
        private ManagedObjectReference svcRef = new ManagedObjectReference { type = "ServiceInstance", Value = "ServiceInstance" };

        internal VimService getService() { return service; }
        internal ServiceContent getSvcContent() { return svcContent; }
        internal ManagedObjectReference getSvcRef() { return svcRef; }

        /// <summary>
        /// Logs in to https://host/sdk (or the URL given); a refused login throws the server's fault.
        /// </summary>
        internal void Connect(string host, string userId, string password)
        {
            Disconnect();
            // ESX hosts answer with self-signed certificates.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            VimService vim = new VimService();
            vim.Url = host.StartsWith("https://") ? host : "https://" + host + "/sdk";
            vim.CookieContainer = new CookieContainer();
            ServiceContent content = vim.RetrieveServiceContent(svcRef);
            vim.Login(content.sessionManager, userId, password, null);
            service = vim;
            svcContent = content;
        }

        internal void Disconnect()
        {
            if (service == null)
                return;
            try
            {
                service.Logout(svcContent.sessionManager);
            }
            catch (System.Exception e)
            {
                log.Event(LV.INFO, "EsxConnectionManager.Disconnect() logout failed: ", e.Message);
            }
            service.Dispose();
            service = null;
        }
    }
}
