/*
 * Loops forever: every 1,200,000 ms (20 minutes) it looks up the current VM by name through
 * ESXTool.cb and logs the call.
 */
using System.Threading;

namespace PrireVan
{
    public class KeepAliveThread
    {
        public KeepAliveThread()
        {
        }

        public static void KeepAlive()
        {
            while (true)
            {
                Thread.Sleep(1200000);
                ESXTool.cb.getServiceUtil().GetDecendentMoRef((VimApi.ManagedObjectReference)null, "VirtualMachine", ESXTool.cli_vmname);
                Log.log_operation("KeepAlive function");
            }
        }
    }
}
