using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Threading;
using LogFrmWork;//Modified for CCRT-GUI R5.0 Migration
namespace CCCommonInterfaces
{
  /// <summary>
  /// The step impl piece that runs specified functionality.
  /// </summary>
  public class CStep: IStep
  {
    public DataSet m_dsStepRep;
    private ManualResetEvent m_evtCancel;
    /// <summary>
    /// Static, so the last SetContext call on any step sets the logger for all steps.
    /// </summary>
    private static ILogContext m_objLog;
    private ICCGUIStepContainer m_GC;//Modified for CCRT-GUI R5.0 Migration
    private CStep m_objSoln;
    private IContextInfo m_ctxInfo;
    private long m_lStepInfoKey;
    private Hashtable m_hashStepInfo;//To hold EU,StepInfo pairs.
    /// <summary>
    /// Default 1033; SetContext replaces it when the context holds ctxLCID, and GetResourcePath
    /// uses it.
    /// </summary>
    protected int m_LCID=1033;//Donot remove this member variable as it is used to load the plugin based on language
    public CStep()
    {
      m_evtCancel = new ManualResetEvent(false);
    }

    public virtual int GetDataRW(ref DataSet o_pdsStepDS)
    {
      o_pdsStepDS = m_dsStepRep;
      return 0;
    }

    public virtual int OnStepLoad()
    {
      return 0;
    }

    public virtual int OnStepPreBind(string i_strStepName)
    {
      return 0;
    }

    public virtual int OnStepComplete(IStep i_objCompletedStep, short i_sGUIEvent)
    {
      return 0;
    }

    public virtual int ResetInputOutput(string i_strStepName)
    {
      return 0;
    }

    public virtual int DumpRep(DataSet dsForDump)
    {
      if (dsForDump != null)
      {
        DateTime nowTime = DateTime.Now;
        // The file name is the current tick count followed by the DataSet name, written to the
        // working directory, so repeated dumps do not overwrite each other.
        dsForDump.WriteXml(nowTime.Ticks + dsForDump.DataSetName + ".xml");
      }
      return 0;
    }

    public virtual int DumpRep()
    {
      DataSet ds = null;
      GetDataRW(ref ds);
      return DumpRep(ds);
    }

    /// <summary>
    ///Should be overridden by actual plugins based on the function executed 
    ///by plugins during Do(). If no cancel processing is required, this method 
    ///can just return.
    /// </summary>
    public virtual int Cancel()
    {
      // Signals the event that GetCancelEvent exposes; it stays set until PutStepInfoKey resets
      // it.
      m_evtCancel.Set();
      return 0;
    }

    public virtual string GetLocalizedString(uint i_uiID)
    {
      return "";
    }

    public int NoAction()
    {
      return 0;
    }

    /********************************************************************************
	 * Function Name:	PutStepInfo
	 * Purpose:			Puts the StepInfo hashtable in to the pluginproxy object.
	 *					The StepInfo hashtable object is stored in a hashtable 
	 *					under key EU.
     * Input:           o_hashStepInfo
     * Output:          None
	 *******************************************************************************/
    public int PutStepInfo(Hashtable o_hashStepInfo)
    {
      m_hashStepInfo = o_hashStepInfo;
      return 0;
    }

    public int PutStepInfoKey(long i_lStepInfoKey)
    {
      m_lStepInfoKey = i_lStepInfoKey;
      // Binding a new step key clears any earlier cancel so the next run is not cancelled at once.
      m_evtCancel.Reset();
      return 0;
    }

    public virtual int SetContext(IContextInfo i_objCtxt)
    {
      object value = null;
      m_ctxInfo = i_objCtxt;
      // value is reused, so a key missing after an earlier hit keeps the old value; GetValue returns
      // 1 in that case only if the value is null.
      if (0 == i_objCtxt.GetValue(enumContext.ctxLog, ref value))
      {
        m_objLog = (ILogContext) value;
      }
      if (0 == i_objCtxt.GetValue(enumContext.ctxGUI, ref value))//Modified for CCRT-GUI R5.0 Migration
      {
        m_GC = (ICCGUIStepContainer) value;//Modified for CCRT-GUI R5.0 Migration
      }
      if (0 == i_objCtxt.GetValue(enumContext.ctxSoln, ref value))
      {
        m_objSoln = (CStep) value;
      }
	  // The cast needs a boxed int; any other type throws InvalidCastException.
	  if (0 == i_objCtxt.GetValue(enumContext.ctxLCID, ref value))
      {
        m_LCID = (int) value;
      }
      return 0;
    }

    public Hashtable GetStepInfo()
    {
      return m_hashStepInfo;//Modified with EU,StepInfo hashtable concept
    }

    //Added with EU,StepInfo hashtable concept
    public long GetStepInfoKey()
    {
      return m_lStepInfoKey;
    }

    public virtual int GetContext(ref IContextInfo iCxtInfo)
    {
      iCxtInfo = m_ctxInfo;
      return 0;
    }

    public DataRow GetCurrStepInfo()
    {
      // Throws NullReferenceException if PutStepInfo was never called; an unknown key or a value
      // that is not a DataRow gives null.
      return m_hashStepInfo[m_lStepInfoKey] as DataRow;
    }

    public string GetStringForDebug()
    {
      int nEU = 0;
      int nSNo = 0;
      // The key packs EU in the high 32 bits and SNo in the low 32 bits. For example,
      // 0x0000000300000007 gives EU=3 and SNo=7.
      if (m_lStepInfoKey != 0L)
      {
        nSNo = (int) m_lStepInfoKey;
        nEU = (int) ((ulong) m_lStepInfoKey >> 32);
      }
      StringBuilder strUMI = new StringBuilder();
      strUMI.AppendFormat("EU={0} and SNo={1} ", nEU, nSNo);
      return strUMI.ToString();
    }


    public virtual ILogContext GetLogObject()
    {
      return m_objLog;
    }

    public ICCGUIStepContainer GetGuiContainer()//Modified for CCRT-GUI R5.0 Migration
    {
      return m_GC;
    }

    public IStep GetSolnPlugin()
    {
      return m_objSoln;
    }

    public System.Threading.WaitHandle GetCancelEvent()
    {
      return m_evtCancel;
    }

    public int GetLCID()
    {
      return m_LCID;
    }

    //Created for loading the plugin w.r.t local language strings
    public virtual string GetResourcePath()
    {
      CommonUtility.CCCFPathManager objpath = new CommonUtility.CCCFPathManager();
      string lstrassembly = this.GetType().Assembly.GetName().Name;
      // The resource path depends on both the LCID and the name of the assembly that defines the
      // runtime type, so a derived plugin gets its own resources.
      return objpath.GetResourcePath(this.GetLCID(), lstrassembly);
    }

    //Created for clearing the Rep data after executing step
    public virtual int Clear()
    {
      DataSet ds = null;
      GetDataRW(ref ds);
      if (ds != null)
      {
        // AcceptChanges after Clear leaves no pending deletions, so the emptied DataSet does not
        // show up as modified.
        ds.Clear();
        ds.AcceptChanges();
      }
      return 0;
    }

  }
}
