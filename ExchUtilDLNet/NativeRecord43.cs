/*
 * Reserves 43 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [StructLayout(LayoutKind.Sequential, Size = 43)]
    internal struct NativeRecord43 {
        private long storage;
    }
