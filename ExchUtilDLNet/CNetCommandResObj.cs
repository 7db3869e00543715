/*
 * Inside ExchUtilDLNet, reserves 16 bytes for a native C++ type; managed code sees its size but
 * none of its members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Runtime;
using System.Runtime.InteropServices;
namespace ExchUtilDLNet {
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct CNetCommandResObj {
        private long storage;
    }

}
