using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace PrireVan
{
    public class AbortThread
    {
        /// <summary>
        /// Waits for an "abort" file in the program's folder. When it appears the run is marked
        /// as aborted: every step then stops at its next abortCheck, and the result is ABO.
        /// </summary>
        public static void AbortCheck()
        {
            string abortFile = Application.StartupPath + "\\abort";
            while (!File.Exists(abortFile))
            {
                Thread.Sleep(500);
            }
            ESXTool.iErrorType = -1;
            ESXTool.abortCheck = true;
        }
    }
}
