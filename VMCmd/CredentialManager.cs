/*
 * Wraps the parameter XML file so each credential becomes a root-level element. The user and
 * password values stored in it are the strings returned by
 * RalmedexEncryptionUtil.EncryptWithPublicKey, called with the key loaded at construction and the
 * given container name. Every save and removal goes through XmlUtil, which reloads and rewrites
 * the whole file on each call, so an instance holds no XML state between calls.
 */
using ObbeVia;

namespace VMCmd
{
    internal class CredentialManager
    {
        /// <summary>
        /// Element names used directly as child XPath steps under the document root: there is one
        /// vCenter entry, and one ESX entry per hostName.
        /// </summary>
        public static string VCENTER_CREDENTIAL = "vCenterCredential";
        public static string ESXHOST_CREDENTIAL = "ESXHostCredential";

        private RalmedexPublicKey PublicKey;
        private string KeyPath = "";
        private string XmlFilePath = "";

        private string KeyContainerName = "";

        public CredentialManager(string KeyPath, string ParameterFilePath, string KeyContainerName)
        {
            this.KeyPath = KeyPath;
            this.XmlFilePath = ParameterFilePath;

            // Fills PublicKey through the ref argument; both save methods pass that field on to
            // every EncryptWithPublicKey call.
            RalmedexKeyUtil.LoadPublicKey(KeyPath, ref PublicKey);
            this.KeyContainerName = KeyContainerName;
        }

        

        public void SaveVCenterCredentials(string hostName, string userId, string password)
        {
            string userIDCipher = RalmedexEncryptionUtil.EncryptWithPublicKey(KeyContainerName, PublicKey, userId);
            string passwordCipher = RalmedexEncryptionUtil.EncryptWithPublicKey(KeyContainerName, PublicKey, password);

            XmlUtil.UpdateHostElement(XmlFilePath, VCENTER_CREDENTIAL, hostName, userIDCipher, passwordCipher, true);
        }

        public void RemoveVCenterCredentials()
        {
            XmlUtil.RemoveXmlElement(XmlFilePath, VCENTER_CREDENTIAL);
        }

        
        public void SaveESXHostCredentials(string hostIP, string userId, string password)
        {
            string userIDCipher = RalmedexEncryptionUtil.EncryptWithPublicKey(KeyContainerName, PublicKey, userId);
            string passwordCipher = RalmedexEncryptionUtil.EncryptWithPublicKey(KeyContainerName, PublicKey, password);

            XmlUtil.UpdateHostElement(XmlFilePath, ESXHOST_CREDENTIAL, hostIP, userIDCipher, passwordCipher, false);
        }

        public void RemoveESXHostCredentials(string hostName)
        {
            // Selects every ESX entry whose hostName child equals the argument, e.g. "esx01" gives
            // ESXHostCredential[hostName = "esx01"].
            string xmlElementIdentifier = ESXHOST_CREDENTIAL + "[hostName = \"" + hostName + "\"]";
            XmlUtil.RemoveXmlElement(XmlFilePath, xmlElementIdentifier);
        }

        
    }
}
