namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// One login read from SentryVMParameters.xml: the host, and the user and password decrypted.
    /// </summary>
    internal class DtsCredential
    {
        private string hostName;
        private string userId;
        private string password;

        internal void SetHostName(string value) { hostName = value; }
        internal void SetUserId(string value) { userId = value; }
        internal void SetPassword(string value) { password = value; }
        internal string GetHostName() { return hostName; }
        internal string GetUserId() { return userId; }
        internal string GetPassword() { return password; }
    }
}
