/*
 * Reserves 24 bytes for a native C++ type; managed code sees only its size, never its members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct CObjectInfoFormatter {
        private long storage;
    }
