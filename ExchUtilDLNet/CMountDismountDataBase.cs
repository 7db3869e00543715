/*
 * Reserves 96 bytes for a native C++ type whose members stay hidden; UnsafeValueType flags it as
 * able to hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    internal struct CMountDismountDataBase {
        private long storage;
    }
