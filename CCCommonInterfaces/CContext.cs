/*
 * Stores context objects in a Hashtable keyed by enumContext, and each method returns 0 on success
 * or 1 otherwise.
 */
using System.Collections;

namespace CCCommonInterfaces
{
  /// <summary>
  /// Summary description for CContext.
  /// </summary>
  public class CContext: IContextInfo
  {
    public Hashtable m_pContext;

    public CContext()
    {
      m_pContext = new Hashtable();
    }

    public virtual int AddValue(enumContext ctx, object pValue)
    {
      if (m_pContext != null)
      {
        // Hashtable.Add throws ArgumentException if ctx is already present, so call RemoveValue
        // first to replace a value.
        m_pContext.Add(ctx, pValue);
      }
      return m_pContext != null ? 0 : 1;
    }

    public virtual int GetValue(enumContext ctx, ref object pValue)
    {
      if (m_pContext != null)
      {
        // A missing key yields null here, so the method returns 1.
        pValue = m_pContext[ctx];
      }
      return pValue != null ? 0 : 1;
    }

    public virtual int RemoveValue(enumContext ctx)
    {
      if (m_pContext != null)
      {
        m_pContext.Remove(ctx);
      }
      return m_pContext != null ? 0 : 1;
    }

    public virtual int GetDataStruct(ref object pObject)
    {
      if (m_pContext != null)
      {
        // Hands out the live table, so changes the caller makes show up in this context.
        pObject = m_pContext;
      }
      return m_pContext != null ? 0 : 1;
    }
  }
}
