/*
 * Tests the file helper's numbering of names for copies, its content hashing of files, and its
 * expansion of a mixed list of files and folders into plain files, using the temporary folder for
 * anything on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using pccleaner.Helper;
using Xunit;

namespace pccleaner.Tests
{
    public class FileHelperTests : TempFolder
    {
        [Fact]
        public void FileCopiedFileName_KeepsAFreeName()
        {
            Assert.Equal("report.txt", FileHelper.FileCopiedFileName("report.txt", new List<string> { "other.txt" }));
        }

        [Fact]
        public void FileCopiedFileName_NumbersATakenName()
        {
            var taken = new List<string> { "report.txt", "report (2).txt" };
            // With report.txt and report (2).txt taken, the next free number is 3; numbering
            // starts at 2, not 1.
            Assert.Equal("report (3).txt", FileHelper.FileCopiedFileName("report.txt", taken));
        }

        [Fact]
        public void FileCopiedFileName_AppendsANumberAfterBracketsWithoutOne()
        {
            // A bracketed word that isn't a number stays part of the name, and a new number is
            // appended after it.
            Assert.Equal("notes (draft) (2).txt", FileHelper.FileCopiedFileName("notes (draft).txt", new List<string> { "notes (draft).txt" }));
        }

        [Fact]
        public void SameFileHash_TellsChangedContentApart()
        {
            string first = NewFile("a.txt", "one");
            string same = NewFile("b.txt", "one");
            string changed = NewFile("c.txt", "two");

            Assert.True(FileHelper.SameFileHash(FileHelper.GenerateHash(first), FileHelper.GenerateHash(same)));
            Assert.False(FileHelper.SameFileHash(FileHelper.GenerateHash(first), FileHelper.GenerateHash(changed)));
        }

        [Fact]
        public void FoldersToFiles_ReplacesAFolderWithEveryFileBelowItAndLeavesOutAPathThatIsGone()
        {
            string single = NewFile("single.txt");
            string top = NewFile(Path.Combine("dropped", "top.txt"));
            string deep = NewFile(Path.Combine("dropped", "sub", "deep.txt"));

            // The missing gone.txt is dropped and the folder is replaced by its files at every
            // depth; both sides are sorted because the order isn't asserted.
            var files = FileHelper.FoldersToFiles(new List<string> { single, Path.Combine(Folder, "gone.txt"), Path.Combine(Folder, "dropped") });

            Assert.Equal(new[] { deep, single, top }.OrderBy(p => p), files.OrderBy(p => p));
        }
    }
}
