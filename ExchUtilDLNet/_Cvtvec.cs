/*
 * Reserves 8 bytes, backed by int storage, for a native C++ type with hidden members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct _Cvtvec {
        private int storage;
    }
