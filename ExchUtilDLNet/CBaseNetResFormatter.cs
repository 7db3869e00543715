/*
 * Reserves 24 bytes for a native C++ type; managed code sees only its size, never its members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct CBaseNetResFormatter {
        private long storage;
    }
