using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LogFrmWork
{
	/// <summary>
	/// The log writer behind a CLogContext: it lives in unmanaged memory, holds the log file's path
	/// and the configured level, and appends one line per message.
	/// </summary>
	public unsafe struct CLogWriter
	{
		private IntPtr m_FilePath;
		private int m_Level;

		public static CLogWriter* Create(string filePath, int level)
		{
			CLogWriter* writer = (CLogWriter*)Marshal.AllocHGlobal(sizeof(CLogWriter));
			writer->m_FilePath = Marshal.StringToHGlobalUni(filePath);
			writer->m_Level = level;
			return writer;
		}

		public static bool IsLogInitiated(CLogWriter* writer)
		{
			return writer != null && writer->m_FilePath != IntPtr.Zero;
		}

		/// <summary>
		/// Appends the line when level is at or under the configured level; returns false when
		/// nothing was written.
		/// </summary>
		public static bool Write(CLogWriter* writer, int level, string line)
		{
			if (!IsLogInitiated(writer) || level > writer->m_Level)
				return false;
			string filePath = Marshal.PtrToStringUni(writer->m_FilePath);
			lock (typeof(CLogWriter))
			{
				File.AppendAllText(filePath, line + Environment.NewLine, Encoding.UTF8);
			}
			return true;
		}
	}
}
