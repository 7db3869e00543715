/*
 * Reserves 53 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 53)]
    [NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct NativeRecord53 {
        private long storage;
    }
