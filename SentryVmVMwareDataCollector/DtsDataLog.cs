/*
 * Appends comma-separated interval lines to one data file per machine through a single static
 * writer, which opens on the first write and is guarded by one lock. The header and value methods
 * only build lines for Write. StreamSizeLimit renames a full file aside, and Close releases the
 * writer, after which the next write opens the file again. A failed write is logged, not thrown.
 */
using System;
using System.IO;

namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// The interval data file (.smfdata) in the output folder, written when emitSmfDataOutput is
    /// on: a header line for each object type and interval, then one line per value.
    /// </summary>
    internal static class DtsDataLog
    {
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes; StreamSizeLimit rolls the file over once its length
        /// is at or above this.
        /// </summary>
        private const long maxStreamBytes = 10 * 1024 * 1024;
        private static readonly object dataLock = new object();
        private static StreamWriter writer;
        private static string filePath;

        private static StreamWriter Writer()
        {
            // Null before the first write and after Close. FileMode.Append keeps earlier lines,
            // and FileShare.Read lets others read the file while it is open.
            if (writer == null)
            {
                filePath = Path.Combine(CollectorUtils.MakeFolderPath(), RalmedexWinRunEnvironment.GetDnsWinComputerName() + ".SentryVM.smfdata");
                writer = new StreamWriter(new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read));
            }
            return writer;
        }

        private static void Write(string line)
        {
            lock (dataLock)
            {
                try
                {
                    Writer().WriteLine(line);
                    writer.Flush();
                }
                catch (Exception e)
                {
                    // The line is dropped. If opening failed, writer is still null and the next
                    // write tries to open again.
                    log.Event(LV.WARNING, "DtsDataLog could not write ", filePath + ": " + e.Message);
                }
            }
        }

        internal static void WriteSentryVmIntervalHeader(string objectType, int interval)
        {
            Write("#Interval," + objectType + "," + interval + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>groupAndLabel is "group,label" of the counter.</summary>
        internal static void WriteSentryVmData(string objectType, int interval, string groupAndLabel, int counterId, string instance, long value)
        {
            Write(objectType + "," + interval + "," + groupAndLabel + "," + counterId + "," + instance + "," + value);
        }

        internal static void WriteSentryVmData(string objectType, int interval, string guest, string groupAndLabel, int counterId, string instance, long value)
        {
            Write(objectType + "," + interval + "," + guest + "," + groupAndLabel + "," + counterId + "," + instance + "," + value);
        }

        /// <summary>Past its size limit the file becomes .OLD.smfdata and a new one starts.</summary>
        internal static void StreamSizeLimit()
        {
            lock (dataLock)
            {
                if (writer == null || writer.BaseStream.Length < maxStreamBytes)
                    return;
                // Close takes the same lock again, which Monitor allows on the owning thread.
                // After the rename, the next Write opens a new, empty file.
                Close();
                // Example: a file ending .SentryVM.smfdata is renamed to end
                // .SentryVM.OLD.smfdata.
                string old = Path.ChangeExtension(filePath, ".OLD.smfdata");
                // Only one old file is kept: the earlier one is deleted, because File.Move fails
                // when the target already exists.
                if (File.Exists(old))
                    File.Delete(old);
                File.Move(filePath, old);
            }
        }

        internal static void Close()
        {
            lock (dataLock)
            {
                if (writer != null)
                    writer.Close();
                writer = null;
            }
        }
    }
}
