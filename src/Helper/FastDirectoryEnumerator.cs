using System.Collections.Generic;
using System.IO;

namespace pccleaner.Helper
{
    /// <summary>
    /// Lists files as the file system hands them out, without building the whole list first.
    /// </summary>
    public static class FastDirectoryEnumerator
    {
        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(path, searchPattern, searchOption);
        }
    }
}
