/*
 * Reserves 36 bytes with int storage for a native C++ type whose members managed code cannot see.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct _s__CatchableType {
        private int storage;
    }
