/*
 * Accumulates elapsed time and call counts for queries against three provider kinds, then logs
 * their mean times. TrackProviderQueries adds each sample to the matching total and count.
 * ReportProviderQueries later turns those totals into integer millisecond means and writes them at
 * INFO level, so they appear only when the log level allows INFO.
 */
using System;

namespace SentryVmVMwareDataCollector {

    class DtsInternalInstrumentation {

	internal long hostSystemCount;
	internal long resourcePoolCount;
	internal long virtualMachineCount;

	internal TimeSpan hostSystemTotal = TimeSpan.Zero;
	internal TimeSpan resourcePoolTotal = TimeSpan.Zero;
	internal TimeSpan virtualMachineTotal = TimeSpan.Zero;
	internal TimeSpan GetDuration(DateTime minuend, DateTime subtrahend)
	{
	    return minuend.Subtract(subtrahend);
	}

	/// <summary>
	/// The duration is minuend minus subtrahend, so passing the end time and then the start time
	/// gives a positive span. An unknown provider name is counted nowhere and is logged as WARN
	/// with ErrorCode12, which log caps at ten per thread.
	/// </summary>
	internal void TrackProviderQueries(string provider, DateTime minuend, DateTime subtrahend) {
	    TimeSpan duration = minuend.Subtract(subtrahend);

	    switch (provider) {
		case "HostSystem": {
		    hostSystemTotal = hostSystemTotal.Add(duration);
		    hostSystemCount++;
		    break;
		}
		case "VirtualMachine": {
		    virtualMachineTotal = virtualMachineTotal.Add(duration);
		    virtualMachineCount++;
		    break;
		}
		case "ResourcePool": {
		    resourcePoolTotal = resourcePoolTotal.Add(duration);
		    resourcePoolCount++;
		    break;
		}
		default: {
		    string msg2 = "TrackDuration() found unknown provider: "
			+ provider;
		    log.Event(log.WARN, log.ErrorCode12, msg2);
		    break;
		}
	    }
	}

	internal void ReportProviderQueries() {
	    long milliseconds; // in milliseconds

	    string text = "ReportProviderQueries() mean query times (milliseconds)\r\n\t\t\t";
	    // TotalMilliseconds is truncated before the integer division: 2500.7 ms over 3 samples
	    // gives 2500 / 3 = 833. A zero count reports 0 instead of dividing.
	    milliseconds = hostSystemCount > 0 ? ((long)hostSystemTotal.TotalMilliseconds / hostSystemCount) : 0;
	    text += "HostSystem mean: " + milliseconds.ToString() + " samples: "
		+ hostSystemCount.ToString() + "\r\n\t\t\t";

	    milliseconds = resourcePoolCount > 0 ? ((long)resourcePoolTotal.TotalMilliseconds / resourcePoolCount) : 0;
	    text += "ResourcePool mean: " + milliseconds.ToString() + " samples: "
		+ resourcePoolCount.ToString() + "\r\n\t\t\t";

	    milliseconds = virtualMachineCount > 0 ? ((long)virtualMachineTotal.TotalMilliseconds / virtualMachineCount) : 0;
	    text += "VirtualMachine mean: " + milliseconds.ToString() + " samples: "
		+ virtualMachineCount.ToString() + "\r\n\t\t\t";

	    log.Event(log.INFO, text);
	}
    }
}
