using AbCommons.Commands;
using pccleaner.Helper;
using pccleaner.Model;
using pccleaner.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels
{
    /// <summary>
    /// One file's run through the rules: where it started, where it is now, what the actions did
    /// and how to undo it. Saved with the log.
    /// </summary>
    [Serializable]
    public class FileOperationViewModel : SerializableBaseViewModel
    {
        private string _path;
        private DateTime _finished;

        public FileOperationViewModel(string path, bool allowDeletes)
        {
            StartingPath = path;
            _path = path;
            AllowDeletes = allowDeletes;
        }

        public static List<FileOperationViewModel> CreateFileOperations(IEnumerable<string> files, bool allowDeletes)
        {
            return files.Select(file => new FileOperationViewModel(file, allowDeletes)).ToList();
        }

        public string StartingPath { get; }

        public string Path { get => _path; set => SetProperty(ref _path, value); }

        /// <summary>
        /// False when the file must stay where it is: actions copy instead of moving it.
        /// </summary>
        public bool AllowDeletes { get; }

        public DateTime Started { get; set; }

        public DateTime Finished { get => _finished; set => SetProperty(ref _finished, value); }

        public List<string> SuccessfulOperationsDone { get; } = new List<string>();

        public string SuccessfulOperationsString => string.Join(", ", SuccessfulOperationsDone);

        public List<Exception> Exceptions { get; } = new List<Exception>();

        public bool HasErrors => Exceptions.Count > 0;

        public int FileOperations { get; set; }

        public long BytesSaved { get; set; }

        public bool DeleteOriginalAfterOperations { get; set; }

        /// <summary>
        /// The steps that take the actions back, recorded by the actions while undo is enabled.
        /// </summary>
        public List<SerializableUndoInformation> UndoSteps { get; } = new List<SerializableUndoInformation>();

        public UndoRestoreBackup UndoBackup => UndoSteps.OfType<UndoRestoreBackup>().FirstOrDefault();

        public bool CanUndo => UndoSteps.Any(step => step.CanExecute);

        public RelayCommandGeneric<object> UndoCommand => new RelayCommandGeneric<object>(Undo, a => CanUndo);

        /// <summary>
        /// Runs the steps not yet undone, highest Priority first: the backup comes back before the
        /// copy at the target is removed. Stops at the first step that fails, leaving the rest for
        /// a later try.
        /// </summary>
        private void Undo(object obj)
        {
            foreach (var step in UndoSteps.Where(step => !step.Undone).OrderByDescending(step => step.Priority).ToList())
            {
                try
                {
                    step.Execute();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                    Exceptions.Add(e);
                    break;
                }
            }
            InvokePropertyChanged(nameof(CanUndo));
            InvokePropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Two operations are the same when they are about the same file, so the rules can tell an
        /// operation that a condition made again from the one they already handled.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FileOperationViewModel other && string.Equals(StartingPath, other.StartingPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(StartingPath ?? string.Empty);
        }
    }
}
