/*
 * Makes a path relative by removing every occurrence of the current directory plus a separator. On
 * platforms whose separator is '/', backslashes are turned into '/' first.
 */
using System.IO;

namespace Utility.IO
{
    public class PathHelper
    {
        public static string GetRelativePath(string path)
        {
            if (Path.DirectorySeparatorChar == '/') {
                path = path.Replace(@"\\", "/");
                path = path.Replace(@"\", "/");
            }

            return path.Replace(Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar, string.Empty);
        }
    }
}
