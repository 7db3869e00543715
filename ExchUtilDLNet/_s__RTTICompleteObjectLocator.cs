/*
 * Reserves 28 bytes with int storage for a native C++ type whose members managed code cannot see.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    internal struct _s__RTTICompleteObjectLocator {
        private int storage;
    }
