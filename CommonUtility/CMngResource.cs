/*
 * Wraps a native module handle loaded for one module name and locale, and exposes message lookup
 * through it. The constructor gets the handle from CMngResourceUtil.LoadResource. GetMessageString
 * and ReleaseResource pass that same handle back to CMngResourceUtil, so lookups must happen
 * before the handle is released.
 */
using System;

namespace CommonUtility
{
    /// class CMngResource
    /// this class encapsulates the resource loading/management.
    /// 
    public class CMngResource : IDisposable
    {
        /// <summary>
        /// Loads the message resources of module modName for locale lcid.
        /// </summary>
        unsafe public CMngResource(string modName, uint lcid)
        {
            m_modName = modName;
            // The file name follows the same "<module>_res.dll" pattern that
            // CCCFPathManager.GetResourcePath builds.
            m_modFileName = modName + "_res.dll";
            m_lcid = lcid;
            m_ModInstance = CMngResourceUtil.LoadResource(modName, lcid);
        }

        #region IDisposable Members
        unsafe public int GetMessageString(int msgID, ref string msg, object[] objs)
        {
            return CMngResourceUtil.GetMessageString(m_ModInstance, msgID, ref msg, objs);
        }

        private void free_all_resources_()
        {
            ReleaseResource();
        }

        unsafe protected virtual void Dispose(bool disposing)
        {
            // Disposal releases the native handle through ReleaseResource.
            if (disposing) free_all_resources_();
        }

        public string GetModName()
        {
            return m_modName;
        }

        public string GetModFileName()
        {
            return m_modFileName;
        }

        public uint GetLocale()
        {
            return m_lcid;
        }

        unsafe public bool ReleaseResource()
        {
            bool bRetVal = false;

            // Clearing the handle after release makes repeated calls, such as Dispose after an
            // explicit release, return false instead of releasing twice.
            if (m_ModInstance != null)
            {
                bRetVal = CMngResourceUtil.ReleaseResource(m_ModInstance);
                m_ModInstance = null;
            }
            return bRetVal;
        }
        unsafe public void Dispose()
        {
            Dispose(true/*disposing*/);
            GC.SuppressFinalize(this);
        }
        #endregion
        unsafe  private HINSTANCE__* m_ModInstance;

        private string m_modName;

        private string m_modFileName;

        uint m_lcid;
    }
}
