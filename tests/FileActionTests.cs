/*
 * Runs the move, copy and shortcut actions on real files in the per-test folder. Each test checks
 * both the disk and what the operation records: current and starting path, the names of the steps
 * done, the operation count, bytes saved and errors. The flag passed when creating an operation
 * decides whether the source may be deleted, and with deletes forbidden a move turns into a copy.
 */
using System.IO;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using pccleaner.ViewModel.ViewModels.Rules.Actions;
using Xunit;

namespace pccleaner.Tests
{
    public class FileActionTests : TempFolder
    {
        /// <summary>
        /// Most tests don't create this folder beforehand, so the move and copy tests expect the
        /// action to create it.
        /// </summary>
        private string Target => Path.Combine(Folder, "target");

        [Fact]
        public void FileMoveAction_MovesTheFileAndRecordsIt()
        {
            string file = NewFile("photo.jpg");
            var operation = FileOperationViewModel.CreateFileOperations(new[] { file }, true)[0];

            new FileMoveAction { ActionString = Target }.Execute(operation);

            string moved = Path.Combine(Target, "photo.jpg");
            Assert.False(File.Exists(file));
            Assert.True(File.Exists(moved));
            Assert.Equal(moved, operation.Path);
            Assert.Equal(file, operation.StartingPath);
            // "Moved" is the text the base class's string table maps the move key to.
            Assert.Equal(new[] { "Moved" }, operation.SuccessfulOperationsDone);
            Assert.Equal(1, operation.FileOperations);
        }

        [Fact]
        public void FileMoveAction_CopiesWhenDeletesAreNotAllowed()
        {
            string file = NewFile("photo.jpg");
            // False forbids deleting the source, so the move is expected to copy instead and
            // record "Copied".
            var operation = FileOperationViewModel.CreateFileOperations(new[] { file }, false)[0];

            new FileMoveAction { ActionString = Target }.Execute(operation);

            Assert.True(File.Exists(file));
            Assert.True(File.Exists(Path.Combine(Target, "photo.jpg")));
            Assert.Equal(new[] { "Copied" }, operation.SuccessfulOperationsDone);
        }

        [Fact]
        public void FileMoveAction_ReplacesAnExistingTarget()
        {
            string file = NewFile("photo.jpg", "new");
            string existing = NewFile(Path.Combine("target", "photo.jpg"), "old");
            var operation = new FileOperationViewModel(file, true);

            new FileMoveAction { ActionString = Target }.Execute(operation);

            // The move is expected to overwrite the old target content and record no exception.
            Assert.Equal("new", File.ReadAllText(existing));
            Assert.Empty(operation.Exceptions);
        }

        [Fact]
        public void FileMoveAction_KeepsAFileAlreadyInTheTargetFolder()
        {
            // The source already sits in the target folder, so moving it there must leave its
            // content intact and record no exception.
            string file = NewFile(Path.Combine("target", "invoice.pdf"), "kept");
            var operation = new FileOperationViewModel(file, true);

            new FileMoveAction { ActionString = Target }.Execute(operation);

            Assert.Equal("kept", File.ReadAllText(file));
            Assert.Empty(operation.Exceptions);
        }

        [Fact]
        public void FileCopyAction_CopiesAndCountsTheSpaceTaken()
        {
            string file = NewFile("notes.txt", "12345");
            var operation = new FileOperationViewModel(file, true);

            new FileCopyAction { ActionString = Target }.Execute(operation);

            string copy = Path.Combine(Target, "notes.txt");
            Assert.True(File.Exists(file));
            Assert.Equal("12345", File.ReadAllText(copy));
            Assert.Equal(copy, operation.Path);
            // Copying five bytes counts as minus five saved, since the source stays and the copy
            // takes extra space.
            Assert.Equal(-5, operation.BytesSaved);
            Assert.Equal(new[] { "Copied" }, operation.SuccessfulOperationsDone);
        }

        [Fact]
        public void FileCopyAction_RecordsAnExistingTargetAsError()
        {
            string file = NewFile("notes.txt", "new");
            string existing = NewFile(Path.Combine("target", "notes.txt"), "old");
            var operation = new FileOperationViewModel(file, true);

            // Unlike the move, the copy doesn't overwrite: the old content survives, errors are
            // recorded and Path stays at the source.
            new FileCopyAction { ActionString = Target }.Execute(operation);

            Assert.Equal("old", File.ReadAllText(existing));
            Assert.True(operation.HasErrors);
            Assert.Equal(file, operation.Path);
        }

        [Fact]
        public void ShortcutAction_LeavesNoShortcutForACopiedFile()
        {
            string file = NewFile("photo.jpg");
            var operation = new FileOperationViewModel(file, false);
            // Deletes are forbidden, so this move copies; the shortcut action that follows is
            // expected to add nothing to the source folder and not count as a further operation.
            new FileMoveAction { ActionString = Target }.Execute(operation);

            new ShortcutAction(new RuleViewModel()).Execute(operation);

            // GetFiles isn't recursive, so only the original file in Folder is listed, not the
            // copy in the target subfolder.
            Assert.Equal(new[] { file }, Directory.GetFiles(Folder));
            Assert.Equal(1, operation.FileOperations);
            Assert.Empty(operation.Exceptions);
        }
    }
}
