/*
 * Reserves 24 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct _Ctypevec {
        private long storage;
    }
