/*
 * Reserves 36 bytes with int storage for a native C++ type whose members managed code cannot see.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    internal struct _s__RTTIBaseClassDescriptor2 {
        private int storage;
    }
