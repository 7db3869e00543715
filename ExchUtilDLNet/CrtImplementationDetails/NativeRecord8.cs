/*
 * Inside CrtImplementationDetails, reserves 8 bytes for a native C++ type; managed code sees its
 * size but none of its members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using CrtImplementationDetails;
using System.Runtime;
using System.Runtime.InteropServices;
namespace CrtImplementationDetails {
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct NativeRecord8 {
        private long storage;
    }

}
