/*
 * Reserves 20 bytes with int storage for a native C++ type whose members managed code cannot see.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct _s__RTTIClassHierarchyDescriptor {
        private int storage;
    }
