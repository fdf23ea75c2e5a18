// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (no package of it is served here): the dialogs
// this program calls hand on to the framework's own file dialogs and WinForms' folder dialog.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonFileDialogFilter
    {
        public string DisplayName { get; }
        public string ExtensionList { get; }

        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }
    }

    public abstract class CommonFileDialog
    {
        public string Title { get; set; }
        public string DefaultDirectory { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public string DefaultExtension { get; set; }
        /// <summary>
        /// In this stub, ShowPlacesList and ShowHiddenItems are stored but never read, so they
        /// change nothing. In the library's dialog, they hide the places pane or show hidden items.
        /// </summary>
        public bool ShowPlacesList { get; set; }
        public bool NavigateToShortcut { get; set; }
        public bool ShowHiddenItems { get; set; }
        public List<CommonFileDialogFilter> Filters { get; } = new List<CommonFileDialogFilter>();
        public string FileName { get; protected set; }

        public abstract CommonFileDialogResult ShowDialog();

        protected CommonFileDialogResult Show(Microsoft.Win32.FileDialog dialog)
        {
            dialog.Title = Title;
            dialog.InitialDirectory = InitialDirectory ?? DefaultDirectory;
            dialog.FileName = DefaultFileName;
            dialog.DefaultExt = DefaultExtension;
            dialog.DereferenceLinks = NavigateToShortcut;
            dialog.Filter = string.Join("|", Filters.Select(f => f.DisplayName + "|" + f.ExtensionList));
            if (dialog.ShowDialog() == true)
            {
                FileName = dialog.FileName;
                return CommonFileDialogResult.Ok;
            }
            return CommonFileDialogResult.Cancel;
        }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }

        public override CommonFileDialogResult ShowDialog()
        {
            if (!IsFolderPicker)
            {
                return Show(new Microsoft.Win32.OpenFileDialog { Multiselect = Multiselect });
            }
            // A folder pick opens WinForms' older folder browser here, with Title as its
            // description, not the library's Explorer-style picker.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Title, SelectedPath = InitialDirectory ?? DefaultDirectory })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            return CommonFileDialogResult.Cancel;
        }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        public bool AlwaysAppendDefaultExtension { get; set; }

        public override CommonFileDialogResult ShowDialog()
        {
            return Show(new Microsoft.Win32.SaveFileDialog { AddExtension = AlwaysAppendDefaultExtension });
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell { }
