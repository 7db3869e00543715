using System;

using CCCommonInterfaces;

namespace Alvovio.CCF.UMIFramework
{
    public class UMIMessageBox
    {
        #region constants
        private const string HELPLINK = @"http://entsupport.example/umi/";


        //Default values
        private static uint productID = 0;

        #endregion

        #region members
        private static CCCommonInterfaces.ICCGUIStepContainer guiContainer = null;

        private uint facilityCode;
        private uint productCode;
        #endregion

        #region constructors
        public UMIMessageBox(uint facilityCode)
        {
            this.facilityCode = facilityCode;
            // Copies the static productID as it stands now, so SetProductID must be called before
            // this constructor for the value to take effect. Instances created earlier keep the
            // old value.
            this.productCode = productID;
        }

        public UMIMessageBox(uint facilityCode, uint productCode)
        {
            this.facilityCode = facilityCode;
            this.productCode = productCode;
        }
        #endregion

        #region static public methods

        static public void SetProductID(uint productID)
        {
            UMIMessageBox.productID = productID;
        }
        static public void SetGuiContainer(ICCGUIStepContainer guiContainer)
        {
            UMIMessageBox.guiContainer = guiContainer;
        }
        #endregion

        #region instance trivial methods 

        public enumMSGResults ShowMessage(object parentWindow, string messageName, string message, string caption)
        {

            return DisplayMessage(parentWindow, messageName, message, caption,
                enumMSGFLAGS.MB_OK, enumMSGDEFAULTBTN.MB_DEFBUTTON1, enumMSGICON.MB_NONE, false);
        }

        public enumMSGResults ShowMessage(object parentWindow, string messageName, string message)
        {
            return ShowMessage(parentWindow, messageName, message, "");
        }

        public enumMSGResults ShowMessage(string messageName, string message)
        {
            return ShowMessage(null, messageName, message, "");
        }
        

        public enumMSGResults ShowMessage(string messageName, string message, enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn)
        {
            return ShowMessage(null, messageName, message, "", msgBtn, msgDefaultBtn);
        }

        public enumMSGResults ShowMessage(object parentWindow, string messageName, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn)
        {
            return DisplayMessage(parentWindow, messageName, message, caption, msgBtn, msgDefaultBtn, enumMSGICON.MB_NONE, false);
        }

        public enumMSGResults ShowMessage(string messageName, string message,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon)
        {
            return ShowMessage(null, messageName, message, "", msgBtn, msgDefaultBtn, msgIcon);
        }

        public enumMSGResults ShowMessage(object parentWindow, string messageName, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon)
        {
            // Unlike the overload without an icon, this one makes the given icon override the one
            // derived from the message name.
            return DisplayMessage(parentWindow, messageName, message, caption, msgBtn, msgDefaultBtn, msgIcon, true);
        }

        /// <summary>
        /// Shows a UMI compliant message box with specified message ID and customer message.
        /// </summary>
        /// <param name="parentWindow">Pass in this for most cases, otherwise will possibly pass in an hWnd as that's what the OS will 
        /// accept to link a message box to some window. Passing in "this" you access the window of the form displaying the messagebox
        /// </param>
        /// <param name="messageIdFromMC"></param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="msgBtn"></param>
        /// <param name="msgDefaultBtn"></param>
        /// <param name="msgIcon"></param>
        /// <returns></returns>
        public enumMSGResults ShowMessage(object parentWindow, uint messageIdFromMC, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon)
        {
            string UMILabel = GetUMILabel(messageIdFromMC);
            return ShowUMIFormatedMessage(parentWindow, message, caption, msgBtn, msgDefaultBtn, msgIcon, UMILabel);
        }

        public enumMSGResults ShowMessage(object parentWindow, uint messageIdFromMC, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon, bool ignoreEmbeddedFacility)
        {
            string UMILabel = "";
            if (!ignoreEmbeddedFacility)
            {
                // The label shows the severity and facility embedded in the id's upper half.
                UMILabel = GetUMILabel(messageIdFromMC, false);
            }
            else
            {
                // Only the two severity bits and the low 16 error bits are kept. The facility
                // embedded in bits 16-29 is replaced by this instance's facilityCode when the
                // label is rebuilt.
                uint SeverityID = (messageIdFromMC >> 30);
                uint ErrorCode = (messageIdFromMC & 65535);
                UMILabel = GetUMILabel(SeverityID, ErrorCode);
            }

            return ShowUMIFormatedMessage(parentWindow, message, caption, msgBtn, msgDefaultBtn, msgIcon, UMILabel);
        }

        #endregion

        #region private methods
        private enumMSGResults DisplayMessage(object parentWindow, string messageName, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon, bool useSpecifiedIcon)
        {
            uint ErrorCode = 0;
            uint SeverityID = 0;
            enumMSGICON msgIconToDisplay = enumMSGICON.MB_NONE;

            GetMsgIdSeverityAndIcon(messageName, ref ErrorCode, ref SeverityID, ref msgIconToDisplay);

            // Only the overloads that take an explicit icon pass true. The others show the icon
            // derived from the severity prefix.
            if (useSpecifiedIcon)
            {
                msgIconToDisplay = msgIcon;
            }

            string UMILabel = GetUMILabel(SeverityID, ErrorCode);
            return ShowUMIFormatedMessage(parentWindow, message, caption, msgBtn, msgDefaultBtn, msgIconToDisplay, UMILabel); 
        }

        /// <summary>
        /// Builds the same text and link that ShowUMIFormatedMessage would display, without showing
        /// anything. On a malformed name both severity and msgId come out as zero.
        /// </summary>
        public void GetUMIDetails(string messageName, string message, out string UMIMessage, out string helplink)
        {
            UMIMessage = "";
            helplink = "";
            uint ErrorCode = 0;
            uint SeverityID = 0;
            enumMSGICON msgIcon = enumMSGICON.MB_NONE;

            GetMsgIdSeverityAndIcon(messageName, ref ErrorCode, ref SeverityID, ref msgIcon);

            string UMILabel = GetUMILabel(SeverityID, ErrorCode);

            UMIMessage = GetUMIFormatedMessage(message, UMILabel);
            helplink = GetHelpLink(UMILabel);
        }

        /// <summary>
        /// Prepend UMI Label and show the message box
        /// </summary>
        /// <param name="UMILabel"></param>
        private enumMSGResults ShowUMIFormatedMessage(object parentWindow, string message, string caption,
            enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefaultBtn, enumMSGICON msgIcon, string UMILabel)
        {
            string UMIMessage = GetUMIFormatedMessage(message, UMILabel);
            string helplink = GetHelpLink(UMILabel);

            // Needs SetGuiContainer to have been called first, because guiContainer starts as null
            // and is shared by every instance.
            return guiContainer.ShowMessage(parentWindow, UMIMessage, caption, msgBtn, msgDefaultBtn, msgIcon, helplink, null);
        }

        private string GetHelpLink(string UMILabel)
        {
            // The link is the fixed base plus the label, with no encoding. For example, HELPLINK
            // followed by "V-2-100-10402".
            return HELPLINK + UMILabel;
        }

        private string GetUMIFormatedMessage(string message, string UMILabel)
        {
            // The label sits alone on the first line, followed by a blank line and then the
            // caller's text.
            return UMILabel + "\n\n" + message;
        }

        /// <summary>
        /// Gets the Parameters embedded in the messageName e.g Info_10402_LogonUser for 
        /// transclation to UMI data 
        /// </summary>
        /// <param name="msgName">Format is: Info_10402_LogonUser</param>
        /// <param name="msgId">Will have the message ID in the example above 10402</param>
        /// <param name="severity">Will have the Info, Warn or Err level</param>
        private void GetMsgIdSeverityAndIcon(string msgName, ref uint msgId, ref uint severity, ref enumMSGICON msgIcon)
        {
            // Expects "Severity_Number_Name", for example "Info_10402_LogonUser". A null msgName
            // throws here, before the try block.
            string[] strSplitArray = msgName.Split(new char[] { '_' });

            msgId = 0;
            severity = 0;

            try
            {
                // Names with fewer than three parts leave severity and msgId at zero and msgIcon
                // as the caller passed it.
                if (strSplitArray.Length >= 3)
                {
                    // The comparison ignores case, so "info", "INFO" and "Info" all match.
                    if (String.Compare(strSplitArray[0], "Info", true) == 0)
                    {
                        severity = 0x01;
                        msgIcon = enumMSGICON.MB_INFORMATION;
                    }
                    else if (String.Compare(strSplitArray[0], "Warn", true) == 0)
                    {
                        severity = 0x02;
                        // Warnings are shown with the question icon, not a warning icon.
                        msgIcon = enumMSGICON.MB_ICONQUESTION;
                    }
                    else if (String.Compare(strSplitArray[0], "Err", true) == 0)
                    {
                        severity = 0x03;
                        msgIcon = enumMSGICON.MB_ICONERROR;
                    }

                    // A non-numeric or out-of-range number throws, and the catch below leaves
                    // msgId at zero. An unrecognised severity prefix still keeps severity 0 while
                    // the number is parsed.
                    msgId = UInt32.Parse(strSplitArray[1]);
                }
            }
            //call failed is not really a failure since it will be caught in the CCError Path
            //and in this case the default severity and msgid is zero
            catch (Exception) { }
        }

        private string GetUMILabel(uint severity, uint msgId)
        {
            // Packs the code as severity in bits 30-31, facility in bits 16-29 and msgId in the
            // low 16 bits. With severity 3, facility 100 and msgId 10402 this gives 3<<30 +
            // 100<<16 + 10402. Only the low 16 bits survive into the label, so a msgId above 65535
            // spills into the facility bits.
            uint ErrorCode = (severity << 30) + (facilityCode << 16) + msgId;
            return GetUMILabel(ErrorCode);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Pass in an UMI Error Code Number and this function returns the UMI in string format
        /// </summary>
        /// <param name="umiErrorCode">Remaining UMI # part, e.g: 10,000,999</param>
        /// <returns>2-100-10000999</returns>
        public string GetUMILabel(uint umiErrorCode)
        {
            return GetUMILabel(umiErrorCode, true);
        }

        /// <summary>
        /// Pass in an UMI Error Code Number and this function returns the UMI in string format
        /// </summary>
        /// <param name="umiErrorCode"></param>
        /// <param name="ignoreSeverity"></param>
        /// <returns></returns>
        public string GetUMILabel(uint umiErrorCode, bool ignoreSeverity)
        {
            uint facility = 0;

            // With ignoreSeverity the middle field is this instance's facilityCode and the upper
            // 16 bits of umiErrorCode are dropped. Otherwise the middle field is the whole upper
            // half, severity and facility together.
            if (ignoreSeverity)
            {
                //Use the facility code registered with ASP which is a combination of level and ID
                facility = this.facilityCode;
            }
            else
            {
                //Use the embedded severity to form the UMI
                facility = umiErrorCode >> 16;
            }

            // The error number is always the low 16 bits, whatever the severity choice, so it
            // ranges from 0 to 65535.
            uint errorNumber = umiErrorCode & 65535;

            // Label format is "V-product-facility-error". With productCode 2, facilityCode 100 and
            // an error part of 10402 this gives "V-2-100-10402".
            return string.Format("V-{0}-{1}-{2}", productCode, facility, errorNumber);
        }
        #endregion
    }
}
