using System;

namespace LogFrmWork
{
	public class CContext : IContext
	{
		#region local fields
		private ILogContext m_LogContext;
		#endregion

		public CContext(ILogContext logContext)
		{
			m_LogContext = logContext;
		}

        #region IContext Members below
        /// <summary>
        /// Throws NullReferenceException when no log context is set or after ReleseContext, and the
        /// same holds for the next two getters.
        /// </summary>
        public override int GetProductID()
		{
			int nProductID = m_LogContext.GetProductID();
			return nProductID;
		}
		public override int GetOriginatorID()
		{
			int nOriginatorID = m_LogContext.GetOriginatorID();
			return nOriginatorID;
		}
		public override string GetContextToken()
		{
			string szContextToken = m_LogContext.GetContextToken();
			return szContextToken;
		}
		/// <summary>
		/// Clearing the field makes a second call, such as Dispose after an explicit release, do
		/// nothing.
		/// </summary>
		public override void ReleseContext()
		{
			if(m_LogContext != null) 
			{
				m_LogContext.ReleseContext();
				m_LogContext = null;
			}
		}
        public override ILogContext GetLogContext()
        {
            ILogContext ctx = this.m_LogContext;
            return ctx;
        }
        #endregion

        #region IDisposable Members below
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// The finally makes base cleanup run even if releasing the log context throws.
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
	}
}
