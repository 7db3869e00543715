using System.Collections;               // for HashTable
using System.Data;                      // for datasets
using System.Threading;                 // for waithandling

namespace CCCommonInterfaces
{
	/// <summary>
	/// Interface to Configuration retail controller steps.
	/// </summary>
	public interface IStep 
	{
		/// <summary>
		/// Steps return an int status code from most members; the ref argument receives the step's
		/// read/write dataset.
		/// </summary>
		int GetDataRW( ref DataSet o_pdsStepDS );
		int OnStepLoad();
		int OnStepPreBind( string i_strStepName );
		/// <summary>
		/// The completed step and the GUI event (an enumGUIEvent value passed as short) tell this
		/// step which transition just finished.
		/// </summary>
		int OnStepComplete( IStep i_objCompletedStep, short i_sGUIEvent );
		int ResetInputOutput( string i_strStepName );
		int DumpRep();
		int Cancel();            // to support cancel functionality
		string GetLocalizedString( uint i_uiID );   // get localized string from solution
		int NoAction();          // do nothing return OK
		int PutStepInfo( Hashtable o_hashStepInfo );
		int PutStepInfoKey( long i_lStepInfoKey );
		int SetContext( IContextInfo i_objCtxt );
		Hashtable GetStepInfo();
		long GetStepInfoKey();
		int GetContext( ref IContextInfo iCxtInfo );
		DataRow GetCurrStepInfo();
		string GetStringForDebug(); // for logging purpose
		LogFrmWork.ILogContext GetLogObject();
		ICCGUIStepContainer GetGuiContainer();
		IStep GetSolnPlugin();
		/// <summary>
		/// Callers wait on this handle to observe a cancel request raised from the WinForms side.
		/// </summary>
		WaitHandle GetCancelEvent();        // WinForm Cancel context
		int GetLCID();
		string GetResourcePath();
		int Clear();
	}
}
