/*
 * Defines serializable undo steps that each report a priority and whether they can still run, and
 * that reverse one file operation in Execute before marking themselves undone. UndoRestoreBackup
 * copies a file to a temporary path when it is created and puts that copy back later.
 * UndoDeleteTarget records a file with its hash and later removes it only if its content is
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pccleaner.Helper;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModels;

namespace pccleaner.Model
{
    [Serializable]
    public abstract class SerializableUndoInformation : SerializableBaseViewModel
    {
        internal bool _undone = false;

        public abstract void Execute();

        public virtual int Priority { get; }

        public virtual bool CanExecute { get; }

        public virtual bool Undone
        {
            get => _undone;
            set
            {
                // CanExecute in the subclasses reads Undone, so bindings are told to re-read it
                // whenever Undone is set.
                SetProperty(ref _undone, value);
                InvokePropertyChanged(nameof(CanExecute));
            }
        }
    }

    [Serializable]
    public class UndoRestoreBackup : SerializableUndoInformation
    {
        public override int Priority => 10;

        public override bool CanExecute => File.Exists(TempBackupPath) && !Undone;

        public string TempBackupPath { get; internal set; }

        public string OriginalPath { get; internal set; }

        public byte[] BackupHash { get; internal set; }
    

        public UndoRestoreBackup(FileInfo fi, string startingPath = null)
        {
            if (!fi.Exists) throw new ApplicationException("Can't create a backup for undo");

            // A non-blank startingPath becomes the restore target in place of the file's full
            // path, but the hash and the copy still come from fi.
            OriginalPath = !string.IsNullOrWhiteSpace(startingPath) ? startingPath : fi.FullName;
            BackupHash = FileHelper.GenerateHash(fi.FullName);

            TempBackupPath = Path.GetTempFileName();

            // GetTempFileName creates an empty file, and CopyTo without overwrite throws when the
            // target exists, so that file is removed first.
            File.Delete(TempBackupPath);
            fi.CopyTo(TempBackupPath);
        }

        public override void Execute()
        {
            var vm = VMContainer.Get<MainWindowViewModel>();
            // If the original is gone, the backup is moved back after its path is added to
            // ProtectedFromAutomaticRulesOnce.
            if (!File.Exists(OriginalPath))
            {
                vm.ProtectedFromAutomaticRulesOnce.Add(OriginalPath);
                File.Move(TempBackupPath, OriginalPath);
            }
            else if (FileHelper.SameFileHash(FileHelper.GenerateHash(OriginalPath), BackupHash))
            {
                File.Delete(TempBackupPath);
            }
            else
            {
                // If the original exists with other content, the backup is placed beside it under
                // a name that FileCopiedFileName derives, so the current file is kept.
                var fileName = Path.GetFileName(OriginalPath);
                var dirOfFile = Path.GetDirectoryName(OriginalPath);
                var targetName = FileHelper.FileCopiedFileName(fileName, new List<string>() { fileName });
                vm.ProtectedFromAutomaticRulesOnce.Add(Path.Combine(dirOfFile, targetName));
                File.Move(TempBackupPath, Path.Combine(dirOfFile, targetName));
            }

            // A move consumes the temporary file, so this only removes a backup that is still left
            // over.
            if (!string.IsNullOrWhiteSpace(TempBackupPath) && File.Exists(TempBackupPath))
            {
                File.Delete(TempBackupPath);
            }

            Undone = true;

            BackupHash = null;
        }
    }

    [Serializable]
    public class UndoDeleteTarget : SerializableUndoInformation
    {
        public override int Priority => -10;

        public string Target { get; internal set; }

        public byte[] TargetHash { get; internal set; }

        public UndoDeleteTarget(FileInfo fi)
        {
            Target = fi.FullName;
            TargetHash = FileHelper.GenerateHash(Target);
        }

        public override void Execute()
        {
            if (!File.Exists(Target))
            {
                Undone = true;
                return;
            }

            // If the content has changed since creation, nothing is deleted and Undone stays
            // false.
            if (FileHelper.SameFileHash(FileHelper.GenerateHash(Target), TargetHash))
            {
                File.Delete(Target);
                Undone = true;
            }
        }
    }
}
