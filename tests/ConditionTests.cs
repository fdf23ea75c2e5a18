/*
 * Checks the rule conditions against real files: size thresholds and comparisons, name matching,
 * folder containment with and without subdirectories, change and creation age, and file-kind
 * extension lists. It also checks that a rule's model keeps its default-folders switch. Each test
 * makes files with NewFile from the TempFolder base, sets the condition's properties inside
 * SetWithoutMainWindow, and asserts on Matches with the file's path. The age conditions take their
 * span from a string built with unit names translated through AbstractApplication.Language, so
 * that language has to be set before these tests run.
 */
using System;
using System.IO;
using AbDefault;
using pccleaner.Model.Enums;
using pccleaner.ViewModel.ViewModels.Rules;
using pccleaner.ViewModel.ViewModels.Rules.Conditions;
using Xunit;

namespace pccleaner.Tests
{
    public class ConditionTests : TempFolder
    {
        /// <summary>
        /// Builds a FileSizeCondition from two list indexes: sizeIndex picks the size threshold,
        /// comparisonIndex picks how the file's size is compared with it.
        /// </summary>
        private FileSizeCondition SizeCondition(int sizeIndex, int comparisonIndex)
        {
            var condition = new FileSizeCondition();
            SetWithoutMainWindow(() => condition.SelectedIndex = sizeIndex);
            SetWithoutMainWindow(() => condition.SelectedIndexGLE = comparisonIndex);
            return condition;
        }

        [Fact]
        public void FileSizeCondition_ComparesAtTheThreshold()
        {
            // One file of 524288 characters and one a character shorter. The asserts treat size
            // index 1 as that threshold, with comparison 0 as greater, 1 as less and 2 as equal.
            // At the threshold only 2 holds; below it, 1 holds.
            string atThreshold = NewFile("half.bin", new string('x', 524288));
            string below = NewFile("less.bin", new string('x', 524287));

            Assert.True(SizeCondition(1, 2).Matches(atThreshold));
            Assert.False(SizeCondition(1, 0).Matches(atThreshold));
            Assert.False(SizeCondition(1, 1).Matches(atThreshold));
            Assert.True(SizeCondition(1, 1).Matches(below));
        }

        [Fact]
        public void FileSizeCondition_GreaterThanZeroSkipsEmptyFiles()
        {
            // Size index 0 with comparison 0 asks for more than nothing, so the empty file fails
            // and the one-character file passes.
            Assert.False(SizeCondition(0, 0).Matches(NewFile("empty.txt", "")));
            Assert.True(SizeCondition(0, 0).Matches(NewFile("full.txt", "x")));
        }

        [Fact]
        public void NameContainsCondition_LooksAtTheNameOnlyIgnoringCase()
        {
            var condition = new NameContainsCondition();
            SetWithoutMainWindow(() => condition.ConditionString = "Invoice");

            // "Invoice" matches the lower-case "invoice" inside the file name, so case is ignored.
            Assert.True(condition.Matches(Path.Combine(Folder, "2026-invoice-42.pdf")));
            // Here only a folder on the path is named invoice, and letter.pdf does not match, so
            // just the file name is read.
            Assert.False(condition.Matches(Path.Combine(Folder, "invoice", "letter.pdf")));
        }

        [Fact]
        public void FileInFolderCondition_MatchesOnlyTheFolderItself()
        {
            var condition = new FileInFolderCondition();
            SetWithoutMainWindow(() => condition.ConditionString = Folder);

            Assert.True(condition.Matches(NewFile("top.txt")));
            // Without IncludeSubdirectories, a file one level down in sub does not match.
            Assert.False(condition.Matches(NewFile(Path.Combine("sub", "deep.txt"))));
        }

        [Fact]
        public void FileInFolderCondition_WithSubdirectoriesMatchesFilesBelow()
        {
            var condition = new FileInFolderCondition { IncludeSubdirectories = true };
            SetWithoutMainWindow(() => condition.ConditionString = Folder);

            Assert.True(condition.Matches(NewFile(Path.Combine("sub", "deep.txt"))));
            // A file outside the folder fails.
            Assert.False(condition.Matches(Path.Combine(Path.GetTempPath(), "elsewhere.txt")));
            // A sibling folder whose name begins with the same text also fails, so a plain string
            // prefix test would not pass here.
            Assert.False(condition.Matches(Folder + "2" + Path.DirectorySeparatorChar + "sibling.txt"));
        }

        [Fact]
        public void ChangedMoreThanTimeAgoCondition_MatchesOnlyFilesUnchangedForTheSpan()
        {
            string old = NewFile("old.txt");
            // Backdated three days against a span of one day, so only this file is older than the
            // span; fresh was just written.
            File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-3));
            string fresh = NewFile("fresh.txt");
            var condition = new ChangedMoreThanTimeAgoCondition();
            SetWithoutMainWindow(() => condition.ConditionString = "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Day"));

            Assert.True(condition.Matches(old));
            Assert.False(condition.Matches(fresh));
        }

        [Fact]
        public void CreatedMoreThanTimeAgoCondition_SkipsNewFilesAndUnknownSpans()
        {
            string fresh = NewFile("fresh.txt");
            var condition = new CreatedMoreThanTimeAgoCondition();
            // Five minutes: a file made moments ago is younger than that and fails.
            SetWithoutMainWindow(() => condition.ConditionString = "5 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Minutes"));
            Assert.False(condition.Matches(fresh));

            // A span whose unit is not known gives false rather than an error.
            SetWithoutMainWindow(() => condition.ConditionString = "forever");
            Assert.False(condition.Matches(fresh));
        }

        [Fact]
        public void CBFileKindCondition_DuplicateKeepsTheTicksInItsOwnList()
        {
            var original = new CBFileKindCondition();
            // The first extension is unticked before cloning, so the copy has to start with it
            // unticked.
            SetWithoutMainWindow(() => original.SelectedFileExtensions[0].IsSelected = false);

            var copy = (CBFileKindCondition)original.Clone();
            // Unticking the second extension in the copy must leave the original's second ticked.
            // That shows Clone gave the copy its own extension entries. The original still matches
            // a file of that extension.
            SetWithoutMainWindow(() => copy.SelectedFileExtensions[1].IsSelected = false);

            Assert.False(copy.SelectedFileExtensions[0].IsSelected);
            Assert.True(original.SelectedFileExtensions[1].IsSelected);
            Assert.True(original.Matches(NewFile("b." + original.SelectedFileExtensions[1].ExtensionName)));
        }

        [Fact]
        public void CBFileKindCondition_TakesItsKindWithoutAMainWindow()
        {
            // Built straight from a kind: mp3 counts as Audio and jpg does not.
            var condition = new CBFileKindCondition(FileKind.Audio, false, true);

            Assert.True(condition.Matches(NewFile("song.mp3")));
            Assert.False(condition.Matches(NewFile("photo.jpg")));
        }

        [Fact]
        public void RuleModel_KeepsUseOnDefaultFolders()
        {
            var rule = new RuleViewModel();
            SetWithoutMainWindow(() => rule.UseOnDefaultFolders = false);

            // CreateModel has to carry UseOnDefaultFolders over into the model's
            // _useOnDefaultFolders field.
            Assert.False(rule.CreateModel()._useOnDefaultFolders);
        }
    }
}
