using std;

namespace CommonUtility
{
    public partial class CStringConvrtUtil
    {
        // The native string helpers that this class was linked with.
        unsafe static void fnConvertStringToSStringA(sbyte* dest, sbyte* source)
        {
            Module1.Assign((SAnsiString*)dest, source);
        }

        unsafe static int strcpy_s(sbyte* dest, uint size, sbyte* source)
        {
            return Module1.strcpy_s(dest, size, source);
        }
    }
}
