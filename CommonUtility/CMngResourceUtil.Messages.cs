using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CommonUtility
{
    public partial class CMngResourceUtil
    {
        /// <summary>
        /// Native exports of the message library: the loader of a module's message resources for a
        /// locale, and the lookup of one message's text (inserts %1, %2, ... stand for arguments).
        /// </summary>
        [DllImport("VxGetMsgsClr.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr LoadResourceC(string modName, uint lcid);

        [DllImport("VxGetMsgsClr.dll", CharSet = CharSet.Unicode)]
        static extern int GetMessageStringC(IntPtr mod_h, int msgID, int argCount, StringBuilder buffer, int bufferSize);

        unsafe static public HINSTANCE__* LoadResource(string modName, uint lcid)
        {
            return (HINSTANCE__*)LoadResourceC(modName, lcid);
        }

        /// <summary>
        /// Gives the text of msgID with its %n inserts replaced by strArray's items; returns 0, or
        /// the native error when the module has no such message.
        /// </summary>
        unsafe static public int GetMessageString(HINSTANCE__* modHndl, int msgID, ref string msg, object[] strArray)
        {
            StringBuilder buffer = new StringBuilder(4096);
            int argCount = strArray == null ? 0 : strArray.Length;
            int ret = GetMessageStringC((IntPtr)modHndl, msgID, argCount, buffer, buffer.Capacity);
            if (ret != 0)
                return ret;
            string text = buffer.ToString();
            // Highest insert first, so that %1 does not replace the start of %10.
            for (int i = argCount; i > 0; i--)
                text = text.Replace("%" + i, Convert.ToString(strArray[i - 1]));
            msg = text;
            return 0;
        }
    }
}
