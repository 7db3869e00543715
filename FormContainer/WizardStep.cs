/*
 * Base implementation of IWizardStep that holds a CStep created in the constructor and forwards
 * IStep calls to it. GetPage and GetDataRW need a concrete page or data, so here they show a
 * message box and throw a GUIStepException, and subclasses must override them. DumpRep() gathers a
 * data set through GetDataRW before passing it on, while DumpRep(DataSet) hands a caller-supplied
 * set straight through. WizardPageStep relies on the second overload.
 */
using System;
using System.Collections;

using LogFrmWork;

using CCCommonInterfaces;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Resources;

namespace FormContainer
{
	public class WizardStep : IWizardStep
	{
		#region Private Data
		/// <summary>
		/// Created once per instance and never reassigned in this class, so every forwarded call
		/// shares its state.
		/// </summary>
		private CStep m_stepObj;
		#endregion

		#region c-tor, d-tors etc
		public WizardStep() 
		{
			m_stepObj = new CStep();
		}
		#endregion

		#region Implementation of IWizardStep
		/// <summary>
		/// The message box appears before the exception, so the failure is shown even if a caller
		/// catches the GUIStepException.
		/// </summary>
		public virtual WizardPage GetPage()
		{
			MessageBox.Show("Each FormStep derived class should override \nGetPage\n if they want I/O operation");
			throw(new GUIStepException("Please override GetPage", null));
		}

        #region IStep methods

		/// <summary>
		/// Each IStep member is virtual and returns m_stepObj's result unchanged, including its int
		/// status codes.
		/// </summary>
		public virtual int Cancel()
		{
			return m_stepObj.Cancel();
		}

		public virtual int Clear()
		{
			return m_stepObj.Clear();
		}
		public virtual int DumpRep()
		{
			// Without an override of GetDataRW, this call throws and m_stepObj.DumpRep is never
			// reached. Callers that already hold a data set can use DumpRep(DataSet) instead.
			DataSet ds = null;
			GetDataRW(ref ds);
			return m_stepObj.DumpRep(ds);
		}

		public virtual System.Threading.WaitHandle GetCancelEvent()
		{
			return m_stepObj.GetCancelEvent();
		}

		public virtual int GetContext(ref IContextInfo iCxtInfo)
		{
			return m_stepObj.GetContext(ref iCxtInfo);
		}

		public virtual System.Data.DataRow GetCurrStepInfo()
		{
			return m_stepObj.GetCurrStepInfo();
		}

		/// <summary>
		/// Subclasses that support DumpRep() must override this and set o_pdsStepDS through ref.
		/// </summary>
		public virtual int GetDataRW(ref DataSet o_pdsStepDS)
		{
			MessageBox.Show("Each FormStep derived class should override \nGetDataRW\n if they want I/O operation");
			throw(new GUIStepException("Please override GetDataRW", null));
		}

		public virtual ICCGUIStepContainer GetGuiContainer()
		{
			return m_stepObj.GetGuiContainer();
		}
		
		public virtual int GetLCID()
		{
			return m_stepObj.GetLCID();
		}

		public virtual string GetLocalizedString( uint i_uiID)
		{
			return m_stepObj.GetLocalizedString(i_uiID);
		}

		public virtual ILogContext GetLogObject()
		{
			return m_stepObj.GetLogObject();
		}

		public virtual string GetResourcePath()
		{
			return m_stepObj.GetResourcePath();
		}

		public virtual IStep GetSolnPlugin()
		{
			return m_stepObj.GetSolnPlugin();
		}

		public virtual System.Collections.Hashtable GetStepInfo( )
		{
			return m_stepObj.GetStepInfo();
		}

		public virtual long GetStepInfoKey()
		{
			return m_stepObj.GetStepInfoKey();
		}

		public virtual string GetStringForDebug()
		{
			return m_stepObj.GetStringForDebug();
		}

		public virtual int NoAction()
		{
			return m_stepObj.NoAction();
		}

		public virtual int OnStepComplete(IStep i_objCompletedStep, System.Int16 i_sGUIEvent)
		{
			return m_stepObj.OnStepComplete(i_objCompletedStep, i_sGUIEvent);
		}

		public virtual int OnStepLoad()
		{
			return m_stepObj.OnStepLoad();
		}

		public virtual int OnStepPreBind(string i_strStepName)
		{
			return m_stepObj.OnStepPreBind(i_strStepName);
		}

		public virtual int PutStepInfo(System.Collections.Hashtable o_hashStepInfo)
		{
			return m_stepObj.PutStepInfo(o_hashStepInfo);
		}

		public virtual int PutStepInfoKey(long i_lStepInfoKey)
		{
			return m_stepObj.PutStepInfoKey(i_lStepInfoKey);
		}

		public virtual int ResetInputOutput(string i_strStepName)
		{
			return m_stepObj.ResetInputOutput(i_strStepName);
		}

		public virtual int SetContext(IContextInfo i_objCtxt)
		{
			return m_stepObj.SetContext(i_objCtxt);
		}
        #endregion


        /// <summary>
        /// This overload sits outside the IStep region. It lets a wrapper that collects its own
        /// data set skip this class's GetDataRW.
        /// </summary>
        public virtual int DumpRep(DataSet forDump)
		{
			return m_stepObj.DumpRep(forDump);
		}
		#endregion
	}
}
