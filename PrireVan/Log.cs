/*
 * Records operation messages to an append-only text file and the console, and prints progress
 * lines that an outside reader can parse from the console. Every progress line starts with "%|"
 * and uses "|" between fields. Each percentage comes from one of two pairs of static counters: the
 * transfer loop adds to the "bytes done" field, and a calc method fills in the total before the
 * first line is printed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace PrireVan
{
    public class Log
    {
        /// <summary>
        /// Shared across the process: Restore.Upload_Http_File adds to iBytesUploaded per chunk and
        /// sets it back to 0 after each file, while calcTotalBytesUpload sets the total from the
        /// file length.
        /// </summary>
        public static long iBytesUploaded = 0, iTotalBytesUpload = 0;
        public static long iBytesDownloaded = 0, iTotalBytesDownload = 0;

        public static void log_operation(string log)
        {
            // The file is opened in append mode and closed on every call, so each entry is saved
            // at once; each line is a yyyyMMddHHmmss timestamp, "|", then the message.
            string logPath = Application.StartupPath + "\\log_operation.txt";
            StreamWriter writer = new StreamWriter(logPath, true);
            writer.Write(DateAndTime.Now.ToString("yyyyMMddHHmmss") + "|");
            writer.WriteLine(log);
            writer.Flush();
            writer.Close();

            Console.Write(DateAndTime.Now.ToString("yyyyMMddHHmmss") + "|");
            Console.WriteLine(log);
        }

        public static void calcTotalBytesDownload(string remoteurl)
        {
            iTotalBytesDownload = Common.getHttpFileSize(remoteurl);
        }

        public static void calcTotalBytesUpload(string localpath)
        {
            FileInfo fi = new FileInfo(localpath);
            iTotalBytesUpload = fi.Length;
        }

        public static void log_files_restore(string localpath)
        {
            int InfoPercent = 0;
            // A zero total leaves the percentage at 0 rather than dividing by zero; for example
            // 1,000 of 3,000 bytes gives 33.33, which rounds to 33, printed as
            // "%|path|33|1000|3000".
            if (iTotalBytesUpload > 0)
                InfoPercent = Convert.ToInt32(Math.Round((double)iBytesUploaded / (double)iTotalBytesUpload * 100, 0));
            Console.WriteLine("%|" + localpath + "|" +
                Convert.ToString(InfoPercent) + "|" +
                Convert.ToString(iBytesUploaded) + "|" +
                Convert.ToString(iTotalBytesUpload));
        }

        public static void log_files_backup(string localpath)
        {
            int InfoPercent = 0;
            // Mirrors log_files_restore, but uses the download counters, whose total comes from
            // calcTotalBytesDownload.
            if (iTotalBytesDownload > 0)
                InfoPercent = Convert.ToInt32(Math.Round((double)iBytesDownloaded / (double)iTotalBytesDownload * 100, 0));
            Console.WriteLine("%|" + localpath + "|" +
                Convert.ToString(InfoPercent) + "|" +
                Convert.ToString(iBytesDownloaded) + "|" +
                Convert.ToString(iTotalBytesDownload));
        }

        public static void log_snapshot(int progress, string operation)
        {
            // Only "create" and "delete" print a line, tagged <csnapshot> or <dsnapshot>; any
            // other operation value prints nothing.
            if (operation == "create")
            {
                Console.WriteLine("%|<csnapshot>|" +
                    Convert.ToString(progress));
            }
            else if (operation == "delete")
            {
                Console.WriteLine("%|<dsnapshot>|" +
                    Convert.ToString(progress));
            }
        }
    }
}
