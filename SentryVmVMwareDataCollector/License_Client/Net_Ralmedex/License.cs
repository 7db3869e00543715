/*
 * Declares two native entry points in LicenseClient.dll; RalmedexLicense calls each one on its own
 * STA thread and copies the bool it returns into a Request.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SentryVmVMwareDataCollector.License_Client.Net_Ralmedex
{
    class License
    {
        [DllImport("LicenseClient.dll", EntryPoint = "Install")]
        public static extern bool Install();

        /// <summary>
        /// CharSet.Auto marshals the Product and Version strings as Unicode on Windows NT-based
        /// systems.
        /// </summary>
        [DllImport("LicenseClient.dll", EntryPoint = "Acquire", CharSet = CharSet.Auto)]
        public static extern bool Acquire(string Product, string Version, int MajorVersion, int MinorVersion, int MajorMinorVersion, int MinorMinorVersion);
    }

}
