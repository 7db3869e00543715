/*
 * Reserves 56 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct tagACTCTXW {
        private long storage;
    }
