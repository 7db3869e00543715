/*
 * Shows a Windows Forms message box described by the CCCommonInterfaces message enums and converts
 * the user's choice back into those enums. ShowMessage first logs the text at info level through
 * DbgLogger, so a log context must be installed before it is called. It then maps the button set,
 * icon and default button to their MessageBox equivalents, each with its own fallback when no
 * branch matches. It chooses the help-link overload only when a link is supplied, and finally
 * translates the DialogResult into an enumMSGResults value.
 */
using System.Windows.Forms;

namespace FormContainer
{
    internal class MsgBox
    {
        /// <summary>
        /// wndParent is converted with "as IWin32Window", so a null value or an object that is not
        /// a window gives a null owner instead of an exception.
        /// </summary>
        public static CCCommonInterfaces.enumMSGResults ShowMessage(object wndParent, string strMessageText, string strCaption,
          CCCommonInterfaces.enumMSGFLAGS msgBtn, CCCommonInterfaces.enumMSGDEFAULTBTN msgDefault, CCCommonInterfaces.enumMSGICON msgIcon,
          string strHelpLink, object argNameValuePair)
        {
            DbgLogger.LogInfo("ShowMessage", strMessageText);

            // Any msgBtn value that matches no branch below keeps this single OK button.
            MessageBoxButtons msgBtns = MessageBoxButtons.OK;

            if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_ABORTRETRYIGNORE)
            {
                msgBtns = MessageBoxButtons.AbortRetryIgnore;
            }
            else if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_OK)
            {
                msgBtns = MessageBoxButtons.OK;
            }
            else if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_OKCANCEL)
            {
                msgBtns = MessageBoxButtons.OKCancel;
            }
            else if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_RETRYCANCEL)
            {
                msgBtns = MessageBoxButtons.RetryCancel;
            }
            else if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_YESNO)
            {
                msgBtns = MessageBoxButtons.YesNo;
            }
            else if (msgBtn == CCCommonInterfaces.enumMSGFLAGS.MB_YESNOCANCEL)
            {
                msgBtns = MessageBoxButtons.YesNoCancel;
            }


            // Any icon value that matches no branch below is shown with the question icon.
            MessageBoxIcon msgIcn = MessageBoxIcon.Question;

            if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONASTERISK)
            {
                msgIcn = MessageBoxIcon.Asterisk;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONERROR)
            {
                msgIcn = MessageBoxIcon.Error;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONEXCLAMATION)
            {
                msgIcn = MessageBoxIcon.Exclamation;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONHAND)
            {
                // In Windows Forms, Hand and Error share one underlying value, so MB_ICONHAND,
                // MB_ICONERROR and MB_ICONSTOP all show the same icon.
                msgIcn = MessageBoxIcon.Hand;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_INFORMATION)
            {
                msgIcn = MessageBoxIcon.Information;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_NONE)
            {
                msgIcn = MessageBoxIcon.None;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONQUESTION)
            {
                msgIcn = MessageBoxIcon.Question;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONSTOP)
            {
                msgIcn = MessageBoxIcon.Error;
            }
            else if (msgIcon == CCCommonInterfaces.enumMSGICON.MB_ICONWARNING)
            {
                msgIcn = MessageBoxIcon.Warning;
            }

            // Any default-button value that matches no branch below selects the first button.
            MessageBoxDefaultButton msgDefaultBtn = MessageBoxDefaultButton.Button1;

            if (msgDefault == CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON1)
            {
                msgDefaultBtn = MessageBoxDefaultButton.Button1;
            }
            else if (msgDefault == CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON2)
            {
                msgDefaultBtn = MessageBoxDefaultButton.Button2;
            }
            else if (msgDefault == CCCommonInterfaces.enumMSGDEFAULTBTN.MB_DEFBUTTON3)
            {
                msgDefaultBtn = MessageBoxDefaultButton.Button3;
            }

            DialogResult res;
            // Starts as MB_IDOK so that any dialog result without a branch below is reported as OK.
            CCCommonInterfaces.enumMSGResults retVal = CCCommonInterfaces.enumMSGResults.MB_IDOK;
            // A null or empty link takes the plain overload. A non-empty link uses the overload
            // with options 0 and a help file path, which adds a Help button that opens
            // strHelpLink.
            if (strHelpLink != null && strHelpLink.Length > 0)
            {
                res = MessageBox.Show(wndParent as IWin32Window, strMessageText, strCaption, msgBtns,
                    msgIcn, msgDefaultBtn, 0, strHelpLink);
            }
            else
            {
                res = MessageBox.Show(wndParent as IWin32Window, strMessageText, strCaption, msgBtns,
                    msgIcn, msgDefaultBtn);
            }

            // Each DialogResult maps to the MB_ID value of the same name; for example, a
            // YesNoCancel box closed with No returns MB_IDNO, and one closed with Cancel returns
            // MB_IDCANCEL.
            if (res == DialogResult.Abort)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDABORT;
            }
            else if (res == DialogResult.Cancel)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDCANCEL;
            }
            else if (res == DialogResult.Ignore)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDIGNORE;
            }
            else if (res == DialogResult.No)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDNO;
            }
            else if (res == DialogResult.None)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDNONE;
            }
            else if (res == DialogResult.OK)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDOK;
            }
            else if (res == DialogResult.Retry)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDRETRY;
            }
            else if (res == DialogResult.Yes)
            {
                retVal = CCCommonInterfaces.enumMSGResults.MB_IDYES;
            }

            return retVal;
        }

    }
}
