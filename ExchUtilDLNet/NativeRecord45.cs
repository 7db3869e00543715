/*
 * Reserves 45 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 45)]
    [NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct NativeRecord45 {
        private long storage;
    }
