/*
 * Inside CrtImplementationDetails, reserves 24 bytes for a native C++ type; managed code sees only
 * its size, never its members.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using CrtImplementationDetails;
using System.Runtime;
using System.Runtime.InteropServices;
namespace CrtImplementationDetails {
    [NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ActivationContext {
        private long storage;
    }

}
