using System;
using System.IO;
using System.Xml;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// The service's run parameters, read from SentryVMParameters.xml beside the service (the file
    /// that VMCmd writes the credentials into): collectInterval (seconds), emitSmfDataOutput
    /// (true|false), outFolder (a folder under the base folder, or a full path), retryCount and
    /// retryDelay (seconds) for connecting to a host.
    /// </summary>
    internal static class DtsRunParameters
    {
        /// <summary>The RSA key container of the service, whose public key VMCmd encrypts with.</summary>
        internal const string KeyContainer = "DTS05";
        internal const string FileName = "SentryVMParameters.xml";

        internal static string GetFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
        }

        /// <summary>The text of a parameter, or null when the file or the element is missing.</summary>
        private static string GetValue(string name)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GetFilePath());
                XmlNode node = doc.DocumentElement.SelectSingleNode(name);
                return node == null || node.InnerText.Trim() == "" ? null : node.InnerText.Trim();
            }
            catch (Exception e)
            {
                log.Event(LV.WARNING, "DtsRunParameters could not read " + name + ":\r\n\t\t", e.Message);
                return null;
            }
        }

        private static int GetSeconds(string name, int defaultValue)
        {
            int value;
            return Int32.TryParse(GetValue(name), out value) && value >= 0 ? value : defaultValue;
        }

        internal static int GetCollectIntervalMsecs()
        {
            return GetSeconds("collectInterval", 60) * 1000;
        }

        internal static bool GetEmitSmfDataOutput()
        {
            return String.Equals(GetValue("emitSmfDataOutput"), "true", StringComparison.OrdinalIgnoreCase);
        }

        internal static string GetOutFolder()
        {
            return GetValue("outFolder");
        }

        internal static int GetRetryCount()
        {
            return GetSeconds("retryCount", 3);
        }

        internal static int GetRetryDelayMsecs()
        {
            return GetSeconds("retryDelay", 30) * 1000;
        }
    }
}
