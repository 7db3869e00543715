using System.Threading;

namespace SentryVmVMwareDataCollector {
    /// <summary>
    /// Holds two process-wide wait handles created once in the static constructor. The auto-reset
    /// interval event releases one waiter per Set, and the manual-reset exit event stays signalled
    /// for all waiters.
    /// </summary>
    static class DtsThreadSynch {

	private static EventWaitHandle _intervalEvent;
	private static EventWaitHandle _exitThreadEvent;
	private static EventWaitHandle[] _eventArray;

	static DtsThreadSynch() {
	    _intervalEvent = new AutoResetEvent(false);
	    _exitThreadEvent = new ManualResetEvent(false);

	    // The order matters for WaitHandle.WaitAny on EventArray: index 0 means the interval fired
	    // and index 1 means exit.
	    _eventArray = new EventWaitHandle[2];
	    _eventArray[0] = _intervalEvent;
	    _eventArray[1] = _exitThreadEvent;
	}

	internal static EventWaitHandle ExitThreadEvent {
	    get {
		return _exitThreadEvent;
	    }
	}

	internal static EventWaitHandle IntervalEvent {
	    get {
		return _intervalEvent;
	    }
	}
		
	internal static WaitHandle[] EventArray {
	    get {
		return _eventArray;
	    }
	}
    }
}
