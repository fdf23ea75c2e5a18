/*
 * Checks the path helper's validation of rooted, relative and malformed paths, and its shortening
 * of long paths to a given length.
 */
using System;
using pccleaner.Helper;
using Xunit;

namespace pccleaner.Tests
{
    public class ShortPathTests : TempFolder
    {
        [Fact]
        public void IsValidPath_TakesARootedPath()
        {
            Assert.True(ShortPath.IsValidPath(Folder, allowRelativePaths: true));
        }

        [Fact]
        public void IsValidPath_TakesARelativePathOnlyWhenAllowed()
        {
            Assert.True(ShortPath.IsValidPath("documents/report.txt", allowRelativePaths: true));
            Assert.False(ShortPath.IsValidPath("documents/report.txt"));
        }

        [Fact]
        public void IsValidPath_RefusesAMalformedPath()
        {
            Assert.False(ShortPath.IsValidPath("report\0.txt", allowRelativePaths: true));
        }

        [Fact]
        public void Shorten_KeepsTheStartAndTheEndWithinTheLength()
        {
            // Sets a process-wide variable that stays set after the test; the sample path lies
            // outside that folder.
            Environment.SetEnvironmentVariable("USERPROFILE", Folder);
            string path = @"C:\Users\Documents\Projects\Year\Quarter\Reports\annual-report.docx";

            string shortened = ShortPath.Shorten(path, 35);

            // The root and first folder are kept, then an ellipsis, then the tail: 9 + 3 + 23
            // characters make exactly 35.
            Assert.Equal(@"C:\Users\...orts\annual-report.docx", shortened);
            Assert.Equal(35, shortened.Length);

            string longFirstFolder = @"C:\Documents of the whole family and friends\report.docx";
            // When the first folder is too long to keep, the result is an ellipsis plus the last
            // 32 characters, again 35 in all.
            Assert.Equal("..." + longFirstFolder.Substring(longFirstFolder.Length - 32), ShortPath.Shorten(longFirstFolder, 35));
        }
    }
}
