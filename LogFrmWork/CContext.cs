/*
 * Wraps an ILogContext and forwards the product, originator and token queries to it. Releasing or
 * disposing passes the release on to the wrapped context once and then drops the reference.
 */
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
        public override int GetProductID()
		{
			return m_LogContext.GetProductID();
		}
		public override int GetOriginatorID()
		{
			return m_LogContext.GetOriginatorID();
		}
		public override string GetContextToken()
		{
			return m_LogContext.GetContextToken();
		}
		public override void ReleseContext()
		{
			if(m_LogContext != null) 
			{
				m_LogContext.ReleseContext();
				// Clearing the field makes a second release or dispose do nothing, but any later
				// getter call would dereference null.
				m_LogContext = null;
			}
		}
        public override ILogContext GetLogContext()
        {
            return this.m_LogContext;
        }
        #endregion

        #region IDisposable Members below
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
	}
}
