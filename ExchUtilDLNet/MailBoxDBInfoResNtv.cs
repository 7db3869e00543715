/*
 * Inside ExchUtilDLNet, reserves 16 bytes for a native C++ type; managed code sees its size but no
 * members.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using System.Runtime;
using System.Runtime.InteropServices;
namespace ExchUtilDLNet {
    [Microsoft.VisualC.MiscellaneousBits(65)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct MailBoxDBInfoResNtv {
        private long storage;
    }

}
