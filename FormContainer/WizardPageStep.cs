/*
 * A wizard page that is also a wizard step. It inherits page behaviour from WizardPage and answers
 * most IStep calls by forwarding them to a private WizardStep created in each constructor. GetStep
 * returns the page itself, and SetStep is sealed and empty, so the delegate cannot be replaced
 * after construction. DumpRep first asks the subclass for its data set through GetDataRW, which
 * derived pages must override because the base version shows a message box and throws.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Resources;

using LogFrmWork;

using CCCommonInterfaces;
using System.Data;
using System.ComponentModel;


namespace FormContainer
{
	public class WizardPageStep : WizardPage, IWizardStep
	{
		/// <summary> The base step whose functionalities are utilized on this step</summary>
		private WizardStep formStep;
       
        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components = null;
		
		#region c'tors, d'tors
		/// <summary>
		/// Leaves both titles empty; title and subTitle are not declared in this class, so they
		/// come from WizardPage.
		/// </summary>
		public WizardPageStep() 
		{
			InitializeComponent();
			
			// The delegate is created after InitializeComponent, so formStep is still null while
			// the designer code runs.
			formStep = new WizardStep();
			this.title = "";
			this.subTitle = "";
		}
		
		public WizardPageStep(string strTitle, string strSubTitle) 
		{
			InitializeComponent();
			
			formStep = new WizardStep();
			this.title = strTitle;
			this.subTitle = strSubTitle;
		}
		#endregion
		
		#region IWizardStep implementation
		/// <summary>
		/// Returns the page itself, unlike WizardStep.GetPage, which throws.
		/// </summary>
		public WizardPage GetPage()
		{
			return this;
		}

        #region IStep methods
		/// <summary>
		/// Each IStep member is virtual, so a derived page can override a single call while the
		/// rest still reach formStep.
		/// </summary>
		public virtual int Cancel()
		{
			return formStep.Cancel();
		}

		public virtual int Clear()
		{
			return formStep.Clear();
		}
		public virtual int DumpRep()
		{
			// ds starts null and is filled through ref by the overriding GetDataRW. With the base
			// GetDataRW the exception propagates and formStep.DumpRep is never reached.
			DataSet ds = null;
			GetDataRW(ref ds);
			// Calls the DumpRep(DataSet) overload, so the delegate's own GetDataRW, which also
			// throws, is bypassed.
			return formStep.DumpRep(ds);
		}

		public virtual System.Threading.WaitHandle GetCancelEvent()
		{
			return formStep.GetCancelEvent();
		}

		public virtual int GetContext(ref IContextInfo iCxtInfo)
		{
			return formStep.GetContext(ref iCxtInfo);
		}

		public virtual System.Data.DataRow GetCurrStepInfo()
		{
			return formStep.GetCurrStepInfo();
		}

		/// <summary>
		/// This is the only IStep member here that does not forward. Derived pages that take part
		/// in DumpRep must override it and fill o_pdsStepDS.
		/// </summary>
		public virtual int GetDataRW(ref DataSet o_pdsStepDS)
		
		{
			MessageBox.Show("Each WizardPageStep derived class should override \nGetDataRW\n if they want I/O operations");
			throw(new GUIStepException("Please override GetDataRW", null));
		}

		public virtual ICCGUIStepContainer GetGuiContainer()
		{
			return formStep.GetGuiContainer();
		}
		
		public virtual int GetLCID()
		{
			return formStep.GetLCID();
		}

		public virtual string GetLocalizedString( uint i_uiID)
		{
			return formStep.GetLocalizedString(i_uiID);
		}

		public virtual ILogContext GetLogObject()
		{
			return formStep.GetLogObject();
		}

		public virtual string GetResourcePath()
		{
			return formStep.GetResourcePath();
		}

		public virtual IStep GetSolnPlugin()
		{
			return formStep.GetSolnPlugin();
		}

		public virtual System.Collections.Hashtable GetStepInfo( )
		{
			return formStep.GetStepInfo();
		}

		public virtual long GetStepInfoKey()
		{
			return formStep.GetStepInfoKey();
		}

		public virtual string GetStringForDebug()
		{
			return formStep.GetStringForDebug();
		}

		public virtual int NoAction()
		{
			return formStep.NoAction();
		}

		public virtual int OnStepComplete(IStep i_objCompletedStep, System.Int16 i_sGUIEvent)
		{
			return formStep.OnStepComplete(i_objCompletedStep, i_sGUIEvent);
		}

		public virtual int OnStepLoad()
		{
			return formStep.OnStepLoad();
		}

		public virtual int OnStepPreBind(string i_strStepName)
		{
			return formStep.OnStepPreBind(i_strStepName);
		}

		public virtual int PutStepInfo(System.Collections.Hashtable o_hashStepInfo)
		{
			return formStep.PutStepInfo(o_hashStepInfo);
		}

		public virtual int PutStepInfoKey(long i_lStepInfoKey)
		{
			return formStep.PutStepInfoKey(i_lStepInfoKey);
		}

		public virtual int ResetInputOutput(string i_strStepName)
		{
			return formStep.ResetInputOutput(i_strStepName);
		}

		public virtual int SetContext(IContextInfo i_objCtxt)
		{
			return formStep.SetContext(i_objCtxt);
		}
        #endregion
		#endregion
		
		#region Class specific overrides
		/// <remarks> Overresides FormSheet version to return the IWizardStep implementation of this class</remarks>
		public sealed override IWizardStep GetStep()
		{
			// Returning this keeps the page and the step it reports as one object, so callers
			// reach the overridden members of a derived page.
			return this;
		}
		
		/// <remarks> Overresides FormSheet version to ensure that the formSheetStep reference can NOT be re-intialized </remarks>
		public sealed override void SetStep(IWizardStep formStep)
		{
		}
		#endregion
		
		#region Clean up any resources being used.
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPageStep));
			this.SuspendLayout();
			// 
			// WizardPageStep
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "WizardPageStep";
			this.ResumeLayout(false);
		}
		#endregion		
	}
}
