using System;
using System.Data;
using System.Runtime.Remoting;

namespace CCCommonInterfaces
{
  /// <summary>
  /// Derived class from Step 
  /// Abstract Class containing designated methodes
  /// </summary>
  public abstract class IPluginProxy: CStep
  {
    /// <summary>
    /// Called by plugin developers to do a Discovery
    /// </summary>
    public abstract int Discover();
		
		
    /// <summary>
    /// Inovked by plugin proxy when its time to do a Discovery
    /// </summary>
    public abstract int OnDiscover(string strIP, string strResultXml);
		
    /// <summary>
    /// Called by plugin developers to do a commit
    /// </summary>
    public abstract int Commit(string strTable, string strFilter);	
    public abstract int Commit();
    /// <summary>
    /// Row-level commit hook; OnError takes the failing row with its exception.
    /// </summary>
    public abstract int OnCommit(DataRow pCommitRow);
    public abstract int OnCommit(DataTable pCommitTable);
		
    /// <summary>
    /// Called by proxy to set the plugin remote
    /// </summary>
    /// <param name="pPluginRemote"></param>
    public abstract int SetBoundPlugin(IPluginRemote pPluginRemote);
		
    /// <summary>
    /// Called by proxy to get the plugin remote
    /// </summary>
    /// <param name="pPluginRemote"></param>
    public abstract int GetBoundPlugin(ref IPluginRemote pPluginRemote);

    /// <summary>
    /// Called before Discover; the flag is written through the pointer to choose synchronous or
    /// asynchronous mode.
    /// </summary>
    public abstract unsafe int PreDiscover(int* flSynchAsynch);

    /// <summary>
    /// Same contract as PreDiscover, but for Commit.
    /// </summary>
    public abstract unsafe int PreCommit(int* flSynchAsynch);
		
    /// <summary>
    /// Called by proxy to handle errors
    /// </summary>
    public abstract int OnError(DataRow pRow, System.Exception pEx);
  }
}
