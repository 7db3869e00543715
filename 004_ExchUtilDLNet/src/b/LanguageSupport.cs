using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using b;
using System.Runtime;
using System.Runtime.InteropServices;
namespace b {
    /// <summary>
    /// Native language support holder, 8 bytes; the attribute sets its size.
    /// </summary>
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport {
        private long storage;
    }

}
