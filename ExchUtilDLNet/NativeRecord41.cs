/*
 * Reserves 41 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 41)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [NativeCppClass]
    internal struct NativeRecord41 {
        private long storage;
    }
