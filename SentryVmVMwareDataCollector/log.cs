/*
 * Central logging front end. Each Event overload checks the message against the level filter and,
 * in the overloads that take an error code, against a per-thread cap on repeats. It then stamps
 * the message with the time and writes it both to the text log and to the queue that DtsEventLog
 * drains into the Application event log. Most overloads append the calling thread's name in
 * parentheses. Dispose and Flush pass through to the two log owners.
 */
using System;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;

namespace SentryVmVMwareDataCollector
{
    class log {		 
	/// <summary>
	/// Lower numbers are more severe; a message passes the filter only when its level is at or
	/// below logLevel.
	/// </summary>
	internal const int ERROR = 1;
	internal const int WARN = 2;
	internal const int INFO = 3;
	internal const int APPINFO = 4;
	internal const int VINFO = 5;

	/// <summary>
	/// Indexed by level minus one, so ERROR (1) maps to index 0.
	/// </summary>
	internal static string[] LOG_LEVELS = {"ERROR", "WARN", "INFO", "APPINFO", "VINFO"};

	// ERROR CODES
	internal const int ErrorCode0 = 0;
	internal const int ErrorCode1 = 1;
	internal const int ErrorCode2 = 2;
	internal const int ErrorCode3 = 3;
	internal const int ErrorCode4 = 4;
	internal const int ErrorCode5 = 5;
	internal const int ErrorCode6 = 6;
	internal const int ErrorCode7 = 7;
	internal const int ErrorCode8 = 8;
	internal const int ErrorCode9 = 9;
	internal const int ErrorCode10 = 10;
	internal const int ErrorCode11 = 11;
	internal const int ErrorCode12 = 12;
	internal const int ErrorCode13 = 13;
	internal const int ErrorCode14 = 14;
	internal const int ErrorCode15 = 15;
	internal const int ErrorCode16 = 16;
	internal const int ErrorCode17 = 17;
	internal const int ErrorCode18 = 18;
	internal const int ErrorCode19 = 19;
	internal const int ErrorCode20 = 20;
	internal const int ErrorCode21 = 21;
	internal const int ErrorCode22 = 22;
	internal const int ErrorCode23 = 23;
	internal const int ErrorCode24 = 24;
	internal const int ErrorCode25 = 25;
	internal const int ErrorCode26 = 26;
	private const int ECOUNT = 27; // last error code value plus 1 (array size)

	/// <summary>
	/// Marked ThreadStatic, so each thread keeps its own counts and ready flag, and the cap applies
	/// per thread rather than across the process.
	/// </summary>
	[ThreadStatic] private static int[] errCount = null;
	[ThreadStatic] private static Boolean isEcountReady = false;
	private const int ERR_THRESHOLD = 10;
	/// <summary>
	/// Passing this as the error code skips the repeat cap, leaving only the level filter.
	/// </summary>
	private const int OK = 99; 	// indicates no threshold check - all events are reporte  

	/// <summary>
	/// With the default of INFO, APPINFO and VINFO messages are dropped.
	/// </summary>
	private static int logLevel = INFO; // used to filter log messages below this level
		
	// ----- methods -----
	// Sets verbose level for writing to application log
	internal static void SetLogLevel(int value) {
	    logLevel = value;		    
	}

	internal static int GetLogLevel() {
	    return logLevel;		    
	}

	// Writes log error to the text log
	internal static void Event(int type, StringBuilder msg) {
	    if (CheckVerboseAndThresholds(type, log.OK)) {		
		// This overload adds no space after the timestamp and no thread name, unlike the string
		// overloads.
		String logMsg = CollectorUtils.GetFormattedDateTime() + msg + "\r\n";
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	// Writes log and optionally determines if verbose and threshold checks
	// should be bypassed
	internal static void Event(int type, String msg) {
	    if (CheckVerboseAndThresholds(type, log.OK)) {
		// A thread with no name gives empty parentheses, because a null name concatenates as empty
		// text.
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg+" ("
		    + Thread.CurrentThread.Name +")\r\n";	
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	internal static void Event(int type, int error, String msg) {
	    // Only the overloads that take an error code count toward the per-thread cap of
	    // ERR_THRESHOLD.
	    if (CheckVerboseAndThresholds(type,error)) {		
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg+" ("
		    + Thread.CurrentThread.Name +")\r\n";	
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	// Writes a pair of messages to the text log
	internal static void Event(int type, string msg1, string msg2) {
	    if (CheckVerboseAndThresholds(type,log.OK)) {				
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg1 + msg2 +" ("
		    + Thread.CurrentThread.Name +")\r\n";		
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	internal static void Event(int type, int error, string msg1, string msg2) {
	    if (CheckVerboseAndThresholds(type,error)) {				
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg1 + msg2 +" ("
		    + Thread.CurrentThread.Name +")\r\n";		
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	// Writes three messages to the text log file
	internal static void Event(int type, string msg1, string msg2,
		string msg3) {
	    if (CheckVerboseAndThresholds(type, log.OK)) {				
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg1 + msg2 + msg3
		    +" ("
		    + Thread.CurrentThread.Name +")\r\n";		
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	internal static void Event(int type, string msg1, string msg2,
		string msg3, string msg4) {
	    if (CheckVerboseAndThresholds(type, log.OK)) {				
		String logMsg = CollectorUtils.GetFormattedDateTime() +" "+ msg1 + msg2 + msg3 
		    + msg4 +" ("
		    + Thread.CurrentThread.Name +")\r\n";		
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	// Writes three messages and a timespan elapsed to a text log file
	internal static void Event(int type, string msg1, string msg2, string msg3, TimeSpan elapsed) {
	    // always write elapsed messages
	    if (CheckVerboseAndThresholds(type,OK)) {				
		// Parts are unpadded and end with a colon: 0 days, 1 hour, 5 minutes and 9 seconds gives
		// "0:1:5:9:".
		String duration = elapsed.Days.ToString()
		    + ":" + elapsed.Hours.ToString() + ":"
		    + elapsed.Minutes.ToString() + ":"
		    + elapsed.Seconds.ToString() + ":";

		String logMsg = CollectorUtils.GetFormattedDateTime() + " " + msg1 + msg2 + msg3 + duration + " ("
		    + Thread.CurrentThread.Name +")\r\n";		
		WriteAppTextLog(logMsg);
		WriteAppEventLog(type, logMsg);
	    }
	}

	// privates

	internal static void WriteAppTextLog(String logMsg) {
	    RalmedexTextLog.WriteTextLog(logMsg);
	}

	internal static void WriteAppEventLog(int type, String msg) {
	    DtsEventLog.WriteAppEventLog(type, msg);
	}

	/// <summary>
	/// The level check comes first, so a filtered message never counts toward its code's cap. For
	/// example, with ERROR and code 5, the first ten calls on a thread return true, and the
	/// eleventh and later calls return false while the count keeps rising.
	/// </summary>
	internal static Boolean CheckVerboseAndThresholds(int type, int error) {
	    if (type > logLevel) {
		return false;
	    }
	    if (error == OK) {
		return true;
	    }

	    if (!isEcountReady) {
		// establish thread safe error count table
		errCount = new int[ECOUNT];
		foreach (int elem in errCount) {
		    errCount[elem] = 0;
		}
		isEcountReady = true;
	    }

	    if (error > ECOUNT) {
		return false;
	    }

	    errCount[error]++;
	    if (errCount[error] > ERR_THRESHOLD) {
		return false;
	    }

	    return true;
	}

	internal static void LogLicenseFailure() {
	    // Logged at ERROR with the cap bypassed, and then the text log is flushed.
	    string msg = "****************************************************\r\n\r\n\t\tPerformance Sentry VM license is expired, invalid or missing\r\n\t\tplease contact Northwind Systems for current release information\r\n\t\tNorthwind Systems: http://www.northwind.example\r\n\r\n\t\tSetnryVMService ending\r\n\r\n\t\t****************************************************";
		Event(ERROR,msg);
	    Flush();	
	}
			
		
	/// <summary>
	/// Closes the text log, then disposes the event log; once it is marked closed, the event log
	/// writer skips later entries.
	/// </summary>
	internal static void Dispose() {
	    RalmedexTextLog.DisposeLogFileLocked();
	    DtsEventLog.DisposeEventLog();
	}

	internal static void Flush() {
	    RalmedexTextLog.Flush();
	}

	internal static String GetDuration(DateTime minuend, DateTime subtrahend) {

	    // Counts whole total minutes, so hours fold into minutes and nothing is padded: 1 h 2 min
	    // 3.045 s gives "62:3:45".
	    TimeSpan tDuration = minuend.Subtract(subtrahend);

	    // the time difference in 00:00:000 format
	    return ((int)tDuration.TotalMinutes).ToString() + ":" +
		tDuration.Seconds.ToString() + ":" +
		tDuration.Milliseconds.ToString() ;
	}

	internal static void LogDuration(int type, String msg, DateTime minuend, DateTime subtrahend) {

	    TimeSpan tDuration = minuend.Subtract(subtrahend);

	    // the message, then the time difference in 00:00:000 format
	    String t = msg
		+ ((int)tDuration.TotalMinutes).ToString() + ":" +
		tDuration.Seconds.ToString() + ":" +
		tDuration.Milliseconds.ToString() ;

	    // The same text goes to the log, subject to the level filter, and to the console, subject
	    // to its own flag.
	    Event(type,t);
	    DtsConsole.CmdConsole(t);
	}
    }
}
