/*
 * Small helpers shared by the backup code: MD5 hex digests, HTTP file sizes, file-name extraction,
 * datacenter lookup, in-place text replacement, log escaping and name validation. They read the
 * shared ESXTool connection and credentials, and CheckName writes ESXTool.iErrorType before it
 * throws.
 */
using System;
using Microsoft.VisualBasic;

namespace PrireVan
{
    public class Common
    {
        public static string EncryptMD5standard(string sCleanString)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider myMd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            System.Text.UTF8Encoding myUE;
            byte[] myByte;

            myUE = new System.Text.UTF8Encoding();
            // The string is hashed as UTF-8 bytes, so non-ASCII input gives a different digest
            // than under another encoding.
            myByte = myMd5.ComputeHash(myUE.GetBytes(sCleanString));
            // BitConverter writes pairs like "9E-10-7D"; removing the dashes leaves 32 uppercase
            // hex characters.
            string sMd5 = BitConverter.ToString(myByte);
            sMd5 = Strings.Replace(sMd5, "-", string.Empty, 1, -1, CompareMethod.Binary);
            return sMd5;

        }

        public static long getHttpFileSize(string sHttpFullPath)
        {
            System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sHttpFullPath);
            httpWebRequest.Credentials = new System.Net.NetworkCredential(ESXTool.cli_username, ESXTool.cli_password);
            // The request uses the default GET method and is closed without reading the body.
            // ContentLength is -1 when the server sends no length header.
            System.Net.HttpWebResponse oHttpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
            long iSize = oHttpWebResponse.ContentLength;
            oHttpWebResponse.Close();
            return iSize;

        }

        public static string getFileName(string path)
        {
            // Only forward slashes split the path. "[ds] vm/disk.vmdk" becomes "disk.vmdk", and a
            // path without "/" comes back unchanged.
            if (path.Contains(@"/"))
            {
                return path.Substring(path.LastIndexOf(@"/") + 1);
            }

            return path;
        }

        public static string getDatacenterName(VimApi.ManagedObjectReference vmmor)
        {
            var vmh = ESXTool.cb.getServiceUtil().GetMoRefProp(vmmor, "parent");
            var datacenter = ESXTool.cb.getServiceUtil().GetMoRefProp(vmh, "parent");
            // The walk goes up two parent links and then at most one more. Whatever object it
            // reaches is the one whose name is returned.
            if (!datacenter.type.Equals("Datacenter"))
            {
                datacenter = ESXTool.cb.getServiceUtil().GetMoRefProp(datacenter, "parent");
            }
            return ESXTool.cb.getServiceUtil().GetDynamicProperty(datacenter, "name").ToString();
        }

        public static void ReplaceString(string filepath, string oldstring, string newstring)
        {
            // This SUB read the whole contect given a text file path
            // change the text given and save the file again.

            string sContent = String.Empty;
            System.IO.StreamReader srContent = System.IO.File.OpenText(filepath);
            sContent = srContent.ReadToEnd();
            // The reader must be closed before CreateText truncates and reopens the same file.
            // Every occurrence of oldstring is replaced.
            srContent.Close();
            sContent = sContent.Replace(oldstring, newstring);
            var swContent = System.IO.File.CreateText(filepath);
            swContent.Write(sContent);
            swContent.Close();

        }

        public static string formatString2TXT(string sourcestring)
        {
            // Convert the sourcestring into a correct text to output in a file. In this case it is used for the log file.
            string formattedString = sourcestring;
            // The four characters are swapped for brace tokens because log lines use them as
            // markup; "a=b|c" becomes "a{_U}b{_T}c".
            formattedString = formattedString.Replace("=", "{_U}");
            formattedString = formattedString.Replace("[", "{_Q1}");
            formattedString = formattedString.Replace("]", "{_Q2}");
            formattedString = formattedString.Replace("|", "{_T}");
            return formattedString;
        }

        public static void CheckName(string[] objectName)
        {
            // Names holding these characters would break the "?dcPath=&dsName=" query of the
            // download URL. ERR_NOTVALIDCHARACTERS is set before throwing so that callers keep it.
            string[] invalidChars = new[] { "+", "&", "#", "%" };
            // The check stops at the first bad character found in the first name that has one.
            foreach (string name in objectName)
            {
                foreach (string invalid in invalidChars)
                {
                    if (name.Contains(invalid))
                    {
                        ESXTool.iErrorType = ESXTool.ERR_NOTVALIDCHARACTERS;
                        throw new Exception("Invalid char: \"" + invalid + "\" in \"" + name + "\"");
                    }
                }
            }
            return;
        }

    }
}
