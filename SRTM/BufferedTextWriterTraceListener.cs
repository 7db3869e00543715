/*
 * Collects trace output in memory and appends it to a log file only when Flush or Close runs.
 * Write and WriteLine add strings to a shared list under _bufferLock. OnTimerTick takes a snapshot
 * of that list, empties it, and writes the snapshot under _fileLock, first trimming the file's
 * older content when MaxLogFileSize would be passed. If opening or writing raises an IOException,
 * the target path switches to a new GUID-prefixed name in the same directory and the write is
 * tried again, up to three attempts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Timers;

namespace SRTM
{
    class BufferedTextWriterTraceListener : TraceListener
    {
        /// <summary>
        /// Not readonly: a failed write replaces it with a new file name, and every later flush
        /// keeps using that name.
        /// </summary>
        private string _targetFile;
        /// <summary>
        /// Zero or less turns size limiting off; otherwise it is compared with the file length in
        /// bytes.
        /// </summary>
        public int MaxLogFileSize { get; set; }

        private List<string> _pendingMessages = new List<string>();
        private readonly object _bufferLock = new object();
        private readonly object _fileLock = new object();

        public BufferedTextWriterTraceListener(string targetFile)
        {
            _targetFile = targetFile;
        }

        public override void Write(string message)
        {
            lock (_bufferLock) _pendingMessages.Add(message);
        }

        public override void WriteLine(string message)
        {
            Write(message + "\r\n");
        }

        
        private void OnTimerTick(Object status)
        {
            List<string> pendingMessages;
            lock (_bufferLock)
            {
                if (_pendingMessages.Count == 0) return;
                // Copying and clearing under the buffer lock lets other threads keep writing while
                // the slow file work runs outside that lock.
                pendingMessages = new List<string>(_pendingMessages);
                _pendingMessages.Clear();
            }

            // lock (_fileLock) is inside try because file could be locked from outside
            int attempts = 0;
            do
            {
                try
                {
                    lock (_fileLock)
                    {
                        FileStream logFile = null;
                        try
                        {
                            logFile = new FileStream(_targetFile, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            // Seeking to the end makes the later writes append.
                            logFile.Position = logFile.Length;

                            // Sums string lengths in characters, and that sum is what gets
                            // compared against the file's byte length.
                            int writeSize = 0;
                            foreach (string msg in pendingMessages)
                                writeSize += msg.Length;

                            // shrink file if MaxLogFileSize will be exceeded
                            if (MaxLogFileSize > 0 && logFile.Length + writeSize >= MaxLogFileSize)
                            {
                                try
                                {
                                    // Keeps the newest bytes so that old content plus the new
                                    // batch fits the limit. With MaxLogFileSize 1000, a 900-byte
                                    // file and 200 characters pending, reduceSize is 800; the last
                                    // 800 bytes are kept, and the file reaches 1000 after the
                                    // append. When the batch alone reaches the limit, reduceSize
                                    // is 0 and the file is left unchanged.
                                    int reduceSize = MaxLogFileSize - writeSize;
                                    reduceSize = reduceSize < 0 ? 0 : reduceSize;
                                    reduceSize = Math.Min(reduceSize, (int) logFile.Length);
                                    byte[] reduceData = new byte[reduceSize];

                                    if (reduceSize > 0)
                                    {
                                        logFile.Position = logFile.Length - reduceSize;
                                        logFile.Read(reduceData, 0, reduceSize);
                                        
                                        logFile.Close();
                                        // Truncate empties the file, so the saved tail is written
                                        // from the start and the stream is left at its end for the
                                        // append that follows.
                                        logFile = new FileStream(_targetFile, FileMode.Truncate, FileAccess.Write);
                                        logFile.Write(reduceData, 0, reduceSize);
                                    }
                                }
                                catch 
                                {
                                    // ignored
                                }
                            }

                            // Disposing the writer also closes logFile, so the finally block below
                            // flushes it only while it is still open.
                            using (StreamWriter writer = new StreamWriter(logFile))
                            {
                                foreach (string message in pendingMessages)
                                    writer.Write(message);
                            }
                        }
                        // A locked file goes on to the retry below.
                        catch (Exception e) when (!(e is IOException))
                        {
                            // ignored
                        }
                        finally
                        {
                            // Runs before an IOException reaches the retry handler, so the handle
                            // is released before another file name is tried.
                            if (logFile != null)
                            {
                                if (logFile.CanWrite)
                                    logFile.Flush();
                                logFile.Close();
                                logFile.Dispose();
                            }
                        }
                    }
                }
                // Locked File
                catch (IOException e)
                {
                    // Each locked-file failure counts toward the three-attempt limit; once it is
                    // reached the loop ends and this snapshot is not written.
                    attempts++;

                    string fileName = Path.GetFileName(_targetFile);
                    string directory = Path.GetDirectoryName(_targetFile);
                    // A GUID prefix gives a name no other process holds: app.log becomes a GUID
                    // followed by app.log, in the same folder.
                    fileName = Guid.NewGuid() + fileName;
                    _targetFile = Path.Combine(directory, fileName);

                    // The notice goes first in the batch, so the new file opens with the path it
                    // moved to.
                    pendingMessages.Insert(0, "Log file locked. New file name: " + _targetFile + "\r\n");
                    continue;
                }
                catch { /*ignored*/}
                // Reached after a successful write or a swallowed non-IO error; neither case
                // retries.
                break;
            } while (attempts < 3);
        }

        public override void Flush()
        {
            OnTimerTick(null);
            base.Flush();
        }

        public override void Close()
        {
            // What is still buffered is written before the listener closes.
            Flush();
            base.Close();
        }
    }
}
