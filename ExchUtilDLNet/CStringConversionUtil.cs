using System;
using System.Runtime.InteropServices;

    /// <summary>
    /// Static helpers that copy managed strings into native string objects or buffers.
    /// </summary>
    internal class CStringConversionUtil : IDisposable { 
    // Methods 
        public CStringConversionUtil() {
        }

        private void ReleaseResources() {
        }

        /// <summary>
        /// The temporary ANSI copy is freed right after the native call, so the destination must
        /// keep its own copy.
        /// </summary>
        public static unsafe void ConvertStringToSString(string source, std.SAnsiString* dest) {

            IntPtr ansi = Marshal.StringToHGlobalAnsi(source);
            Module1.Assign(dest, (sbyte*)ansi.ToPointer());
            Marshal.FreeHGlobal(ansi);
        }

        /// <summary>
        /// Sizes the wide string to the source length first, then writes each UTF-16 unit in place;
        /// no conversion is done.
        /// </summary>
        public static unsafe void ConvertStringToSString(string source, std.SWideString* dest) {
            uint index;
            uint length = (uint)source.Length;
            Module1.Resize(dest, length);
            for (index = 0; index < length; index++) {
                *Module1.CharAt(dest, index) = source[(int)index];
            }
        }

        /// <summary>
        /// An empty string returns null, not an empty buffer. For "abc" the buffer is 4 bytes,
        /// holding the text and its terminator; it is sized by the ANSI bytes, which a multibyte
        /// code page needs more of than characters.
        /// </summary>
        public static unsafe sbyte* ConvertStringToCHAR(string source) {
            sbyte* result = null;
            uint length = (uint)System.Text.Encoding.Default.GetByteCount(source);
            if (length != 0) {
                result = (sbyte*)Module1.Allocate(length + 1);
                IntPtr ansi = Marshal.StringToHGlobalAnsi(source);
                Module1.strcpy_s(result, length + 1, (sbyte*)ansi.ToPointer());
                Marshal.FreeHGlobal(ansi);
            }
            return result;
        }

        protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                ReleaseResources();
            }
        }
        public void Dispose () { 
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
