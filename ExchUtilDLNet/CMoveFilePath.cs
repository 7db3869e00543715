/*
 * Reserves 136 bytes for a native C++ type whose members stay hidden; UnsafeValueType flags it as
 * able to hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 136)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CMoveFilePath {
        private long storage;
    }
