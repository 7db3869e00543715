/*
 * Declares an empty ServiceBase subclass with no behaviour of its own.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace SentryVMperfDataService
{
	public class SvcStatus : ServiceBase
	{
		public SvcStatus()
		{
		}
	}
}
