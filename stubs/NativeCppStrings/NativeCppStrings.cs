// Stand-in for the native C++ half that ExchUtilDLNet and CommonUtility were linked with:
// the std string shapes they fill and the copy routines (Module1) they call. The strings live in
// unmanaged memory, as the native ones did.
using System;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>A narrow string: a zero-terminated buffer and its length.</summary>
    public unsafe struct SAnsiString
    {
        public sbyte* Text;
        public uint Length;

        public override string ToString()
        {
            return Text == null ? "" : new string(Text, 0, (int)Length);
        }
    }

    /// <summary>CommonUtility's names for the same shapes: its strings are used only through pointers.</summary>
    public struct mngstring { public SAnsiString Value; }
    public struct mngwstring { public _tstring Value; }
    public struct SWideString { public _tstring Value; }

    /// <summary>A wide string: a zero-terminated UTF-16 buffer and its length.</summary>
    public unsafe struct _tstring
    {
        public char* Text;
        public uint Length;

        public void Reallocate(uint length)
        {
            char* text = (char*)Marshal.AllocHGlobal((int)(length + 1) * sizeof(char)).ToPointer();
            uint kept = Math.Min(length, Length);
            for (uint i = 0; i < kept; i++)
                text[i] = Text[i];
            for (uint i = kept; i <= length; i++)
                text[i] = '\0';
            if (Text != null)
                Marshal.FreeHGlobal((IntPtr)Text);
            Text = text;
            Length = length;
        }

        public char* this[uint index]
        {
            get
            {
                if (index >= Length)
                    throw new IndexOutOfRangeException();
                return Text + index;
            }
        }

        public override string ToString()
        {
            return Text == null ? "" : new string(Text, 0, (int)Length);
        }
    }
}

/// <summary>The native copy routines.</summary>
public static unsafe class Module1
{
    /// <summary>Assigns a zero-terminated narrow text to a narrow string.</summary>
    public static void Assign(std.SAnsiString* dest, sbyte* source)
    {
        uint length = 0;
        while (source[length] != 0)
            length++;
        sbyte* text = (sbyte*)Allocate(length + 1);
        strcpy_s(text, length + 1, source);
        if (dest->Text != null)
            Marshal.FreeHGlobal((IntPtr)dest->Text);
        dest->Text = text;
        dest->Length = length;
    }

    /// <summary>The address of one character of a wide string.</summary>
    public static char* CharAt(std.SWideString* dest, uint index)
    {
        return dest->Value[index];
    }

    /// <summary>Sizes a wide string to the given length.</summary>
    public static void Resize(std.SWideString* dest, uint length)
    {
        dest->Value.Reallocate(length);
    }

    /// <summary>Allocates a native buffer of the given size.</summary>
    public static void* Allocate(uint size)
    {
        return Marshal.AllocHGlobal((int)size).ToPointer();
    }

    /// <summary>Copies a zero-terminated text into a buffer of the given size; fails when it does not fit.</summary>
    public static int strcpy_s(sbyte* dest, uint size, sbyte* source)
    {
        uint i = 0;
        for (; i < size; i++)
        {
            dest[i] = source[i];
            if (source[i] == 0)
                return 0;
        }
        if (size > 0)
            dest[0] = 0;
        throw new ArgumentException("The destination buffer is too small.");
    }

    /// <summary>Copies one opaque native value over another.</summary>
    public static void Copy<T>(T* target, T* source) where T : unmanaged
    {
        *target = *source;
    }
}
