/*
 * Inside ExchUtilDLNet, reserves 16 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Runtime;
using System.Runtime.InteropServices;
namespace ExchUtilDLNet {
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct NativeTypDataRec {
        private long storage;
    }

}
