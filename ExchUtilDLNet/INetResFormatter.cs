/*
 * Inside ExchUtilDLNet, reserves 8 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Runtime;
using System.Runtime.InteropServices;
namespace ExchUtilDLNet {
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct INetResFormatter {
        private long storage;
    }

}
