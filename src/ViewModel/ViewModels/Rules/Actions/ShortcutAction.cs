using AbDefault;
using pccleaner.Helper;
using System;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Actions
{
    /// <summary>
    /// Leaves a shortcut named after its rule where a moved file came from, pointing to the folder
    /// the file went to.
    /// </summary>
    [Serializable]
    public class ShortcutAction : ActionViewModel
    {
        public ShortcutAction() : base()
        {
        }

        public ShortcutAction(RuleViewModel rule) : this()
        {
            MyRule = rule;
        }

        public RuleViewModel MyRule { get; set; }

        public override string Description => AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.ShortcutDescription");

        public override bool IsValid => MyRule != null;

        /// <summary>
        /// Only a file that an earlier action moved away gets a shortcut, and a folder gets the
        /// rule's shortcut once.
        /// </summary>
        public override void Execute(FileOperationViewModel operation)
        {
            try
            {
                string sourceFolder = Path.GetDirectoryName(operation.StartingPath);
                string targetFolder = Path.GetDirectoryName(operation.Path);
                if (File.Exists(operation.StartingPath) || string.Equals(sourceFolder, targetFolder, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                string shortcut = Path.Combine(sourceFolder, MyRule.Name + ".lnk");
                if (File.Exists(shortcut))
                {
                    return;
                }
                FileHelper.CreateShortcut(shortcut, targetFolder);
                operation.FileOperations++;
                operation.SuccessfulOperationsDone.Add(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Actions.Shortcut"));
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Error(e);
                operation.Exceptions.Add(e);
            }
        }
    }
}
