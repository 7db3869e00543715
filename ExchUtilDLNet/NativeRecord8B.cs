/*
 * Reserves 8 bytes with long storage for a native C++ type, laid out the same as NativeRecord8A.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct NativeRecord8B {
        private long storage;
    }
