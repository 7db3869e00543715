// Stand-in for the Windows PowerShell 1-5 runspace API (System.Management.Automation), which no
// package serves: only the members that ExchUtilDLNet calls. A configuration keeps the names of
// the snap-ins added to it; a runspace made from it opens and closes.
using System;
using System.Collections.Generic;

namespace System.Management.Automation
{
    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message) : base(message) { }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class RunspaceConfiguration
    {
        public List<string> SnapIns { get; } = new List<string>();

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        public void AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (SnapIns.Contains(name))
                warning = new PSSnapInException("The snap-in " + name + " is already added.");
            else
                SnapIns.Add(name);
        }
    }

    public enum RunspaceState { BeforeOpen, Opened, Closed }

    public class Runspace
    {
        public RunspaceState RunspaceStateInfo { get; private set; }

        public void Open()
        {
            if (RunspaceStateInfo != RunspaceState.BeforeOpen)
                throw new InvalidOperationException("The runspace can be opened only once.");
            RunspaceStateInfo = RunspaceState.Opened;
        }

        public void Close()
        {
            RunspaceStateInfo = RunspaceState.Closed;
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
        {
            if (runspaceConfiguration == null)
                throw new ArgumentNullException(nameof(runspaceConfiguration));
            return new Runspace();
        }
    }

    public class RunspaceInvoke
    {
    }
}
