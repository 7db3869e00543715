/*
 * Holds one host's login as three strings, each written by its setter and read back unchanged by
 * its getter, with no checks. A field that was never set reads as null, and setting it again
 * replaces the value.
 */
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

        internal void SetHostName(string value)
        {
            this.hostName = value;
        }

        internal void SetUserId(string value)
        {
            this.userId = value;
        }

        internal void SetPassword(string value)
        {
            this.password = value;
        }

        internal string GetHostName()
        {
            return this.hostName;
        }

        internal string GetUserId()
        {
            return this.userId;
        }

        internal string GetPassword()
        {
            return this.password;
        }
    }
}
