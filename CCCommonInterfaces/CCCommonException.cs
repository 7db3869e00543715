using System;
using System.Runtime.Serialization;
namespace CCCommonInterfaces
{
  /// <summary>
  /// Base class of all Exception classes for all CCF plugins,engine and GC.
  /// </summary>
  [Serializable]
  public class CCFException: System.Exception
  {
    private int m_lUMI;

    /// <summary>
    /// Static: OgrID is shared by every exception instance, and setting it in one place changes it
    /// for all of them.
    /// </summary>
    private static int m_lOgrID;

    /// <summary>
    /// Constructor to set serializable class member variables.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected CCFException(SerializationInfo info, StreamingContext context): base(info, context)
    {
      if (info != null)
      {
        // The values are read back as strings and converted, although GetObjectData stores them as
        // ints; the SerializationInfo conversion has to bridge the two.
        m_lUMI = (int) Convert.ChangeType(info.GetString("m_lUMI"), TypeCode.Int32);
        // Deserializing an exception overwrites the shared static OgrID.
        m_lOgrID = (int) Convert.ChangeType(info.GetString("m_lOgrID"), TypeCode.Int32);
      }
    }

    public CCFException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e)
    {
      m_lUMI = lUMI;
      // Only a positive id replaces the shared OgrID; zero or a negative id keeps the previous
      // value.
      if (lOgrID > 0)
      {
        m_lOgrID = lOgrID;
      }
    }

    public CCFException(string strMessage, Exception e): base(strMessage, e)
    {
      // This overload leaves OgrID alone and sets UMI to 0.
      m_lUMI = 0;
    }

    /// <summary>
    /// Property to get or set the value of UMI.
    /// </summary>
    public int UMI
    {
      get
      {
        return m_lUMI;
      }
      set
      {
        m_lUMI = value;
      }
    }

    /// <summary>
    /// Property to get or set the value of OgrID
    /// </summary>
    public static int OgrID
    {
      get
      {
        return m_lOgrID;
      }
      set
      {
        m_lOgrID = value;
      }
    }

    /// <summary>
    /// Method to get object data of the serializable class member variable.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      if (info != null)
      {
        info.AddValue("m_lUMI", m_lUMI);
        // The static OgrID is written with each instance so that the receiving side can restore
        // it.
        info.AddValue("m_lOgrID", m_lOgrID);
      }
    }
  }

  /// <summary>
  /// Exception class to be thrown by CCF Steps.
  /// </summary>
  [Serializable]
  public class StepException: CCFException
  {
    /// <summary>
    /// Constructor to set serializable class member variables.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public StepException(SerializationInfo info, StreamingContext context): base(info, context)
    {
    }

    public StepException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public StepException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }

  /// <summary>
  /// Exception class to be thrown by CCF Engine.
  /// </summary>
  public class EngineException: CCFException
  {
    public EngineException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public EngineException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }

  /// <summary>
  /// Exception class to be thrown by Guide Commander.
  /// </summary>
  public class GCException: CCFException
  {
    public GCException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public GCException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }

  /// <summary>
  /// Exception class to be thrown by Remote/NonRemote plugins.
  /// </summary>
  [Serializable]
  public class PluginException: StepException
  {
    /// <summary>
    /// Constructor to set serializable class member variables.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected PluginException(SerializationInfo info, StreamingContext context): base(info, context)
    {
    }

    public PluginException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public PluginException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }

  /// <summary>
  /// Exception class to be thrown by GUI Steps.
  /// </summary>
  public class GUIStepException: StepException
  {
    public GUIStepException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public GUIStepException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }

  /// <summary>
  /// Exception class to be thrown by CCF Steps to stop excecution of an ExecUnit.
  /// </summary>
  [Serializable]
  public class ExecUnitAbortException: CCFException
  {
    /// <summary>
    /// Constructor to set serializable class member variables.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ExecUnitAbortException(SerializationInfo info, StreamingContext context): base(info, context)
    {
    }

    public ExecUnitAbortException(string strMessage, Exception e, int lOgrID, int lUMI): base(strMessage, e, lOgrID, lUMI)
    {
    }

    public ExecUnitAbortException(string strMessage, Exception e): base(strMessage, e)
    {
    }
  }
}
