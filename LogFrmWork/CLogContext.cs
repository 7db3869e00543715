/*
 * Holds the identity and log-location settings of one logging context and returns them through
 * getters; only the mnemonic can be set here. The level helpers funnel into LogDebugMsg with a
 * fixed level, and entry and exit tracing goes through LogInfo. Shorter overloads fill in defaults
 * and call the fuller ones, and the initialization check is asked of a native CLogWriter pointer.
 */
using System;
using Microsoft.VisualC;
using System.Data;

namespace LogFrmWork
{
	public partial class CLogContext : ILogContext
	{
        #region local_filed
        /// <summary>
        /// Raw pointer, so every read of it needs an unsafe block, as IsLogInitiated shows.
        /// </summary>
        unsafe CLogWriter *pLogWriter;
		//variables for the properties 
		private int m_Prod_Id;
		private int m_Orig_Id;
		private string m_Contexttoken;
		private string m_LogDirectory;
		private string m_LogFile;
		private string m_LogFileName;
		private string m_LogRegKey;
		private string m_LogDirValueName;
		private string m_LogLevelValueName;
		private string m_LogMnemonic;
        #endregion

        #region Method List Below
        #region ILogContext Members below
        public override int GetProductID()
		{
			return m_Prod_Id;
		} 
	
		public override int GetOriginatorID()
		{
			return m_Orig_Id;
		}
	
		public override string GetContextToken()
		{
			return m_Contexttoken;
		}
		public override string GetLogFileName()
		{
			return m_LogFileName;
		}
		public override string GetLogRegKey()
		{
			return m_LogRegKey;
		}

	
		public override string GetLogDirValueName()
		{
			return m_LogDirValueName;
		}
	
		public override string GetLogLevelValueName()
		{
			return m_LogLevelValueName;
		}

		public override string GetLogMnemonic()
		{
			return m_LogMnemonic;
		}
		public override void SetLogMnemonic(string mnemonic)
		{
			m_LogMnemonic=mnemonic;
		}

		/// <summary>
		/// Does nothing, so releasing through a CContext or disposing this object leaves every
		/// field and pLogWriter as they were.
		/// </summary>
		public override void ReleseContext() 
		{
            return;
		}
        public override int LogDebugMsg(int level, string who, string message)
        {
            //call the overloaded method
            // Every level helper below ends up here with LOG_NOFLAGS, so flags-aware output has a
            // single entry point.
            return LogDebugMsg((int)LOG_FLAG.LOG_NOFLAGS, level, who, message);
        }
		/// <summary>
		/// Passes a null file name and false for the time-stamp flag to the three-argument
		/// overload.
		/// </summary>
		public override void DumpRepositoryForDiagnosis(DataSet dsDataSet)
		{
			//call the overloaded method
			DumpRepositoryForDiagnosis(dsDataSet,null,false);
		}
	    
		public override void DumpRepositoryForDiagnosis(DataSet dsDataSet,string strFileName)
		{
			DumpRepositoryForDiagnosis(dsDataSet,strFileName,false);
 
		}
	   
		/// <summary>
		/// Logs at LOG_LEVEL_INFO (2) with the text "Entered"; LogFunctionExit mirrors it with
		/// "Exited".
		/// </summary>
		public override void LogFunctionEntry(string who)
		{
			LogInfo(who, "Entered");
		}
	
		public override void LogFunctionExit(string who)
		{
			LogInfo(who, "Exited");
		}
	
		public override void LogDbg(string who, string msg)
		{
			 LogDebugMsg((int)LOG_LEVEL.LOG_LEVEL_DBG, who, msg);
		}
	
		public override void LogInfo(string who, string msg)
		{
			LogDebugMsg((int)LOG_LEVEL.LOG_LEVEL_INFO, who, msg);
		}
	
		public override void LogWarning(string who, string msg)
		{
			LogDebugMsg((int)LOG_LEVEL.LOG_LEVEL_WARNING, who, msg);
		}
	
		/// <summary>
		/// DEBUG_LEVEL.LOG_DEBUG_LEVEL_0 is 0, the same number as LOG_LEVEL_ERROR, so LogError and
		/// LogFatalError produce identical calls.
		/// </summary>
		public override void LogError(string who, string msg)
		{
			LogDebugMsg((int)DEBUG_LEVEL.LOG_DEBUG_LEVEL_0, who, msg);
		}
	 
		public override void LogFatalError(string who, string msg)
		{
			LogDebugMsg((int)DEBUG_LEVEL.LOG_DEBUG_LEVEL_0, who, msg);
		}

		/// <summary>
		/// Unlike the level helpers, this goes to the seven-argument Log, with an empty file name
		/// and zeros for line, category and message id.
		/// </summary>
		public override void Log(string who, string msg, int logLevel)
		{
			//write it to the log
            Log(who, msg, logLevel, "", 0, 0, 0);
		}

	
		public override bool IsLogInitiated()
		{
			unsafe
			{
				return CLogWriter.IsLogInitiated(pLogWriter);
			}
		}

		public override string GetLogDirectory()
		{
			return m_LogDirectory;
		}
		public override string GetLogFile()
		{
			return m_LogFile;
		
		}
        #endregion
        #region IDisposable Members below
		/// <summary>
		/// With disposing true, the finally block still reaches base.Dispose(true) if ReleseContext
		/// throws; with false, only the base runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try
				{
					ReleseContext();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		#endregion

        #endregion
	}
}
