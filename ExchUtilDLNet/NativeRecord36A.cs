/*
 * Reserves 36 bytes for a hidden native C++ type; unlike NativeRecord36B it uses long storage and
 * is marked UnsafeValueType.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct NativeRecord36A {
        private long storage;
    }
