/*
 * Reserves 64 bytes for EHExceptionRecord, a native C++ type with no members exposed to managed
 * code.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;
using std;
using System.Runtime;
using System.Runtime.InteropServices;

    [Microsoft.VisualC.MiscellaneousBits(65)]
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct EHExceptionRecord {
            private long storage;
            /// <summary>
            /// EHParameters nests inside it as a public 32-byte native type, likewise holding only
            /// private storage and no readable members.
            /// </summary>
            [System.CLSCompliant(false)]
            [Microsoft.VisualC.DebugInfoInPDB]
            [Microsoft.VisualC.MiscellaneousBits(65)]
            [StructLayout(LayoutKind.Sequential, Size = 32)]
            [NativeCppClass]
            public struct EHParameters {
                    private long storage;
            }
    }
