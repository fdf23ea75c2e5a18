using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using static AbDefault.AbstractApplication;

namespace pccleaner.Helper
{
    /// <summary>
    /// Helper Class for File Helper
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Generates an Hash for a given file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static byte[] GenerateHash(string path)
        {
            // MD5 serves only to tell identical files apart. The whole file is read, and a missing
            // file throws.
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(path))
                {
                    return md5.ComputeHash(stream);
                }
            }
        }

        /// <summary>
        /// Compares two byte arrays for the same Hash
        /// </summary>
        /// <param name="file1hash"></param>
        /// <param name="file2hash"></param>
        /// <returns></returns>
        public static bool SameFileHash(byte[] file1hash, byte[] file2hash)
        {
            // The length check is a cheap early exit. Null arrays throw.
            return file1hash.Length == file2hash.Length && file1hash.SequenceEqual(file2hash);
        }

        /// <summary>
        /// Converts the folders entries of a List of paths to file entries only
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<string> FoldersToFiles(List<string> list)
        {
            List<string> filesInFolders = new List<string>();
            List<string> toRemove = new List<string>();
            foreach (string path in list)
            {
                try
                {
                    if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        // Takes every file below the folder at any depth. An empty folder adds
                        // nothing and simply disappears from the list.
                        filesInFolders.AddRange(new List<string>(Directory.GetFiles(path, "*", SearchOption.AllDirectories)));
                        toRemove.Add(path);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // A path that does not exist, or a folder with a part the user may not read,
                    // is left out and logged, so the rest of the list is still handled.
                    LogHelper.LogError(ex);
                    toRemove.Add(path);
                }
            }
            list.AddRange(filesInFolders);
            // Folders are removed after the loop because changing the list while enumerating it
            // throws. A folder listed twice is removed twice and its files are added twice.
            foreach (var path in toRemove)
            {
                list.Remove(path);
            }
            // The caller's list is changed and returned, not copied. New files come after the
            // original entries.
            return list;
        }

        /// <summary>
        /// Generates the new file name if a file already exists
        /// </summary>
        public static string FileCopiedFileName(string name, List<string> existingStrings)
        {
            // Each recursion either adds " (2)" or raises the bracket number, so it ends once a
            // name is not in existingStrings. The match is case-sensitive, so "Report.txt" does
            // not clash with "report.txt".
            try
            {
                if (!existingStrings.Contains(name))
                {
                    return name;
                }

                var ext = Path.GetExtension(name);

                var nameWithoutExtension = name.Remove(name.Length - ext.Length, ext.Length);

                if (nameWithoutExtension.EndsWith(")"))
                {
                    int number = -1;
                    try
                    {
                        // Returns -1 when the text in the last brackets is not an integer, so
                        // "notes (draft)" becomes "notes (draft) (2)".
                        int currentIndex = GetLastNumberInBracketsFromString(nameWithoutExtension);
                        // there is no number in the last brackets
                        if (currentIndex == -1)
                        {
                            nameWithoutExtension = nameWithoutExtension + " (2)";
                            return FileCopiedFileName(nameWithoutExtension + ext, existingStrings);
                        }
                        number = currentIndex + 1;
                        // Cuts at the last '(' and keeps the space before it, so "report (2)"
                        // becomes "report (3)".
                        nameWithoutExtension = nameWithoutExtension.Remove(name.LastIndexOf('(')) + "(" + number + ")";
                    }
                    catch (Exception)
                    {
                        // If renumbering fails, the name built so far is returned without being
                        // checked against existingStrings.
                        return nameWithoutExtension + ext;
                    }
                    return FileCopiedFileName(nameWithoutExtension + ext, existingStrings);
                }
                else
                {
                    nameWithoutExtension = nameWithoutExtension + " (2)";
                    return FileCopiedFileName(nameWithoutExtension + ext, existingStrings);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including a null list, is logged and the original name is
                // returned even though it clashes.
                LogHelper.LogError(ex);
            }
            return name;
        }

        /// <summary>
        /// Gets the last number in brackets from a String
        /// </summary>
        private static int GetLastNumberInBracketsFromString(string name)
        {
            var firstIndex = name.LastIndexOf('(');
            var lastIndex = name.LastIndexOf(')');

            // Without a '(' the search starts at index 0 and the whole text before ')' is parsed.
            String numberText = name.Substring(firstIndex + 1, lastIndex - (firstIndex + 1));
            try
            {
                return int.Parse(numberText);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Creates an Shortcut to a given Executable
        /// </summary>
        public static void CreateShortcut(string shortcutLocation, string targetFileLocation, string description = null, string iconlocation = null)
        {
            Type t = Type.GetTypeFromCLSID(Guid.Parse("72C24DD5-D70A-438B-8A42-98424B88AFB8")); //Windows Script Host Shell Object
            var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(t);
            // Windows Script Host accepts only shortcut paths ending in .lnk or .url.
            var lnk = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutLocation);
            // When description or icon is null, the shortcut keeps its default for that property.
            if (description != null)
            {
                lnk.Description = description;
            }

            if (iconlocation != null)
            {
                lnk.IconLocation = iconlocation;
            }

            lnk.TargetPath = targetFileLocation;
            lnk.Save();
        }

        /// <summary>
        /// Delete a file to the Recycle Bin
        /// </summary>
        public static void DeleteFileToRecycleBin(string path)
        {
            FileOperationAPIWrapper.MoveToRecycleBin(path);
        }

        /// <summary>
        /// Gets the View Name from an given ViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public static string GetViewName(pccleaner.ViewModels.SerializableBaseViewModel viewModel)
        {
            var modelName = viewModel.GetType().ToString();
            // "pccleaner.ViewModels.SettingsViewModel" becomes "pccleaner.ViewModels.SettingsView"
            // and then "SettingsView". A type name without "Model" makes Remove throw.
            var viewName = modelName.Remove(modelName.LastIndexOf("Model"));
            return viewName.Substring(viewName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Filters blacklisted paths (containing Programmfiles or ...)
        /// </summary>
        /// <param name="files"></param>
        /// <param name="showInfoWhenBlacklistedPathsWhereFiltered"></param>
        /// <returns></returns>
        public static List<string> FilterBlacklist(List<pccleaner.ViewModel.ViewModels.FileOperationViewModel> files, bool showInfoWhenBlacklistedPathsWhereFiltered)
        {
            // A new list is built, so filtering never changes the view models.
            List<string> actualFiles = new List<string>();
            foreach (var file in files)
            {
                actualFiles.Add(file.StartingPath);
            }
            return FilterBlacklist(actualFiles, showInfoWhenBlacklistedPathsWhereFiltered);
        }

        /// <summary>
        /// Filters blacklisted paths (containing Programmfiles or ...)
        /// </summary>
        public static List<string> FilterBlacklist(List<string> files, bool showInfoWhenBlacklistedPathsWhereFiltered)
        {
            List<string> removeThis = new List<string>();
            if (files == null)
            {
                // A null list yields a new empty list rather than null.
                return removeThis;
            }
            foreach (var file in files)
            {
                var programfiles = ProgramFiles();
                var pfx86 = ProgramFilesx86();
                var windows = Path.GetPathRoot(Environment.SystemDirectory) + "\\Windows";
                // This is a substring test that ignores letter case, as Windows paths do, so a
                // protected folder anywhere in the path excludes it.
                if (file.IndexOf(programfiles, StringComparison.OrdinalIgnoreCase) >= 0 || file.IndexOf(pfx86, StringComparison.OrdinalIgnoreCase) >= 0 || file.IndexOf(windows, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    removeThis.Add(file);
                }
            }

            if (removeThis.Count >= 1)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                foreach (var rem in removeThis)
                {
                    sb.AppendLine(rem);
                    // Removes from the caller's list in place. The message is shown once, listing
                    // every removed path.
                    files.Remove(rem);
                }
                MessageBox.Show(Language.GetTranslation("pccleaner.CannotBeCleanedAsProtectedFolders") + sb.ToString());
            }
            return files;
        }

        /// <summary>
        /// Returns 32-Bit Program Files Folder.
        /// </summary>
        public static string ProgramFilesx86()
        {
            return Environment.ExpandEnvironmentVariables("%ProgramFiles(x86)%");
        }

        /// <summary>
        /// Returns 64-Bit Program Files Folder.
        /// </summary>
        public static string ProgramFiles()
        {
            // On 32-bit Windows %ProgramW6432% is unset, and %ProgramFiles% is the only Program
            // Files folder.
            return Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.ExpandEnvironmentVariables("%ProgramFiles%");
        }

        /// <summary>
        /// Returns the Download Folder Path of the current user
        /// </summary>
        public static string GetDownloadFolderPath()
        {
            // The empty-string default is returned only when the key exists but lacks this value.
            return Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "{374DE290-123F-4565-9164-39C4925E467B}", string.Empty).ToString();
        }

        /// <summary>
        /// Shows the Save File dialog
        /// </summary>
        public static string ShowFileSaveDialog(string path, string title, string defaultName = null)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonSaveFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonSaveFileDialog();
            dialog.Title = title;
            // When no title matches, ".data" is still appended because
            // AlwaysAppendDefaultExtension is set.
            string defaultExt = "data";
            // Filter and extension are chosen by comparing the title with translated texts, so
            // callers must pass exactly that translated title.
            if (title == Language.GetTranslation("pccleaner.Vms.Settings.ChooseExportFile"))
            {
                dialog.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter(Language.GetTranslation("pccleaner.MainWindow.Menu.Rules"), "*.data"));
                defaultExt = "data";
            }
            if (title == Language.GetTranslation("pccleaner.Vms.Settings.ChooseExportRuleFile"))
            {
                dialog.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter(Language.GetTranslation("pccleaner.Mainwindow.Menu.Rule"), "*.rule"));
                defaultExt = "rule";
            }
            if (title == Language.GetTranslation("pccleaner.MainView.SaveProtocol"))
            {
                dialog.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter(Language.GetTranslation("pccleaner.MainView.Protocol"), "*.txt"));
                defaultExt = "txt";
            }

            // GetDirectoryName gives null for a root or null path, so the dialog then opens at its
            // own default.
            if (!string.IsNullOrWhiteSpace(Path.GetDirectoryName(path)))
            {
                dialog.DefaultDirectory = Path.GetDirectoryName(path);
                // InitialDirectory always opens there, while DefaultDirectory applies only when no
                // recent folder is remembered.
                dialog.InitialDirectory = Path.GetDirectoryName(path);
            }

            // Show navigation bar for recent places etc.
            dialog.ShowPlacesList = true;

            // Resolve shortcuts to directory
            dialog.NavigateToShortcut = true;

            // Initial file name
            if (defaultName != null)
            {
                dialog.DefaultFileName = defaultName;
            }

            // Show hidden files and folders
            dialog.ShowHiddenItems = true;

            dialog.DefaultExtension = defaultExt;
            dialog.AlwaysAppendDefaultExtension = true;

            // Open dialog
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }
            // Cancel returns the incoming path unchanged, so the caller cannot tell cancel from
            // choosing the same file.
            return path;
        }

        /// <summary>
        /// Shows the Open File dialog
        /// </summary>
        public static string ShowFilePickerDialog(string path, string title, string defaultName = null)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();

            dialog.Title = title;
            dialog.IsFolderPicker = false;
            // Only the two import titles get a filter. Any other title shows all files.
            if (title == Language.GetTranslation("pccleaner.Vms.Settings.ChooseImportFile"))
            {
                dialog.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter(Language.GetTranslation("pccleaner.MainWindow.Menu.Rules"), "*.data"));
            }
            if (title == Language.GetTranslation("pccleaner.MainWindow.Menu.ImportRule"))
            {
                dialog.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter(Language.GetTranslation("pccleaner.Mainwindow.Menu.Rule"), "*.rule"));
            }

            // Try to initialize directory
            if (!string.IsNullOrWhiteSpace(Path.GetDirectoryName(path)))
            {
                dialog.DefaultDirectory = Path.GetDirectoryName(path);
                dialog.InitialDirectory = Path.GetDirectoryName(path);
            }

            // Show navigation bar for recent places etc.
            dialog.ShowPlacesList = true;

            // Resolve shortcuts to directory
            dialog.NavigateToShortcut = true;

            // Initial file name
            if (defaultName != null)
            {
                dialog.DefaultFileName = defaultName;
            }

            // Hide Multi selection
            dialog.Multiselect = false;

            // Show hidden files and folders
            dialog.ShowHiddenItems = true;

            // Open dialog
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }
            return path;
        }

        /// <summary>
        /// Shows the Select Folder dialog
        /// </summary>
        public static string ShowFolderPickerDialog(string path, string title, string defaultName = null)
        {
            Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            dialog.Title = title;
            dialog.IsFolderPicker = true;

            // Try to initialize directory
            if (!string.IsNullOrWhiteSpace(Path.GetDirectoryName(path)))
            {
                // The parent of path is used, so passing "C:\Data\Export" opens "C:\Data".
                dialog.DefaultDirectory = Path.GetDirectoryName(path);
                dialog.InitialDirectory = Path.GetDirectoryName(path);
            }

            // Show navigation bar for recent places etc.
            dialog.ShowPlacesList = true;

            // Resolve shortcuts to directory
            dialog.NavigateToShortcut = true;

            // Initial file name
            if (defaultName != null)
            {
                dialog.DefaultFileName = defaultName;
            }

            // Hide Multi selection
            dialog.Multiselect = false;

            // Show hidden files and folders
            dialog.ShowHiddenItems = true;

            // Open dialog
            if (dialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }
            return path;
        }
    }
}
