/*
 * Path helpers for display and validation. IsValidPath returns false instead of throwing for
 * anything GetFullPath rejects, and unless relative paths are allowed it also requires a root made
 * of more than slashes. Shorten replaces known user folders with translated names and otherwise
 * cuts long paths to exactly maxLength around an ellipsis.
 */
using System;
using System.IO;
using AbDefault;

namespace pccleaner.Helper
{
    public static class ShortPath
    {
        public static bool IsValidPath(string path, bool allowRelativePaths = false)
        {
            bool isValid = true;

            try
            {
                string fullPath = System.IO.Path.GetFullPath(path);

                if (allowRelativePaths)
                {
                    // GetFullPath took it, rooted or relative.
                    isValid = true;
                }
                else
                {
                    string root = System.IO.Path.GetPathRoot(path);
                    // E.g. root "C:\" trims to "C:" and is valid; root "\" trims to empty and
                    // "folder\a" has an empty root, so both are invalid.
                    isValid = string.IsNullOrEmpty(root.Trim(new char[] { '\\', '/' })) == false;
                }
            }
            catch (Exception)
            {
                isValid = false;
            }

            return isValid;
        }


        public static string Shorten(string path, int maxLength)
        {
            // Matches are exact, case-sensitive string comparisons; a trailing backslash or
            // different casing falls through to the length check.
            if (path == Environment.GetFolderPath(Environment.SpecialFolder.Desktop))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.Locations.Desktop");
            }
            if (path == Environment.GetFolderPath(Environment.SpecialFolder.MyPictures))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Pictures");
            }
            if (path == Environment.GetFolderPath(Environment.SpecialFolder.Personal))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Documents");
            }
            if (path == Environment.GetFolderPath(Environment.SpecialFolder.MyMusic))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.Locations.Music");
            }
            if (path == Environment.GetFolderPath(Environment.SpecialFolder.MyVideos))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Videos");
            }
            string folderUserProfile = Environment.GetEnvironmentVariable("USERPROFILE");
            if (path == Path.Combine(folderUserProfile, "Downloads"))
            {
                return AbstractApplication.Language.GetTranslation("pccleaner.Locations.Downloads");
            }
            if (path.Length > maxLength)
            {
                // Keeps everything up to the second backslash. With fewer than two backslashes,
                // secondSeparator is -1 and first is only the ellipsis, as it is when the start
                // alone would not fit.
                int secondSeparator = path.IndexOf('\\', path.IndexOf('\\') + 1);
                string first = path.Substring(0, secondSeparator + 1) + "...";
                if (first.Length > maxLength)
                {
                    first = "...";
                }
                // Needs maxLength of at least 3. E.g. "C:\Data\Reports\Archive\summary.txt" (35
                // chars) with maxLength 20: first is "C:\Data\..." (11), remaining is 9, and the
                // result "C:\Data\...mmary.txt" is exactly 20.
                int remaining = maxLength - first.Length;
                string last = path.Substring(path.Length - remaining, remaining);
                return first + last;
            }
            else
            {
                return path;
            }
        }
    }
}
