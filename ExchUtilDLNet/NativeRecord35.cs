/*
 * Reserves 35 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(LayoutKind.Sequential, Size = 35)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeRecord35 {
        private long storage;
    }
