/*
 * Copies the operation's file into the folder named by ActionString under the same file name, then
 * points the operation at the copy so later steps work on it. Errors are logged and stored on the
 * operation rather than thrown.
 */
using AbDefault;
using System;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Actions
{
    [Serializable]
    public class FileCopyAction : ActionViewModel
    {
        public FileCopyAction() : base()
        {
            Priority = 10;
        }

        public override string Description => AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.CopyFiledescription");

        public override bool IsValid => !string.IsNullOrWhiteSpace(ActionString);
        public override void Execute(FileOperationViewModel operation)
        {
            try
            {
                string newpath = Path.Combine(ActionString, Path.GetFileName(operation.Path));
                FileInfo i = new FileInfo(operation.Path);
                if (i.Exists)
                {
                    Directory.CreateDirectory(ActionString);
                    // File.Copy without the overwrite flag throws if the target file already
                    // exists, and that error is caught below.
                    File.Copy(operation.Path, newpath);
                    // A copy takes up more disk space, so the file's size is subtracted from the
                    // bytes saved.
                    operation.BytesSaved -= i.Length;
                    operation.Path = newpath;
                    operation.FileOperations++;
                    operation.SuccessfulOperationsDone.Add(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.Copy"));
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
