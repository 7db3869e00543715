/*
 * Reserves 16 bytes for a native C++ type; managed code sees its size but none of its members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct _EXCEPTION_POINTERS {
        private long storage;
    }
