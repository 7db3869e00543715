using System.Collections;
using System.Diagnostics;//Modified for CCRT-GUI R5.0 Migration

namespace CCCommonInterfaces
{
	/// <summary>
	/// Interface which has to be impl by GuideCmdr.
	/// </summary>
	public interface ICCGUIStepContainer
	{
		/// <summary>
		/// Registers the engine callback that gets OnGUIStepDone.
		/// </summary>
		int SetOwner (ICCEngineGUICallBack callBackObject);
		int AddPage (IStep step);
		/// <summary>
		/// lhsList is the list passed along with the page being shown.
		/// </summary>
		int ShowPage(IStep step, IList lhsList);
		int OnMasterStepsDone (IStep pThisStep);
		int Finish ();
		int SetContext(IContextInfo i_objCtxt);
		int UpdateStatus (string strStatus, object hIcon);
		int UpdateStatus (string strStatus);
		int UpdateProgressStatus(string strStatus);
		//SS-R6.01 DTS- S7-DTS-PROD-CQ8885618-Supressing auto close flag from CCrt API function (ShowMessage)
#pragma warning disable 108,114 // CCRT modified
		enumMSGResults ShowMessage(object wndParent, string strMessageText, string strCaption, enumMSGFLAGS msgBtn, enumMSGDEFAULTBTN msgDefault, enumMSGICON msgIcon,string strHelpLink , object argNameValuePair);
#pragma warning restore 108,114 // CCRT modified


		
		/// <summary>
		/// The meaning of nMode depends on the implementing container.
		/// </summary>
		int UpdateButtons(int nMode);
        void SetBtnLabel(enumButtonPos btnIdentifier, string btnLabel);
        void ClearBtnLabel(enumButtonPos btnIdentifier);
        void ClickButton(enumButtonPos btnIdentifier);
		//Added for CCRT-GUI_R5.0 migration
		void SetTitle(string strTitle);
		void SetSubTitle(string strSubTitle);
	}
}
