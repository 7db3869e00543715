/*
 * Declares two native C++ types whose members stay hidden from managed code: tagTEXTMETRICA takes
 * 56 bytes, and tagTEXTMETRICW, declared after it in the same file, takes 60.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct tagTEXTMETRICA {
        private int storage;
    }

[StructLayout(LayoutKind.Sequential, Size = 60)]
[Microsoft.VisualC.MiscellaneousBits(65)]
[Microsoft.VisualC.DebugInfoInPDB]
[NativeCppClass]
internal struct tagTEXTMETRICW {
        private int storage;
}
