using System;

namespace LogFrmWork
{
    /// <summary>
    /// Application-level context that exposes the ids and token of its log context and owns that
    /// log context.
    /// </summary>
    public abstract class IContext : IDisposable
    {
        #region abstract method
        public abstract int GetProductID();
        public abstract int GetOriginatorID();
        public abstract string GetContextToken();
        public abstract void ReleseContext();
        /// <summary>
        /// Returns null once ReleseContext has run.
        /// </summary>
        public abstract ILogContext GetLogContext();
        #endregion

        #region IDisposable Members below
        /// <summary>
        /// Same pattern as ILogContext: disposing true frees managed resources, false only native
        /// ones.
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
