using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Resources;


namespace CommonUtility
{
    /// <summary>
    /// Builds numbered error messages of the form V-product-module-error, with optional help link
    /// text from resources.
    /// </summary>
    public class CUMIHelper
    {

        /// GetUMIMessage
        /// returns UMI message
        /// parameters -
        /// [IN] strMessageText - message text
        /// [IN] dwUmiID - UMI id
        /// [IN] lcid -
        public static String GetUMIMessage(String strMessageText, uint dwUmiID, uint lcid, uint productID)
        {
            String strOnlineURL = "";
            // Passing false skips all resource lookups, so only the code and text are returned.
            return GetUMIMessageWithHelpURL(strMessageText, dwUmiID, lcid, false, ref strOnlineURL, productID);
        }

        ///
        /// private function which gets online and offline message
        /// The flag is used for the first overloaded method GetUMIMessageWithHelpURL
        ///
        private static String GetUMIMessageWithHelpURL(String strMessageText, uint dwUmiID, uint lcid, bool bPromtOnlineHelp, ref String strOnlineURL, uint productID)
        {
            StringBuilder strBuilder;
            String strErrorCode;
            StringBuilder strUrlBuilder;

            String strURLInfo;

            CMngResource resMngr;

            strErrorCode = null;
            strBuilder = null;
            resMngr = null;
            strURLInfo = null;
            strUrlBuilder = null;

            //
            // Optional Error code
            strErrorCode = GetUMIErrorCode(dwUmiID, productID);
            strBuilder = new StringBuilder("");

            strBuilder.Append(strErrorCode);
            strBuilder.Append("\n\n");

            //append to the builder
            if (!strMessageText.EndsWith("\n"))
                strMessageText = strMessageText + "\n";

            strBuilder.Append(strMessageText);
            strBuilder.Append("\n\n");


            //
            // append online help text
            if (bPromtOnlineHelp == true)
            {
                resMngr = new CMngResource("GUIContainer", lcid);
                // The two negative numbers are message IDs in the GUIContainer resource module:
                // the first is the help prompt text, the second the URL prefix that the error code
                // is appended to.
                resMngr.GetMessageString(-1052770300, ref strURLInfo, null);
                if (!strURLInfo.EndsWith("\n"))
                    strURLInfo = strURLInfo + "\n";

                //append to the builder
                strBuilder.Append(strURLInfo);
                strBuilder.Append("\n\n");

                strBuilder.Append(String.Format(""));
                strBuilder.Append("\n");

                resMngr.GetMessageString(-1052770299, ref strURLInfo, null);
                strUrlBuilder = new StringBuilder(strURLInfo);
                strUrlBuilder.Append(strErrorCode);

                // A non-null strOnlineURL receives the URL separately; only a null one puts the
                // URL into the message body.
                if (strOnlineURL != null)
                {
                    strOnlineURL = strUrlBuilder.ToString();
                }
                else
                    strBuilder.Append(strUrlBuilder.ToString());
            }
            //resolve the string builder
            return strBuilder.ToString();
        }

        /// GetUMIMessageWithHelpURL
        /// returns UMI message. prints the FTP URL of the error ID
        /// parameters -
        /// [IN] strMessageText - message text
        /// [IN] dwUmiID - UMI id
        /// [IN] lcid -
        public static String GetUMIMessageWithHelpURL(String strMessageText, uint dwUmiID, uint lcid, uint productID)
        {
            String strOnlineURL;

            // A null holder puts the URL into the message.
            strOnlineURL = null;

            return GetUMIMessageWithHelpURL(strMessageText, dwUmiID, lcid, true, ref strOnlineURL, productID);
        }

        ///
        /// Extracts the severity portion from the UMI code -
        ///
        public static int GetUMISeverity(uint dwUmiID)
        {
            // The top two bits of the code are the severity, 0 to 3; e.g. 0xC0000000 gives 3.
            return (int)((dwUmiID >> 30) & 3);
        }

        /// GetUmiDialogParameters
        /// Consumes a UMI code and returns the help URL and message string
        /// to be displayed
        ///
        /// parameters :
        /// [OUT] strMessageText    - the message text to be displayed
        /// [OUT] strHelpURL        - the online help URL to be displayed
        /// [IN]  messageText       - the orignal message that was passed
        /// [IN]  dwUmiID           - the umi code
        /// [IN]  lcid              - locale for the retrieving help and message string
        /// [IN]  productID         - id of the product for which the URL has to be generated
        ///
        /// Remarks : Maintained for backward compatiblity. Actual implemntation takes place in the
        /// second overload.
        public static int GetUmiDialogParameters(ref String strMessageText, ref String strHelpURL, uint dwUmiID, uint lcid, uint productID)
        {
            // strMessageText is both the input text and the formatted result.
            strMessageText = GetUMIMessageWithHelpURL(strMessageText, dwUmiID, lcid, true, ref strHelpURL, productID);
            return 0;
        }

        /// GetUmiDialogParameters
        /// Consumes a UMI code and returns the help URL and message string
        /// to be displayed
        ///
        /// parameters :
        /// [OUT] strMessageText    - the message text to be displayed
        /// [OUT] strHelpURL        - the online help URL to be displayed
        /// [OUT] nMessageIcon      - the message dialog type and severity. This is pre-populated by
        ///                          the UMI code passed. Based on the UMI code one can decide the type
        ///                          of the dialog to be displayed and the icon it is to be used.
        ///                          This is a combination of nMessageIcon and message type values
        ///                          defined for the MessageBox API.
        /// [IN]  messageText       - the oroginal message that was passed
        /// [IN]  dwUmiID           - the umi code
        /// [IN]  lcid              - locale for the retrieving help and message string
        /// [IN]  productID         - id of the product for which the URL has to be generated
        ///
        unsafe public static int GetUmiDialogParameters(ref String strMessageText, ref String strHelpURL, int* nMessageIcon, uint dwUmiID, uint lcid, uint productID)
        {
            int iErrorCodeSeverity = GetUMISeverity(dwUmiID);
            // Severities 0 and 1 use the information icon (64), 2 the warning icon (48) and 3 the
            // error icon (16) of the MessageBox flags; existing bits in *nMessageIcon are kept.
            switch (iErrorCodeSeverity)
            {
                case 0:
                case 1:
                    // info type error ex( no error based on the UMI System Standards )
                    *nMessageIcon = (*nMessageIcon | 64);
                    break;

                case 2:
                    // warning type error
                    *nMessageIcon = (*nMessageIcon | 48);
                    break;

                case 3:
                    // data loss / fatal / critical
                    *nMessageIcon = (*nMessageIcon | 16);
                    break;
            }

            GetUmiDialogParameters(ref strMessageText, ref strHelpURL, dwUmiID, lcid, productID);

            return 0;
        }

        ///
        /// returns the UMI error with the error fromat V-ProductID-ModuleID-ErrorID
        /// example : V-1-10285-6005 ; format = V-%d-%d-%d
        public static String GetUMIErrorCode(uint dwUmiID, uint productID)
        {
            int iErrId, iModuleId, iProductID;
            iProductID = (int)productID;
            // The high 16 bits include the severity bits, so a code with severity set gives a
            // module number above 16383; e.g. 0x4000000A gives V-p-16384-10.
            iModuleId = (int)(dwUmiID >> 16);
            iErrId = (int)(dwUmiID & 65535);
            return String.Format("V-{0}-{1}-{2}", iProductID, iModuleId, iErrId);
        }
    }
}
