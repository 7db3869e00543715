/*
 * Reserves 54 bytes for a native C++ type with hidden members; UnsafeValueType flags it as able to
 * hold an overrunnable buffer.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 54)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeRecord54 {
        private long storage;
    }
