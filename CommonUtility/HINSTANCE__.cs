using System.Runtime.InteropServices;

    /// <summary>
    /// Opaque native module handle type, 4 bytes; only used through pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct HINSTANCE__ {
        private int storage;
    }
