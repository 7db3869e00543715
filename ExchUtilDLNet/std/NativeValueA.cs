/*
 * A native type whose CopyFromSource hands target and source pointers straight to Module1.Copy,
 * with no null check of its own.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
namespace std {
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct NativeValueA {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void CopyFromSource(NativeValueA* target, NativeValueA* source) {
            Module1.Copy(target, source);
        }
    }

}
