/*
 * Writes timestamped diagnostic messages to standard output. The overloads differ only in how many
 * strings they join, and one also appends a TimeSpan. Each one takes the same static lock, returns
 * at once while emitConsoleMsgs is false, and swallows any exception, so console trouble never
 * reaches the caller.
 */
using System;
using System.Threading;
using System.Text;

namespace SentryVmVMwareDataCollector {

    class DtsConsole {

	/// <summary>
	/// Shared by every overload so that messages from concurrent threads come out whole, one at a
	/// time.
	/// </summary>
	static private object consoleLock = new object();
	/// <summary>
	/// Checked inside the lock by every overload; while it is false, nothing is formatted or
	/// written.
	/// </summary>
	static private bool emitConsoleMsgs = false;

	// Command line console messages
	internal static void CmdConsole(StringBuilder msg1) {

	    try {
		lock (consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    // The timestamp text is joined straight onto the message with no separator, unlike
		    // log.Event, which inserts a space.
		    string formattedMsg = CollectorUtils.GetFormattedDateTime() + msg1;
		    Console.WriteLine(formattedMsg);
		}
	    } catch (Exception) {
		// ignore Console issues
		return;
	    }
	}

	internal static void CmdConsole(String msg1) {

	    try {
		lock (consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    string formattedMsg = CollectorUtils.GetFormattedDateTime() + msg1;
		    Console.WriteLine(formattedMsg);
		}
	    } catch (Exception) {
		// ignore Console issues
		return;
	    }
	}
			
	internal static void CmdConsole(String msg1, String msg2) {

	    try {
		lock (consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    string formattedMsg = CollectorUtils.GetFormattedDateTime() + msg1 + msg2;
		    Console.WriteLine(formattedMsg);
		}
	    } catch (Exception) {
		// ignore Console issues
		return;
	    }
	}

	internal static void CmdConsole(String msg1, String msg2, String msg3) {
	    try {
		// Synchronization using lock with Monitor.Enter and Monitor.Exit for .NET 2.0
		lock(consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    string formattedMsg = CollectorUtils.GetFormattedDateTime()
			+ msg1 + msg2 + msg3;
		    Console.WriteLine(formattedMsg);
		}
	    } catch (Exception) {
		// ignore Console issues
		return;
	    }
	}

	internal static void CmdConsole(String msg1, String msg2,
			                String msg3, String msg4) {
	    try {
		// Synchronization using lock with Monitor.Enter and Monitor.Exit for .NET 2.0
		lock (consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    string formattedMsg = CollectorUtils.GetFormattedDateTime()
			+ msg1 + msg2 + msg3 + msg4;
		    Console.WriteLine(formattedMsg);
		}
	    } catch (Exception) {
		// ignore Console issues
		return;
	    }
	}

	internal static void CmdConsole(String msg1, String msg2,
			                String msg3, TimeSpan elapsed) {
	    try {
		// Synchronization using lock with Monitor.Enter and Monitor.Exit for .NET 2.0
		lock (consoleLock) {
		    if (!emitConsoleMsgs) {
			return;
		    }

		    // Parts are not zero-padded: 1 day, 2 hours, 3 minutes and 4 seconds gives "1:2:3:4".
		    string duration = elapsed.Days.ToString()
			+ ":" + elapsed.Hours.ToString() + ":"
			+ elapsed.Minutes.ToString() + ":"
			+ elapsed.Seconds.ToString();

		    // Uses Write with a trailing carriage return instead of WriteLine, so the cursor
		    // returns to the line start and the next message overwrites this one in place.
		    string formattedMsg = CollectorUtils.GetFormattedDateTime()
			+ msg1 + msg2 +  msg3 + duration
			+ "\r";
		    Console.Write(formattedMsg);
		}
	    } catch (Exception) {
		return;
	    }
	}
    }
}
