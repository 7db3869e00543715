/*
 * Bridges managed callers to a native message library. It casts an untyped module handle to
 * HINSTANCE__* for message lookup and hands handles to the native ReleaseResourceC entry for
 * release. Its disposal members free nothing.
 */
using System;
using System.Runtime.InteropServices;


namespace CommonUtility
{
    public partial class CMngResourceUtil : IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// The handle crosses as IntPtr, so ReleaseResource converts its native pointer before the
        /// call.
        /// </summary>
        [DllImport("VxGetMsgsClr.dll")]
        static extern unsafe bool  ReleaseResourceC(IntPtr/*HINSTANCE*/ mod_h);

        public CMngResourceUtil()
        {
        }

        private void free_all_resources_()
        {
        }

        unsafe protected virtual void Dispose(bool disposing)
        {
            if (disposing) free_all_resources_();
        }

        unsafe public void Dispose()
        {
            Dispose(true/*disposing*/);
            GC.SuppressFinalize(this);
        }
        #endregion

        unsafe static public int GetMessageString(void* modHndl, int msgID, ref string msg, object[] strArray)
        {
            return CMngResourceUtil.GetMessageString((HINSTANCE__*)modHndl, msgID, ref msg, strArray);
        }

        unsafe static public bool ReleaseResource(HINSTANCE__*  mod)
        {
            return ReleaseResourceC((IntPtr)mod);
        }
    }
}
