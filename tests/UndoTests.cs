/*
 * Exercises undo steps on real files. A backup step copies a file away together with its hash. A
 * delete step removes a moved target only while its content is unchanged. An operation's undo
 * command is tested for the case where one of its steps can't be completed.
 */
using System.IO;
using pccleaner.Helper;
using pccleaner.Model;
using pccleaner.ViewModel.ViewModels;
using Xunit;

namespace pccleaner.Tests
{
    public class UndoTests : TempFolder
    {
        [Fact]
        public void UndoRestoreBackup_KeepsACopyWithTheFilesHash()
        {
            string file = NewFile("photo.jpg", "picture");

            var backup = new UndoRestoreBackup(new FileInfo(file));

            Assert.True(backup.CanExecute);
            Assert.Equal(file, backup.OriginalPath);
            // The hash stored at construction must match the backup copy's content; the test
            // deletes that copy itself because Dispose only removes Folder.
            Assert.True(FileHelper.SameFileHash(FileHelper.GenerateHash(backup.TempBackupPath), backup.BackupHash));
            File.Delete(backup.TempBackupPath);
        }

        [Fact]
        public void UndoDeleteTarget_DeletesAnUnchangedTarget()
        {
            string target = NewFile("moved.jpg", "picture");
            var undo = new UndoDeleteTarget(new FileInfo(target));

            undo.Execute();

            Assert.False(File.Exists(target));
            Assert.True(undo.Undone);
        }

        [Fact]
        public void UndoDeleteTarget_KeepsAChangedTarget()
        {
            string target = NewFile("moved.jpg", "picture");
            var undo = new UndoDeleteTarget(new FileInfo(target));
            // Changing the content after the step was created makes the hashes differ, so Execute
            // is expected to keep the file and leave Undone false.
            File.WriteAllText(target, "edited since");

            undo.Execute();

            Assert.True(File.Exists(target));
            Assert.False(undo.Undone);
        }

        [Fact]
        public void UndoDeleteTarget_CountsAMissingTargetAsUndone()
        {
            string target = NewFile("moved.jpg", "picture");
            var undo = new UndoDeleteTarget(new FileInfo(target));
            File.Delete(target);

            // A target that is already gone counts as undone, not as a failure.
            undo.Execute();

            Assert.True(undo.Undone);
        }

        [Fact]
        public void Undo_StopsWhenTheBackupCanNotBePutBack()
        {
            string moved = NewFile(Path.Combine("target", "photo.jpg"), "picture");
            // The starting path points into a folder that doesn't exist, so putting the backup
            // back there is expected to fail.
            var operation = new FileOperationViewModel(Path.Combine(Folder, "gone", "photo.jpg"), true);
            operation.UndoSteps.Add(new UndoRestoreBackup(new FileInfo(moved), operation.StartingPath));
            operation.UndoSteps.Add(new UndoDeleteTarget(new FileInfo(moved)));

            operation.UndoCommand.Execute(null);

            Assert.True(File.Exists(moved));
            Assert.True(operation.HasErrors);
            // After that failure the delete step hasn't removed the target, errors are recorded,
            // and undo stays available.
            Assert.True(operation.CanUndo);
            File.Delete(operation.UndoBackup.TempBackupPath);
        }
    }
}
