/*
 * Reserves 28 bytes with int storage for a native C++ type whose members managed code cannot see.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    internal struct _s__ThrowInfo {
        private int storage;
    }
