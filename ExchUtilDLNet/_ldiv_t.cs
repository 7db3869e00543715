/*
 * Reserves 8 bytes, backed by int storage, for a native C++ type with hidden members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _ldiv_t {
        private int storage;
    }
