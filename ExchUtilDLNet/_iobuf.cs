/*
 * Reserves 48 bytes for a native C++ type; managed code sees only its size.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct _iobuf {
        private long storage;
    }
