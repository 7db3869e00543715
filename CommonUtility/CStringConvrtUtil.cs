/*
 * Copies managed strings into native string buffers. ANSI conversions go through a temporary
 * unmanaged copy from Marshal.StringToHGlobalAnsi, which is freed after the native copy. The wide
 * overloads copy UTF-16 code units one at a time.
 */
using System;
using System.Runtime.InteropServices; 


using std;

namespace CommonUtility
{
    public partial class CStringConvrtUtil
    {
         unsafe public static void ConvertStringToSString(String source, mngstring * dest )
        {
            IntPtr srcPtr =  Marshal.StringToHGlobalAnsi(source); 

            fnConvertStringToSStringA((sbyte*)dest, (sbyte*)srcPtr.ToPointer() );
            // The ANSI copy lives in unmanaged memory, so it must be freed once the native call
            // has copied it.
            Marshal.FreeHGlobal(srcPtr);
            return;
        }

        unsafe public static void ConvertStringToSString(String source, mngwstring *dest)
        {
            // Length counts UTF-16 code units, and the destination is reallocated with that count
            // before indexing.
            uint sLen = (uint)source.Length;
            _tstring* tStr =(_tstring*) dest;
            tStr->Reallocate(sLen);

            for( uint i=0; i < sLen; i++ )
            {
                *( (*tStr)[i]) = source[(int)i];
            }
            return;
        }

        unsafe public static void ConvertStringToCString(String source, sbyte* dest, int destLength )
        {
            IntPtr srcPtr =  Marshal.StringToHGlobalAnsi(source); 

            strcpy_s(dest, (uint)destLength, (sbyte*)srcPtr.ToPointer() );
            Marshal.FreeHGlobal(srcPtr);
            return ;
        }

        unsafe public static void ConvertStringToCString(String source, UInt16 *dest, int destLength )
        {    
            int maxSize;
            // At most destLength - 1 units are copied, so the terminating zero fits. For example,
            // a 10-character source with destLength 5 copies 4 units and writes 0 at index 4.
            if( source.Length <= destLength - 1)
            {
                maxSize = source.Length;
            } else {
           		maxSize = destLength - 1;
            }
            for ( uint i=0; i < (uint)maxSize ; i++)
            {
                *(dest + i ) = (UInt16)source[(int)i];
            }
            *( dest + maxSize) = 0;
        }
    }
}
