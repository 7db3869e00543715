/*
 * Reserves 104 bytes for a native C++ type whose members stay hidden; UnsafeValueType flags it as
 * able to hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [System.Runtime.CompilerServices.UnsafeValueType]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [StructLayout(LayoutKind.Sequential, Size = 104)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct CSetExchObjProperty {
        private long storage;
    }
