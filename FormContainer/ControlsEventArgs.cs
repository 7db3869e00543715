/*
 * Event argument classes for wizard-page events: whether a page is new, a status text with a
 * bitmap icon, a button label change or a button click identified by button position, and a title
 * with subtitle. MsgEventArgs describes a message-box request, and FormHandle wraps a window
 * handle so that request can name its parent window. ButtonClickInfo holds which result was
 * chosen.
 */
using System;
using System.Drawing;
using CCCommonInterfaces;

namespace FormContainer
{
	//Event arguments 
	[Serializable]
	public class WizardEventArgs: EventArgs
	{
		public WizardEventArgs()
		{}
	}

	[Serializable]
	public class ShowPageEventArgs : EventArgs
	{
		public bool IsNewPage;
		public ShowPageEventArgs()
		{}
	}

	[Serializable]
	public class ShowStatusEventArgs : EventArgs
	{
		public string Status;
		public Bitmap Icon;
		public ShowStatusEventArgs()
		{}
	}

	[Serializable]
	public class UpdateBtnLabelEventArgs : EventArgs
	{
		public string label;
		public enumButtonPos btnIdentifier;
		public UpdateBtnLabelEventArgs()
		{}
	}

	[Serializable]
	public class ClickBtnEventArgs : EventArgs
	{
		public enumButtonPos btnIdentifier;
		public ClickBtnEventArgs()
		{}
	}

	[Serializable]
	public class SetTitlesEventArgs : EventArgs
	{
		public string title;
		public string subTitle;
		public SetTitlesEventArgs()
		{}
	}

	public class FormHandle
	{
		public System.Windows.Forms.IWin32Window WndHandle;
		public FormHandle(System.Windows.Forms.IWin32Window WndHandle)
		{
			this.WndHandle= WndHandle;
		}
	}

	public class ButtonClickInfo
	{
		public enumMSGResults ButtonClicked;
	}

	/// <summary>
	/// There is no explicit constructor, so every field starts at its default, with isCancelEvent
	/// false and the strings null.
	/// </summary>
	[Serializable]
	public class MsgEventArgs : EventArgs
	{
		public string Message;
		public string Caption;
		public FormHandle ParentWnd;
		public enumMSGFLAGS BtnInfo ;
		public enumMSGICON Icon;
		public enumMSGDEFAULTBTN DefaultBtn;
		public string HelpLink;
		public bool isCancelEvent;
	}

}
