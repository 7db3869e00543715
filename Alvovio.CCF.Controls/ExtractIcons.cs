using System.Runtime.InteropServices;
using System;
using System.Drawing;

namespace Alvovio.CCF.Controls
{
/// <summary>
/// Reads icons from the shell32.dll in the system directory.
/// </summary>
public class ExtractIcons
{
    /// <summary>Indexes of the shell32.dll icons that are used by name.</summary>
    public enum SysIconIndex
    {
        SearchIcon = 22
    }


    [DllImport("Shell32.dll", EntryPoint = "ExtractIconEx", CharSet = CharSet.Auto)]
     public static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

    //Get a system icon by Index (you can view these by going to shell32.dll in the system directory with a resource editor)
   
    public static System.Drawing.Icon GetSysIcon(int Index)
    {
        // One slot each, matching nIcons = 1.
        IntPtr[] IPSmall = new IntPtr [1];
        IntPtr[] IPBig = new IntPtr[1];

        ExtractIconEx(Environment.SystemDirectory + "\\shell32.dll", Index, IPBig, IPSmall, 1);

        // Only the small icon is returned, which suits the 16x16 image list.
        return System.Drawing.Icon.FromHandle(IPSmall[0]);
    }

}
}
