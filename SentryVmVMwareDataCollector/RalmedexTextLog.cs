using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SentryVmVMwareDataCollector
{
    /// <summary> This contains methods used to log to a text file
    /// </summary>
    [ SuppressMessage("Microsoft.Reliability", "CA2002:DoNotLockOnObjectsWithWeakIdentity" , MessageId = "textFileLock") ,
      SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.Directory.CreateDirectory(System.String)"),
      SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance"), 
      SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"),
      SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"),
      SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", MessageId = "SentryVmVMwareDataCollector.RalmedexTextLog.RealizeTextLog"),
      SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", MessageId = "SentryVmVMwareDataCollector.RalmedexTextLog.MakeTextLogFilePath")
    ]
	internal class RalmedexTextLog
        {
        /// <summary>
        /// log queue used for multiple producer/ single consumer model for logging messages
        /// </summary>
        private static Queue logQueue = new Queue();

        /// <summary>
        /// defines a logging thread and an event to wake up the thread processing the logging queue
        /// </summary>
        private static Thread logger = new Thread(new ThreadStart(ProcessMessages));
        /// <summary>
        /// Manual reset: the event stays signalled until ProcessMessages finds the queue empty and
        /// resets it. It is this process's own: a name would share it with other processes.
        /// </summary>
        private static EventWaitHandle messagePosted = new EventWaitHandle(false, EventResetMode.ManualReset);

        private const int REALIZE = 0;
        private const int CYCLE = 1;

	    /// <summary>
	    /// log file stream, writer and the flags used to decide whether to write
	    /// </summary>
	    private static FileStream logText;
        private static TextWriter logWriter;
        private static bool writeAppTextLog = true;
        private static bool isLogFileOpen = false;
        private static bool inLogFileError = false;
        private static object textFileLock = new object();

	    /// <summary>
	    /// values to declare when to cycle a log file.....
	    /// </summary>
        private static int maxTextLogBytes;
        /// <summary>
        /// Both limits stay 0 until set. At 0 the size test never passes and the age test is due at
        /// once, so every CycleLogFileStream call rolls the file over.
        /// </summary>
        private static int maxTextLogDays;

        private static string logMsg;

        private static string computerName;

	    /// <summary>
	    /// file fields for a log file
	    /// </summary>
        private static string folderPath;
        private static string filePath;

	    internal static void SetWriteAppTextLog(bool value) {
		    writeAppTextLog = value;
		    }
	    internal static void SetMaxAppTextLogBytes(int value) {
		    maxTextLogBytes = value;
		    }
	    internal static void SetMaxAppTextLogDays(int value) {
		    maxTextLogDays = value;
		    }

	    /// <summary>
	    /// Null until MakeTextLogFilePath has run.
	    /// </summary>
	    internal static string GetComputerName() {
		    return computerName;
		    }

        /// <summary>
        /// open a TextLog FileSteam if configured.
        /// Included public call from other classes
        /// </summary>
        public static bool Initialize() {
            // Returns false once inLogFileError is set. Nothing in this class clears that flag, so
            // after any failure the log stays off for the life of the process.
            bool rc = true;
            lock (textFileLock) {
		        RealizeTextLog();
            }

            if (inLogFileError) {
		        rc = false;
            } else { 
                // The writer thread is started only when the file opened without error; later
                // calls find it alive and skip Start.
                if (logger != null && !logger.IsAlive)
                    logger.Start();
            }

            return rc;
	        }

        /// <summary>
        /// Public API gives us a way to send a message to stop the log writer thread. Appends 'null' to the log queue
        /// </summary>
        public static void Shutdown()
            {
            // A null in the queue tells ProcessMessages to stop after writing what was queued
            // before it. This returns at once; it neither waits for the thread nor closes the
            // file.
            WriteTextLog(null);
            }

	    /// <summary>
	    /// opens a text log file if configured
	    /// </summary>
        private static void RealizeTextLog() {
            // Callers hold textFileLock. Does nothing when logging is off, the file is already
            // open, or an earlier error occurred.
            try {
                if (writeAppTextLog == true && isLogFileOpen == false && inLogFileError == false) {
		            /// open the app text logFileStream
		            bool rc = MakeTextLogFilePath();
		            if (rc == false) {
			            DtsEventLog.WriteAppEventLog(2, "in RealizeTextLog() no path");
			            return;
			            }

                    // Append creates the file if missing and keeps existing text. FileShare.Read
                    // lets other programs read the log while it is open.
                    logText = new FileStream(filePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                    logWriter = new StreamWriter(logText);
		            // isLogFileOpen becomes true only here, after the banner has been written and
		            // flushed.
		            WriteOpenBanner();
                    }
                } catch(IOException ioe) {
		            inLogFileError = true;
		            logMsg = "RealizeTextLog() IO Exception:\r\n" + ioe.ToString();
		            DtsEventLog.WriteAppEventLog(2, logMsg);
                } catch(Exception e) {
                    inLogFileError = true;
                    logMsg = "RealizeTextLog() exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
                }
            }

	    /// <summary>
	    /// check log file age and length, cycle to OLD if long....
	    /// </summary>
	    internal static void CycleLogFileStream()
            {
            try {
		        if (writeAppTextLog == false || isLogFileOpen == false || inLogFileError == true)
                    return;

                /// do we need to cycle the file?...check file length and age ...cycle if either is exceeded
                DateTime fileCreateTime = File.GetCreationTime(filePath);
                DateTime fileDate = fileCreateTime.Date;            // removes the time field
                DateTime nowTime = DateTime.Now;
                DateTime todayDate = nowTime.Date;                  // removes the time field
                DateTime cycleLogTime = fileDate.AddDays(maxTextLogDays);
                int isTime = todayDate.CompareTo(cycleLogTime);
                if (isTime == -1 && logText.Length < maxTextLogBytes) {
                    return;
                    }

                lock (textFileLock) {
                    // The notice goes into the old file before it is closed.
                    logMsg = CollectorUtils.GetFormattedDateTime() + filePath + "\r\n\t\t\t\t\t\texceeded duration or size limit\r\n";
                    logWriter.Write(logMsg);
			        // Clears isLogFileOpen, so messages the writer thread takes during the
			        // rollover are dropped.
			        DisposeLogFileNoLock();
			        bool rc = MakeTextLogFilePath();
			        if (rc == false) {
				        DtsEventLog.WriteAppEventLog(2, "in CycleLogFileStream() no path");
				        return;
				        }

			        /// check to see if the log file exists and rename it to the old log file
			        if (File.Exists(filePath)) {
                        string fileName = computerName + ".SentryVM.OLD.LOG";
                        String logFileToMove = Path.Combine(folderPath, fileName);
				        if (File.Exists(logFileToMove)) {
					        File.Delete(logFileToMove);
                            }
				        File.Move(filePath, logFileToMove);
			            }

                    logWriter.Dispose();
                    logText.Dispose();

                    /// reopen the log file.....
                    logText = new FileStream(filePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                    logText.Close();

                    /// set the create time on this file for correct operation of this method
			        DateTime logCreateTime = DateTime.Now;
			        File.SetCreationTime(filePath, logCreateTime);

                    logText = new FileStream(filePath, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
                    logWriter = new StreamWriter(logText);
			        WriteOpenBanner();

                    }
                } catch(IOException ioe) {
                    // After a failure here the file may be left closed, and inLogFileError then
                    // stops all further writes.
                    logMsg = "CycleLogFileStream() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch (Exception e) {
                    inLogFileError = true;
                    logMsg = "CycleLogFileStream() caught exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
                    }
		    }

	    /// <summary>
	    /// when a new log file is opened, call this to mark the time it is opened.
	    /// </summary>
	    internal static void WriteOpenBanner() {
            try {
		        // Writes two lines: a separator, then the time and path followed by " opened".
		        logMsg = CollectorUtils.GetFormattedDateTime() + " //--------------------------------------------------------------------//\r\n";
		        logWriter.Write(logMsg);

		        logMsg = CollectorUtils.GetFormattedDateTime() + filePath + " opened\r\n";
		        logWriter.Write(logMsg);
                logWriter.Flush();

		        isLogFileOpen = true;
                } catch(IOException ioe) {
                    logMsg = "WriteOpenBanner() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch(Exception e) {
                    inLogFileError = true;
		            logMsg = "WriteOpenBanner() caught exception:\r\n" + e.ToString();
		            DtsEventLog.WriteAppEventLog(2, logMsg);
		            }
            }

        /// <summary>
        /// Queues a message for the log thread and signals it.
        /// </summary>
        internal static void WriteTextLog(String logMsg) {
            // Queue is not thread-safe, so every access holds its lock. The event is set after the
            // enqueue, so the writer cannot reset it before seeing this message. Text is written
            // as given; callers supply timestamps and line endings.
            lock (logQueue) {
                logQueue.Enqueue(logMsg);
                }
            messagePosted.Set();
            }


        /// <summary>
        /// Processes log queue, writes data to the log file.
        /// </summary>
        protected static void ProcessMessages() {
            try {
                while (true) {
                    messagePosted.WaitOne();

                    // The writer's own message, not the field that CycleLogFileStream and
                    // WriteOpenBanner fill.
                    String logMsg;
                    lock (logQueue) {
                        if (logQueue.Count != 0) {
                            logMsg = (String)logQueue.Dequeue();
                            } else {
                            // A wake with nothing queued waits again.
                            messagePosted.Reset();
                            continue;
                            }
                        }

                    // A null message, queued by Shutdown, ends the thread, and anything queued
                    // after it is never written.
                    if (logMsg != null) {
                        lock (textFileLock) {
                            // Messages taken while logging is off, the file is closed or an error
                            // is set are discarded, not requeued.
                            if (writeAppTextLog == true && isLogFileOpen == true && inLogFileError == false) {
                                // There is no flush here. Text reaches the file when the writer
                                // buffer fills, on Flush, or on dispose.
                                logWriter.Write(logMsg);
                                }
                            }
                        } else {                // got an EXIT message
                        Flush();
                        break;
                        }

                    // Reset happens only when the queue is empty under its lock. A message queued
                    // after this point sets the event again, so none is left waiting.
                    lock (logQueue) {
                        if (logQueue.Count == 0) {
                            messagePosted.Reset();
                            }
                        }
                    }
                } catch (IOException ioe) {
                    logMsg = "RalmedexTextLog.ProcessMessages() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch (Exception e) {
                    inLogFileError = true;
                    logMsg = "RalmedexTextLog.ProcessMessages() caught exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
                    }
            }

	    /// <summary>
	    /// flushes the log stream buffer if open
	    /// </summary>
        internal static void Flush() {
            try {
                lock (textFileLock) {
                    if (isLogFileOpen == true) {
                        logWriter.Flush();
                        }
                    }
            } catch(IOException ioe) {
                    logMsg = "Flush() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch(Exception e) {
                    logMsg = "Flush() got exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                    }
            }

	    /// <summary>
	    /// closes the log file if it is open...
	    /// ..the caller must already hold the file lock
	    /// </summary>
        private static void DisposeLogFileNoLock() {
            // The caller must hold textFileLock. Disposing the writer also closes logText.
            try { 
                if (isLogFileOpen == true) {
                    logWriter.Flush();
                    logWriter.Dispose();
                    isLogFileOpen = false;
                    }
                } catch(IOException ioe) {
                    logMsg = "DisposeLogFileNoLock() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch(Exception e) {
                    logMsg = "DisposeLogFileNoLock() got exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                    }
            }


	    /// <summary>
	    /// this is called at the time of shutdown normally
	    /// </summary>
        internal static void DisposeLogFileLocked() {
            // Does not stop the writer thread; messages it takes after this are dropped because
            // isLogFileOpen is false.
            try { 
                lock (textFileLock) {
                    if (isLogFileOpen == true) {
                        logWriter.Flush();
                        logWriter.Dispose();
                        isLogFileOpen = false;
                        }
                    }
                } catch(IOException ioe) {
                    logMsg = "DisposeLogFile() got IO exception:\r\n" + ioe.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                } catch(Exception e) {
                    logMsg = "DisposeLogFile() got exception:\r\n" + e.ToString();
                    DtsEventLog.WriteAppEventLog(2, logMsg);
		            inLogFileError = true;
                    }
            }
	    /// <summary>
	    /// This routine brings together a file path the base path, path parameter, 
	    /// and a log name to form a single string to do a file io operation with
	    /// local vars (and fields) filePath is set if OK
	    /// we need to get the computer name from the system and save it in this class for later use
	    /// </summary>
	    private static bool MakeTextLogFilePath() {
		    try {
			    folderPath = CollectorUtils.MakeFolderPath();
			    if (folderPath == null) {
				    inLogFileError = true;
				    DtsEventLog.WriteAppEventLog(2, "MakeTextLogFilePath() path error, null path");
				    return false;
			    }
			    // Null until RalmedexWinRunEnvironment.WinEnvDnsInfo has run; in that case the
			    // file is named ".SentryVM.LOG".
			    computerName = RalmedexWinRunEnvironment.GetDnsWinComputerName();
			    // A computer name "HOST1" gives "HOST1.SentryVM.LOG" inside folderPath, and the
			    // rolled-over copy is "HOST1.SentryVM.OLD.LOG".
			    string fileName = computerName + ".SentryVM.LOG";
                filePath = Path.Combine(folderPath, fileName);

			    return true;
		    } catch(IOException ioe) {
			    inLogFileError = true;
			    logMsg = "MakeTextLogFilePath() IO exception:\r\n" + ioe.Message.ToString();
			    DtsEventLog.WriteAppEventLog(2, logMsg);
			    return false;
		    } catch(Exception e) {
			    inLogFileError = true;
			    logMsg = "MakeTextLogFilePath() exception:\r\n" + e.Message.ToString();
			    DtsEventLog.WriteAppEventLog(2, logMsg);
			    return false;
			    }
            }

	}       // end of class block
}
