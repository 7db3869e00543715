/*
 * Reserves 48 bytes for a native C++ type exposed to managed code only by size, marked
 * UnsafeValueType for possible buffer overruns.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct CExchBaseCommand {
        private long storage;
    }
