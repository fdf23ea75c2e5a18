/*
 * Moves the operation's file into the folder named by ActionString, or copies it there when the
 * operation does not allow deletes, and replaces any file of the same name. The operation's Path
 * then follows the file so later steps see its new place. Errors are logged and added to the
 * operation's Exceptions.
 */
using AbDefault;
using System;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Actions
{
    [Serializable]
    public class FileMoveAction : ActionViewModel
    {
        public FileMoveAction() : base()
        {
            Priority = 5;
        }

        public override string Description => AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.actions.MoveFileDescription2");

        public override bool IsValid => !string.IsNullOrWhiteSpace(ActionString);
        public override void Execute(FileOperationViewModel operation)
        {
            // This is built outside the try, so an exception thrown by Path here reaches the
            // caller.
            string newpath = Path.Combine(ActionString, Path.GetFileName(operation.Path));
            try
            {
                string oldpath = Path.GetDirectoryName(operation.Path);
                if (!Directory.Exists(ActionString))
                {
                    Directory.CreateDirectory(ActionString);
                }
                // A file that is already in the target folder stays as it is.
                if (File.Exists(operation.Path) && !string.Equals(Path.GetFullPath(operation.Path), Path.GetFullPath(newpath), StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(newpath))
                    {
                        // The existing target is removed first because neither Move nor Copy,
                        // called this way, overwrites a file.
                        File.Delete(newpath);
                    }

                    Directory.CreateDirectory(ActionString);
                    // Without delete rights the source file is kept and only a copy is made.
                    if (operation.AllowDeletes)
                    {
                        File.Move(operation.Path, newpath);
                        operation.SuccessfulOperationsDone.Add(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.Move"));
                    }
                    else
                    {
                        File.Copy(operation.Path, newpath);
                        operation.SuccessfulOperationsDone.Add(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.Copy"));
                    }
                    // For example, C:\a\x.txt with ActionString D:\b becomes D:\b\x.txt.
                    operation.Path = newpath;
                    operation.FileOperations++;
                }
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Error(e);
                operation.Exceptions.Add(e);
            }
        }
    }
}
