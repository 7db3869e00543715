using System;

namespace CCCommonInterfaces
{
	public enum enumCCFGlobals
	{
		/// <summary>
		/// Both wait constants share 1000, so these enum members are aliases and compare equal.
		/// </summary>
		CCF_WIATONCANCEL = 1000,        // used in Cancel handling in controller
		CCF_WAITONMOVE   = 1000,        // used in controller
		CCF_ORG_ID       = 194,
		CCF_PROD_ID      = 52410
	}

	/// <summary>
	/// Values are passed as short to OnStepComplete, so they must stay within short range.
	/// </summary>
	public enum enumGUIEvent
	{
		Null   = 0,
		Next   = 1,
		Back   = 2,
		Cancel = 3,
		Finish = 4
	}

	public enum enumButtonPos
	{
		Back   = 0,
		Next   = 1,
		Cancel = 2,
		Finish = 3,
		Help   = 4
	}

	// to set button text
	public enum enumButtonMode
	{
		ShowDisabled     = 0,  // default
		ShowEnabled      = 1,
		Hide             = 2,
		TreatFinishAsNext= 3
	}

	public enum enumMSGFLAGS
	{
		/// <summary>
		/// Values here are not in ascending order of their names: YESNO is 5 and YESNOCANCEL is 4,
		/// so keep the numbers when reordering.
		/// </summary>
		MB_NONE              = 0,    // --> Step didn't use MSGBOX, default to OKCancel
		MB_OK                = 1,    // yep Step did use MSGBOX and selected OK only 
		MB_OKCANCEL          = 2,    // OK/CANCEL     and selected     OK
		MB_ABORTRETRYIGNORE  = 3,    // ABORT/RETRY/IGNORE and selected one
		MB_YESNO             = 5,    // YES/NO        and selected YES
		MB_YESNOCANCEL       = 4,    // YES/NO/CANCEL and selected YES
		MB_RETRYCANCEL       = 6,    // RETRY/CANCEL  and selected one
		MB_CANCELTRYCONTINUE = 7,    // CANCEL/TRY/CONTINUE and selected one
		MB_USERDEF1          = 8,
		MB_USERDEF2          = 9,
		MB_USERDEF3          = 10

	}

	public enum enumMSGICON
	{
		/// <summary>
		/// Icon codes are not sequential by declaration; match by name, not position.
		/// </summary>
		MB_NONE          = 0,     // use default icon
		MB_ICONEXCLAMATION  = 1, // !
		MB_ICONWARNING   = 3,
		MB_ICONQUESTION  = 2,    // ?
		MB_ICONSTOP      = 4,
		MB_ICONHAND      = 5,
		MB_ICONERROR     = 7,    // X
		MB_ICONASTERISK  = 6,    // i
		MB_INFORMATION   = 8,
		MC_ICON1         = 9,
		MC_ICON2         = 10,
		MC_ICON3         = 11
	}

	public enum enumMSGResults
	{
		MB_IDNONE     = 0,   // default
		MB_IDABORT    = 1,
		MB_IDCANCEL   = 2,
		MB_IDCONTINUE = 3,
		MB_IDIGNORE   = 4,
		MB_IDNO       = 5,
		MB_IDOK       = 6,
		MB_IDRETRY    = 7,
		MB_IDYES      = 8,
		MB_IDUSERDEF1 = 9,
		MB_IDUSERDEF2 = 10,
		MB_IDUSERDEF3 = 11 
	}

	// MessageBox default button, 0 for default
	public enum enumMSGDEFAULTBTN
	{
		MB_NONE       = 0,
		MB_DEFBUTTON1 = 1,
		MB_DEFBUTTON2 = 2,
		MB_DEFBUTTON3 = 3,
		MB_DEFBUTTON4 = 4,
		MB_DEFBUTTON5 = 5,
		MB_DEFBUTTON6 = 6
	}

	// I use Enum because I'd rather put it inside the Solution namespace--
	// all solution and comp scope should use CC::enumContext to index into SolnInfo !
	public enum enumContext 
	{
		ctxLog          = 0,
		ctxGUI          = 1,
		ctxSoln         = 2,
		ctxSolnInfo     = 3,
		ctxLCID         = 4,
		ctxHelpPath     = 5,
		ctxEngineMCMgr  = 6,
		ctxOrgID        = 7
	}

	// do not mess with this order, this is also defined in C++ EnumSynch (CCStep.h)
	public enum SyncAsynch
	{
		ASYNCH_LOCAL  = 0,
		ASYNCH_GLOBAL = 1,
		SYNCH_LOCAL   = 2,
		SYNCH_GLOBAL  = 4
	}

}
