/*
 * Reserves 16 bytes with int storage for a native C++ type with hidden members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct tagRECT {
        private int storage;
    }
