using System;
using System.Data;
using System.Collections;
using System.Runtime.Remoting;

namespace CCCommonInterfaces
{
  /// <summary>
  /// Remote discovery/commit methods which need to be overridden.
  /// </summary>
  public abstract class IPluginRemote: System.MarshalByRefObject
  {		
    /// <summary>
    /// Discovery results come back through strXML; the int return is the status code, as with every
    /// member of this class.
    /// </summary>
    public abstract int Discover(int hSession, ref string strXML);
	
    public abstract int Commit(int hSession, ref DataSet pCommitDS, string strTable);

    public abstract int Commit(int hSession, ref string xmlString); // XML string 

    public abstract int Commit(int hSession, ref System.Data.DataTable pCommitTable);

    /// <summary>
    /// Returns the session handle that the other methods take as hSession.
    /// </summary>
    public abstract int OpenSession(Hashtable htContext);

    public abstract int CloseSession(int hSession);

    /// <summary>
    /// The error text comes back through the ref parameter; the int return is only a status.
    /// </summary>
    public abstract int GetLastError(int hSession, ref string strError); //The ref modifier tells the compiler that the initial value of a parameter is importnat to the callee

    public abstract int SetLastError(int hSession, string strError);

    /// <summary>
    /// Writes the locale id through the pointer, so callers need an unsafe context and a pinned or
    /// stack uint.
    /// </summary>
    public abstract unsafe int GetLocale(int hSession, uint* lcid); //The * modifier means that you can access memory lcaiotn through a pointer 

    /// <summary>
    /// The caller's three version strings go in; the callee's versions and any error text come back
    /// through the ref strings.
    /// </summary>
    public abstract int GetCCFVersion(int hSession, string i_strVersionCaller, string i_strRuntimeCaller, string i_strCCFVersionCaller, ref string o_pstrVersionCallee, ref string o_pstrRuntimeCallee, ref string o_pstrCCFVersionCallee, ref string o_pstrError);
  }
}
