/*
 * Reserves 4 bytes, one int of storage, for a native C++ type with no exposed members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct HDC__ {
        private int storage;
    }
