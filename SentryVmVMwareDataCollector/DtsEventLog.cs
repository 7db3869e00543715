using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Security;

namespace SentryVmVMwareDataCollector {
	
    class DtsEventLog {

	private const string appEventSource = "Sentry VM";  
	private const string appAppLog = "Application";	 

	static private Object appEventLock = new Object();
	/// <summary>
	/// One process-wide EventLog shared by the writer thread. Writes to it and its disposal are
	/// serialised by appEventLock.
	/// </summary>
	static private EventLog appEventLog = new EventLog(); // global EventLog

	/// <summary>
	/// FIFO of LogEntry objects. A null entry is the stop signal for the logger thread. Guarded by
	/// locking logQueue itself.
	/// </summary>
	static private Queue logQueue = new Queue();
	static private Thread logger = new Thread(new ThreadStart(ProcessMessages));
	/// <summary>
	/// This process's own event: a name would share it with every process that opens the name.
	/// </summary>
	static private EventWaitHandle messagePosted = new EventWaitHandle(false, EventResetMode.ManualReset);

	static private bool writeAppEventLog = true;
	static private bool isAppEventLogOpen = false;
	static private bool appEventLogError = false;

	// LogEntry struct class to hold event command elements
	private class LogEntry {
	    private int type;
	    private String message = "";
	    public LogEntry(int type, String message)  {
		this.type = type;
		this.message = message;
	    }

	    public int getType() {
		return type;
	    }
	    public String getMessage() {
		return message;
	    }
	}

	internal static void SetWriteAppEventLog(bool value) {
	    writeAppEventLog = value;
	}

	public static String GetAppEventSource()
	{
	    return appEventSource;
	}

	public static bool Initialize() {
	    bool status = true;
	    if (!RealizeEventLog()) {
		status = false;
	    }
	    else {
		// The writer thread is started only when the event log could be opened. Calling this again
		// while it runs does not start a second one.
		if (logger != null && !logger.IsAlive) {
		    logger.Start();
		}
	    }
	    return status;
	}

	public static void Shutdown() {
	    // null entry enqueued to signal end of logging
	    lock (logQueue) {
		// Queued behind any pending entries, so those are written before the thread stops.
		logQueue.Enqueue(null);
	    }
	    messagePosted.Set();
	}
		
	// ***** private log methods *****
	// setup and realize event log event
	static private int limit = 1;
	private static bool RealizeEventLog() {

	    if (limit > 0) {
		limit--;
		string msg
		    = "entered RealizeEventLog() error "
		    + appEventLogError.ToString()
		    + " write " + writeAppEventLog.ToString()
		    + " Open  " + isAppEventLogOpen.ToString();
		DtsConsole.CmdConsole(msg);
	    }

	    // appEventLogError stays true once set, because this path never retries the open.
	    if (appEventLogError || !writeAppEventLog) {
		return false;
	    } else {
		if (isAppEventLogOpen) {
		    return true;
		} else {
		    OpenApplicationEventLog();
		    DtsConsole.CmdConsole("exit RealizeEventLog() with appEventLogError: " + appEventLogError.ToString());
		    return !appEventLogError;
		}
	    }
	}

	private static void OpenApplicationEventLog()
	{
	    try {
		DtsConsole.CmdConsole("entered OpenApplicationEventLog()");
		// AppEventSource should already exist
		appEventLog.Source = appEventSource;
		appEventLog.MachineName = ".";
		appEventLog.Log = appAppLog;
		if (!EventLog.SourceExists(appEventLog.Source, appEventLog.MachineName)) {
		    DtsConsole.CmdConsole("in OpenApplicationEventLog()at CreateEventSource()");
		    // Creating a source needs administrative rights. Failure raises one of the exceptions
		    // below and marks the event log unusable.
		    EventLog.CreateEventSource(appEventSource, appAppLog);
		} else {
		    DtsConsole.CmdConsole("in OpenApplicationEventLog()SourceExists");
		}
		isAppEventLogOpen = true;
		appEventLogError = false;
	    } catch (ArgumentException ae) {
		DtsConsole.CmdConsole("OpenApplicationEventLog() ArgumentException: ", ae.ToString());
		appEventLogError = true;
	    } catch (InvalidOperationException ioe) {
		DtsConsole.CmdConsole("OpenApplicationEventLog() InvalidOperationException: ", ioe.ToString());
		appEventLogError = true;
	    } catch (SecurityException se) {
		DtsConsole.CmdConsole("OpenApplicationEventLog() SecurityException: ", se.ToString());
		appEventLogError = true;
	    } catch (Exception e) {
		DtsConsole.CmdConsole("OpenApplicationEventLog() exception: ", e.ToString());
		appEventLogError = true;
	    }
	}
		
	internal static void WriteAppEventLog(int type, String msg) {
	    string ts = CollectorUtils.GetFormattedDateTimeEx();
	    // The timestamp records when the entry was queued, not when the writer thread gets to it.
	    msg = msg + "\r\n" +  ts;
	    // enqueue a log event structure created with event 'type' and full 'msg'
	    lock (logQueue) {
		logQueue.Enqueue(new LogEntry(type, msg));
	    }
	    // Set after the enqueue, so the writer never wakes to find this entry missing.
	    messagePosted.Set();
	}

	protected static void ProcessMessages() {
	    // this thread runs for whole of the App lifetime. It dequeues a log event and
	    // writes it to Application event log until queue is empty and then executes a blocking
	    // wait for an event to write. A null entry signals the thread to terminate.

	    try {
		LogEntry ce = null;
		while (true) { // until null entry
		    messagePosted.WaitOne(); // wait for something to trigger a dequeue
		    lock (logQueue) {
			if (logQueue.Count != 0) {
			    ce = (LogEntry) logQueue.Dequeue();
			} else {
			    // A wake with nothing queued waits again.
			    messagePosted.Reset();
			    continue;
			}
		    }
		    // null entry is shutdown op code
		    if (ce == null) {
			return; // terminate thread
		    }

		    lock (appEventLock) {
			// Entries dequeued after DisposeEventLog are dropped, not written.
			if (isAppEventLogOpen) {
			    // An entry that the event log refuses is reported, and the writer goes on.
			    try {
				switch (ce.getType()) {
				    case (log.INFO):
				    case (log.VINFO):
					// INFO and VINFO are not written to the event log
					break;
				    case (log.ERROR):
					appEventLog.WriteEntry(ce.getMessage(), EventLogEntryType.Error);
					break;
				    case (log.WARN):
					appEventLog.WriteEntry(ce.getMessage(), EventLogEntryType.Warning);
					break;
				    case (log.APPINFO):
					appEventLog.WriteEntry(ce.getMessage(), EventLogEntryType.Information);
					break;
				    default:
					// Unknown types are recorded as warnings.
					appEventLog.WriteEntry(ce.getMessage(), EventLogEntryType.Warning);
					break;
				}
			    } catch (Exception e) {
				DtsConsole.CmdConsole("WriteAppEventLog() exception: ", e.ToString());
			    }
			}
		    }
		    // unset the event so next dequeue/WaitOne works as expected
		    lock (logQueue) {
			// The reset happens only when the queue is empty and the lock is held. A concurrent
			// enqueue therefore leaves the event set and the loop keeps draining.
			if (logQueue.Count == 0) {
			    messagePosted.Reset();
			}
		    }
		}
	    } catch (ArgumentException ae) {
		DtsConsole.CmdConsole("WriteApplEventLog() ArgumentException: ", ae.ToString());
		appEventLogError = true;
	    } catch (Exception e) {
		appEventLogError = true;
		DtsConsole.CmdConsole("WriteAppEventLog() exception: ", e.ToString());
	    }
	}

	internal static void DisposeEventLog() {
	    lock (appEventLock) {
		if (isAppEventLogOpen) {
		    appEventLog.Dispose();
		    isAppEventLogOpen = false;
		}
	    }
	}
    }
}
