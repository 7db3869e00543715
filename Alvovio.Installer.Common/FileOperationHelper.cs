using System.IO;
using System.Text;

namespace Alvovio.CCF.Utils
{
    public static class FileOperationHelper
    {
        /// <summary>Writes contents to path in the given encoding, replacing any file there.</summary>
        public static void CreateFile(string path, string contents, Encoding encoding)
        {
            File.WriteAllText(path, contents, encoding);
        }
    }
}
