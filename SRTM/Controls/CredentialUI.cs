/*
 * A wrapper over CredUIPromptForCredentials. Prompt fills a CREDUI_INFO with the caption, the
 * message and the parent window, and passes two preallocated buffers for the user name and
 * password. A successful result becomes a PromptCredentialsResult.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SRTM.Controls
{
    /// <summary>The Windows credentials dialog (credui.dll), asking for a login to target.</summary>
    public static class CredentialUI
    {
        /// <summary>
        /// Sequential, Unicode layout matches the native structure, so the strings are marshalled
        /// as wide-character pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        /// <summary>
        /// These are buffer sizes in characters; they become the StringBuilder capacities that are
        /// passed as the maximum lengths.
        /// </summary>
        private const int CREDUI_MAX_USERNAME_LENGTH = 513;
        private const int CREDUI_MAX_PASSWORD_LENGTH = 256;
        private const int CREDUI_FLAGS_GENERIC_CREDENTIALS = 0x40000;
        private const int CREDUI_FLAGS_ALWAYS_SHOW_UI = 0x80;
        private const int CREDUI_FLAGS_DO_NOT_PERSIST = 0x2;
        private const int NO_ERROR = 0;

        [DllImport("credui.dll", CharSet = CharSet.Unicode)]
        private static extern int CredUIPromptForCredentials(ref CREDUI_INFO info, string targetName, IntPtr reserved, int authError,
            StringBuilder userName, int maxUserName, StringBuilder password, int maxPassword, ref bool save, int flags);

        /// <summary>The login entered, or null when the dialog is cancelled.</summary>
        public static PromptCredentialsResult Prompt(string caption, string message, string target, IntPtr hwndParent)
        {
            CREDUI_INFO info = new CREDUI_INFO { hwndParent = hwndParent, pszCaptionText = caption, pszMessageText = message };
            // cbSize must hold the marshalled size of the structure. It is set after the
            // initializer because Marshal.SizeOf takes the instance.
            info.cbSize = Marshal.SizeOf(info);
            StringBuilder user = new StringBuilder(CREDUI_MAX_USERNAME_LENGTH);
            StringBuilder password = new StringBuilder(CREDUI_MAX_PASSWORD_LENGTH);
            bool save = false;
            // The flags ask for generic rather than Windows credentials, force the dialog to
            // appear, and keep the login from being stored. Passing 0 as authError means no
            // earlier error is shown.
            int result = CredUIPromptForCredentials(ref info, target, IntPtr.Zero, 0, user, user.Capacity, password, password.Capacity, ref save,
                CREDUI_FLAGS_GENERIC_CREDENTIALS | CREDUI_FLAGS_ALWAYS_SHOW_UI | CREDUI_FLAGS_DO_NOT_PERSIST);
            // Any non-zero return, including a cancel, yields null rather than a partial result.
            if (result != NO_ERROR)
                return null;
            return new PromptCredentialsResult { UserName = user.ToString(), Password = password.ToString() };
        }
    }
}
