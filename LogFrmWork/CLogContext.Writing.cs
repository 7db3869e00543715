using System;
using System.Data;
using System.IO;
using Microsoft.Win32;

namespace LogFrmWork
{
	public partial class CLogContext
	{
		/// <summary>
		/// The level comes from HKLM\logRegKey\logLevelValueName (LOG_LEVEL scale), info when it is
		/// not set; the directory from HKLM\logRegKey\logDirValueName when that is set.
		/// </summary>
		public CLogContext(int prodId, int origId, string contextToken, string logDirectory, string logFileName,
			string logRegKey, string logDirValueName, string logLevelValueName, string logMnemonic)
		{
			m_Prod_Id = prodId;
			m_Orig_Id = origId;
			m_Contexttoken = contextToken;
			m_LogRegKey = logRegKey;
			m_LogDirValueName = logDirValueName;
			m_LogLevelValueName = logLevelValueName;
			m_LogMnemonic = logMnemonic;
			m_LogFileName = logFileName;

			int level = (int)LOG_LEVEL.LOG_LEVEL_INFO;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(logRegKey ?? "", false))
			{
				if (key != null)
				{
					logDirectory = key.GetValue(logDirValueName ?? "", logDirectory) as string;
					level = Convert.ToInt32(key.GetValue(logLevelValueName ?? "", level));
				}
			}
			m_LogDirectory = logDirectory;
			m_LogFile = Path.Combine(logDirectory, logFileName);
			Directory.CreateDirectory(logDirectory);
			unsafe
			{
				pLogWriter = CLogWriter.Create(m_LogFile, level);
			}
		}

		public override int LogDebugMsg(int flags, int level, string who, string message)
		{
			return Log(level, who + ": " + message) ? 0 : 1;
		}

		public override void Log(string who, string msg, int logLevel, string fileName, int lineNo, int catId, int msgID)
		{
			string where = String.IsNullOrEmpty(fileName) ? "" : " (" + fileName + ":" + lineNo + ")";
			Log(logLevel, who + where + ": " + (msgID != 0 ? "[" + catId + "." + msgID + "] " : "") + msg);
		}

		private bool Log(int level, string text)
		{
			unsafe
			{
				return CLogWriter.Write(pLogWriter, level, String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}", DateTime.Now, (LOG_LEVEL)level, m_Contexttoken, text));
			}
		}

		/// <summary>
		/// Writes the data set's XML into the log directory, under strFileName or, when it is null,
		/// the data set's name; bAttachTimeStamp puts the current ticks into the name.
		/// </summary>
		public override void DumpRepositoryForDiagnosis(DataSet dsDataSet, string strFileName, bool bAttachTimeStamp)
		{
			string name = strFileName ?? dsDataSet.DataSetName + ".xml";
			if (bAttachTimeStamp)
				name = Path.GetFileNameWithoutExtension(name) + "_" + DateTime.Now.Ticks + Path.GetExtension(name);
			dsDataSet.WriteXml(Path.Combine(m_LogDirectory, name), XmlWriteMode.WriteSchema);
		}
	}
}
