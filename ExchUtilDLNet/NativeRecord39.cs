/*
 * Reserves 39 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 39)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct NativeRecord39 {
        private long storage;
    }
