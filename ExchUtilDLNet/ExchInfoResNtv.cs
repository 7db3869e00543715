/*
 * Inside ExchUtilDLNet, reserves 24 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Runtime;
using System.Runtime.InteropServices;
namespace ExchUtilDLNet {
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct ExchInfoResNtv {
        private long storage;
    }

}
