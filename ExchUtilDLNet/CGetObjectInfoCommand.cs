/*
 * Reserves 104 bytes for a native C++ type whose members stay hidden; UnsafeValueType flags it as
 * able to hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [StructLayout(LayoutKind.Sequential, Size = 104)]
    internal struct CGetObjectInfoCommand {
        private long storage;
    }
