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
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport {
        private long storage;
    }

}
