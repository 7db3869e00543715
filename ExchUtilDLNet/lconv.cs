/*
 * Reserves 88 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 88)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct lconv {
        private long storage;
    }
