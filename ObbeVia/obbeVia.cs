/*
 * Moves a string between two parties with RSA, using a key pair kept in a named key container.
 * SavePublicKey writes the container's public modulus and exponent to an XML file. LoadPublicKey
 * reads that file back into a RalmedexPublicKey. EncryptWithPublicKey encrypts UTF-8 text for that
 * key and returns Base64. Decrypt, run where the same container holds the private key, reverses
 * it.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography;
using System.Security.Principal;

namespace ObbeVia
{
    public class RalmedexEncryptionUtil
    {
        /// <summary>
        /// Opening the provider by container name uses the key pair stored there; if the container
        /// has none, a new pair is created, and it cannot decrypt text made for another key.
        /// </summary>
        public static string Decrypt(string ContainerName, string cipherText)
        {
            
            string plaintext = "";

            CspParameters csppTmp = new CspParameters();
            csppTmp.KeyContainerName = ContainerName;

            using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csppTmp))
            {
                byte[] bytCipherText = Convert.FromBase64String(cipherText);

                // False selects PKCS#1 v1.5 padding, which matches the setting
                // EncryptWithPublicKey uses; a mismatch or a different key throws a
                // CryptographicException.
                byte[] bytPlaintext = rsa.Decrypt(bytCipherText, false);

                plaintext = System.Text.Encoding.UTF8.GetString(bytPlaintext);  
            }

            return plaintext;
        }

        public static string EncryptWithPublicKey(string ContainerName, RalmedexPublicKey PublicKey, string plainText)
        {
            byte[] ciphertext;
            
            // The public key goes into a temporary key, not into the named container: importing
            // it there would overwrite the container's own key pair, which Decrypt needs.
            using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The temporary key's parameters are exported only as a template; its modulus and
                // exponent are replaced next, so the result is encrypted for the loaded key's
                // owner.
                RSAParameters rsaParams = rsa.ExportParameters(false);
                rsaParams.Modulus = PublicKey.GetModulus();
                rsaParams.Exponent = PublicKey.GetExponent();

                rsa.ImportParameters(rsaParams);

                // Keeps the imported public key from being stored in any container.
                rsa.PersistKeyInCsp = false;

                byte[] plaintext = Encoding.UTF8.GetBytes(plainText);
                // PKCS#1 v1.5 padding takes 11 bytes, so a 2048-bit key gives a 256-byte
                // ciphertext and accepts at most 245 bytes of UTF-8 text; longer input throws.
                ciphertext = rsa.Encrypt(plaintext, false);

                rsa.Clear();
            }
            return Convert.ToBase64String(ciphertext);

        }
    }
    
    public class RalmedexPublicKey
    {
        byte[] modulus;
        byte[] exponent;

        /// <summary>
        /// Keeps references to the given arrays, and the getters return those same arrays, so
        /// changing them afterwards changes the key.
        /// </summary>
        public RalmedexPublicKey(byte[] modulus, byte[] exponent)
       {
			this.modulus = modulus;
			this.exponent = exponent;
		}

        public byte[] GetModulus()
        {
            return this.modulus;
        }

        public byte[] GetExponent()
        {
            return this.exponent;
        }
    }

    public class RalmedexKeyUtil
    {
        /// <summary>
        /// Returns true whenever it returns; a missing file or bad Base64 throws instead. A missing
        /// or empty modulus or exponent element leaves that part null.
        /// </summary>
        public static bool LoadPublicKey(string Path, ref RalmedexPublicKey publicKey)
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the file are not fetched.
            xDoc.XmlResolver = null;
            xDoc.PreserveWhitespace = true;
            xDoc.Load(Path);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
            nsmgr.AddNamespace("vm", "urn:vm-schema");

            XmlElement root = xDoc.DocumentElement;

            //load the modulus
            byte[] modulus = null;
            // The unprefixed path matches a child named modulus in no namespace, as SavePublicKey
            // writes it; the registered prefix is not used by either query.
            XmlNode node = root.SelectSingleNode("modulus", nsmgr);
            if (node != null && node.InnerXml != "")
            {
                modulus = Convert.FromBase64String(node.InnerXml);
            }

            //load the exponent
            byte[] exponent = null;
            node = root.SelectSingleNode("exponent", nsmgr);
            if (node != null && node.InnerXml != "")
            {
                exponent = Convert.FromBase64String(node.InnerXml);
            }

            publicKey = new RalmedexPublicKey(modulus, exponent);

            return true;
        }


        public static void SavePublicKey(string FullPath, string ContainerName)
        {
            CspParameters cspParams = new CspParameters();
            cspParams.KeyContainerName = ContainerName;

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
            // False exports only the public modulus and exponent, so no private key reaches the
            // file. The key remains stored in the container after Clear.
            RSAParameters rsaParams = rsa.ExportParameters(false);
            rsa.Clear();

            string modulus = Convert.ToBase64String(rsaParams.Modulus);
            string exponent = Convert.ToBase64String(rsaParams.Exponent);

            //Write out to file
            XmlDocument xDoc = new XmlDocument();
            xDoc.PreserveWhitespace = true;
            XmlElement root = xDoc.CreateElement("RSAPublicKey");
            xDoc.AppendChild(root);

            XmlElement child = xDoc.CreateElement("lastModifiedBy");
            child.InnerText = WindowsIdentity.GetCurrent().Name;
            root.AppendChild(child);

            child = xDoc.CreateElement("lastModified");
            // The "G" format follows the current culture, and LoadPublicKey does not read this
            // element or lastModifiedBy.
            child.InnerText = DateTime.Now.ToString("G");
            root.AppendChild(child);

            child = xDoc.CreateElement("modulus");
            child.InnerText = modulus;
            root.AppendChild(child);

            child = xDoc.CreateElement("exponent");
            child.InnerText = exponent;
            root.AppendChild(child);

            XmlTextWriter tw = new XmlTextWriter(FullPath, Encoding.UTF8);
            tw.Formatting = Formatting.Indented;
            xDoc.Save(tw);
            tw.Close();
        }
    }
}
