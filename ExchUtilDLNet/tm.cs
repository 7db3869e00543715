/*
 * Reserves 36 bytes with int storage for a native C++ type with hidden members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    internal struct tm {
        private int storage;
    }
