/*
 * Defines the abstract logging-context contract and the numeric levels that callers pass into it.
 * LOG_LEVEL runs from 3 for debug down to 0 for error, and DEBUG_LEVEL maps seven names onto those
 * same four values. Dispose routes into a Dispose(bool) hook that subclasses override.
 */
using System.Data;
using System;

namespace LogFrmWork
{
    public enum LOG_LEVEL
    {
        LOG_LEVEL_DBG = 3,
        LOG_LEVEL_INFO = 2,
        LOG_LEVEL_WARNING = 1,
        LOG_LEVEL_ERROR = 0
    }
    public enum LOG_FLAG
    {
        LOG_NOFLAGS = 0
    }
    /// <summary>
    /// Names share values (6 and 5 are 3, 4 and 3 are 2, 1 and 0 are 0), so once cast to int a
    /// level cannot be told apart from its partner, and ToString may print either name.
    /// </summary>
    public enum DEBUG_LEVEL
    {
        LOG_DEBUG_LEVEL_6 = 3,
        LOG_DEBUG_LEVEL_5 = 3,
        LOG_DEBUG_LEVEL_4 = 2,
        LOG_DEBUG_LEVEL_3 = 2,
        LOG_DEBUG_LEVEL_2 = 1,
        LOG_DEBUG_LEVEL_1 = 0,
        LOG_DEBUG_LEVEL_0 = 0

    }
    /// <summary>
    /// Unlike LOG_LEVEL, the number here rises with severity: INFO is 0 and EMERG is 4.
    /// </summary>
    public enum APPL_SEVERITY
    {
        LOG_APPL_SEVERITY_EMERG = 4,
        LOG_APPL_SEVERITY_CRIT = 3,
        LOG_APPL_SEVERITY_ERR = 2,
        LOG_APPL_SEVERITY_WARNING = 1,
        LOG_APPL_SEVERITY_INFO = 0

    }
    public abstract class ILogContext : IDisposable
    {
        #region abstract Method
        public abstract int GetProductID();

        public abstract int GetOriginatorID();

        public abstract string GetContextToken();

        public abstract string GetLogFileName();

        public abstract string GetLogRegKey();

        public abstract string GetLogDirValueName();

        public abstract string GetLogLevelValueName();

        public abstract string GetLogMnemonic();

        public abstract void SetLogMnemonic(string mnemonic);

        public abstract void ReleseContext();

        public abstract int LogDebugMsg(int level, string who, string message);

        /// <summary>
        /// Overload with explicit flags; LOG_FLAG defines only LOG_NOFLAGS (0).
        /// </summary>
        public abstract int LogDebugMsg(int flags, int level, string who, string message);

        public abstract void DumpRepositoryForDiagnosis(System.Data.DataSet dsDataSet);

        public abstract void DumpRepositoryForDiagnosis(System.Data.DataSet dsDataSet, string strFileName);

        /// <summary>
        /// CLogContext's shorter dump overloads call this one with a null file name and false.
        /// </summary>
        public abstract void DumpRepositoryForDiagnosis(System.Data.DataSet dsDataSet, string strFileName, bool bAttachTimeStamp);

        public abstract void LogFunctionEntry(string who);

        public abstract void LogFunctionExit(string who);

        public abstract void LogDbg(string who, string msg);

        public abstract void LogInfo(string who, string msg);

        public abstract void LogWarning(string who, string msg);

        public abstract void LogError(string who, string msg);

        public abstract void LogFatalError(string who, string msg);

        public abstract void Log(string who, string msg, int logLevel);

        /// <summary>
        /// CLogContext's three-argument Log calls this form with "", 0, 0, 0.
        /// </summary>
        public abstract void Log(string who, string msg, int logLevel, string fileName, int lineNo, int catId, int msgID);

        public abstract bool IsLogInitiated();

        public abstract string GetLogDirectory();

        public abstract string GetLogFile();

        #endregion

        #region IDisposable Members below
        /// <summary>
        /// Empty base hook; CContext and CLogContext override it and call back in with the same
        /// flag after releasing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release the managed resources you added in
                // this derived class here.
            }
            // Release the native unmanaged resources you added in
            // this derived class here.
        }

        public void Dispose()
        {
            // Call the Dispose(bool) helper and indicate 
            // that we are explicitly disposing
            this.Dispose(true);
            // Tell the garbage collector that the object doesn't require any
            // cleanup when collected since Dispose was called explicitly.
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
