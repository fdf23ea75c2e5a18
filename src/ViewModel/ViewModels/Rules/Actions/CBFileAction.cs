using AbDefault;
using pccleaner.Helper;
using pccleaner.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels.Rules.Actions
{
    /// <summary>
    /// Puts the file into the folder in ActionString: moves it there, or copies it when the
    /// operation does not allow deletes. A name that is taken there gets a copy number, so nothing
    /// is overwritten.
    /// </summary>
    [Serializable]
    public class CBFileAction : ActionViewModel
    {
        public CBFileAction() : base()
        {
            Priority = 5;
        }

        public override string Description => AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.IntoFolderDescription");

        public override bool IsValid => !string.IsNullOrWhiteSpace(ActionString);

        public override void Execute(FileOperationViewModel operation)
        {
            try
            {
                FileInfo file = new FileInfo(operation.Path);
                // A file that is gone, or already in the target folder, stays as it is.
                if (!file.Exists || string.Equals(file.DirectoryName, Path.GetFullPath(ActionString).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                Directory.CreateDirectory(ActionString);
                List<string> takenNames = Directory.GetFiles(ActionString).Select(Path.GetFileName).ToList();
                string newpath = Path.Combine(ActionString, FileHelper.FileCopiedFileName(file.Name, takenNames));

                bool recordUndo = VMContainer.Get<SettingsViewModel>()?.UndoEnabled == true;
                if (recordUndo)
                {
                    operation.UndoSteps.Add(new UndoRestoreBackup(file, operation.StartingPath));
                }
                // The new file must not start the automatic rules of a watched target folder.
                VMContainer.Get<MainWindowViewModel>().ProtectedFromAutomaticRulesOnce.Add(newpath);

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
                if (recordUndo)
                {
                    operation.UndoSteps.Add(new UndoDeleteTarget(new FileInfo(newpath)));
                }
                operation.Path = newpath;
                operation.FileOperations++;
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Error(e);
                operation.Exceptions.Add(e);
            }
        }
    }
}
