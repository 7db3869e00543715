/*
 * Reads and writes key/value entries in list.txt in the application folder through the Win32
 * private-profile (INI) functions, addressed by section and key.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace PrireVan
{
    public class File_IO
    {
        /// <summary>
        /// VBByRefStr passes each string by reference so the function can fill lpReturnedString in
        /// place; the W entry point matches CharSet.Unicode.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileStringW")]
        private static extern int GetPrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpDefault, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpReturnedString, int nSize, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName);

        [DllImport("kernel32", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW")]
        private static extern long WritePrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName);

        /// <summary>
        /// Shared target for both methods. Main deletes this same file at startup, and List writes
        /// its listing into it.
        /// </summary>
        public static string str_INI_fullpath = Application.StartupPath + "\\list.txt";

        public static string ReadIniData(string Section, string Key)
        {
            int intReturn;
            string strText;
            string strResult = string.Empty;
            string strDefault = "";

            // The buffer holds 255 characters, so the API returns at most 254 characters plus a
            // terminator and cuts longer values.
            strText = new string(' ', 255);

            intReturn = GetPrivateProfileString(ref Section, ref Key, ref strDefault, ref strText, strText.Length, ref str_INI_fullpath);

            // The return value is the count of characters copied, for example 7 for ds1|ds2. It is
            // 0 for a missing key, which yields an empty string.
            if (intReturn > 0)
            {
                strResult = strText.Substring(0, intReturn);
            }

            return strResult;
        }

        public static void WriteIniData(string Section, string Key, string Value)
        {
            // The return value of the call is discarded.
            WritePrivateProfileString(ref Section, ref Key, ref Value, ref str_INI_fullpath);
        }
    }
}
