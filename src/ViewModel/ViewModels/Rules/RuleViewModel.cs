/*
 * Holds one rule for the UI: a name, a few flags, a list of conditions that must all match a file,
 * and a list of actions run on each file that matches. Execution enters through ExecuteActionsOn,
 * which passes operations that conditions add themselves, then source-folder operations, then the
 * given file operations through CheckConditionsAndExecuteActions, advancing progress on
 * MainWindowViewModel. Editing commands change the lists, close the popup shown through
 * AbMessageBox and persist through SaveState, which runs MainWindowViewModel's SaveCommand, so
 * that view model must be registered in VMContainer before any saving setter runs. A rule is built
 * blank, duplicated, restored from a RuleModel or set up as a picture, music, video or document
 * preset, and CreateModel turns it back into a RuleModel.
 */
using AbCommons.Commands;
using AbCommons.Interfaces;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using Microsoft.WindowsAPICodePack.Dialogs;
using pccleaner.Helper;
using pccleaner.Helper.Collections;
using pccleaner.Model.Enums;
using pccleaner.Model.Rules;
using pccleaner.View.Controls;
using pccleaner.ViewModel.ViewModels.Rules.Actions;
using pccleaner.ViewModel.ViewModels.Rules.Conditions;
using pccleaner.ViewModel.ViewModels.Sources;
using pccleaner.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Shell = Microsoft.WindowsAPICodePack.Shell;

namespace pccleaner.ViewModel.ViewModels.Rules
{
    [Serializable]
    public class RuleViewModel : SerializableBaseViewModel, IAbMessageBoxResultCommand
    {
        /// <summary>
        /// The backing field of this event is marked NonSerialized, so whatever handlers are
        /// subscribed are not written out when the rule is serialized.
        /// </summary>
        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;


        /// <summary>
        /// Handlers subscribed through the interface go to MainWindowViewModel.ButtonClicked. They
        /// are not attached to the ButtonClicked event declared above, which is the one Close and
        /// CloseAndStay raise.
        /// </summary>
        event ButtonClicked IAbMessageBoxResultCommand.ButtonClicked
        {
            add
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked += value;
            }

            remove
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked -= value;
            }
        }

        public int ZIndexMessageBoxPanel
        {
            get { return 101; }
        }

        private string _name;
        /// <summary>
        /// Every assignment runs SaveState, including those made by the constructors and the
        /// presets, so each one saves the application state. Active, UseOnDesktopIcon and
        /// UseOnDefaultFolders do the same. Icon, LastRun and FreeRule only raise change
        /// notification.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(ref _name, value);
                SaveState();

            }
        }

		/// <summary>
		/// Starts true. Only the picture, music, video and document presets set it to false.
		/// Neither the model constructor nor the duplicating constructor copies it, so restored and
		/// duplicated rules are free rules.
		/// </summary>
		private bool _freeRule = true;
		public bool PredefinedCobiRule
		{
			get
			{
				return !_freeRule;
			}
		}

		public bool FreeRule
		{
			get
			{
				return _freeRule;
			}

			set
			{
				SetProperty(ref _freeRule, value);
			}
		}



		/// <summary>
		/// Visible only for a predefined rule whose icon is Image, which is what PictureRule
		/// produces. For example, FreeRule false with Icon Music gives Collapsed, and so does a
		/// free rule with Icon Image.
		/// </summary>
		public System.Windows.Visibility ShowSeparator
		{
			get
			{
				if (!FreeRule && Icon == IconType.Image)
				{
					return System.Windows.Visibility.Visible;
				}

				return System.Windows.Visibility.Collapsed;

			}
		}


		private DateTime _lastRun;
        public DateTime LastRun
        {
            get { return _lastRun; }
            set
            {
                SetProperty(ref _lastRun, value);

            }
        }

        private IconType _icon;
        public IconType Icon
        {
            get { return _icon; }
            set
            {
                SetProperty(ref _icon, value);
            }
        }

        private bool _active = true;
        public bool Active
        {
            get { return _active; }
            set
            {
                SetProperty(ref _active, value);
                SaveState();
            }
        }

        private bool _useOnDesktopIcon = true;
        public bool UseOnDesktopIcon
        {
            get
            {
                return _useOnDesktopIcon;
            }
            set
            {
                SetProperty(ref _useOnDesktopIcon, value);
                SaveState();
            }
        }

        private bool _useOnDefaultFolders = true;
        public bool UseOnDefaultFolders
        {
            get
            {
                return _useOnDefaultFolders;
            }
            set
            {
                SetProperty(ref _useOnDefaultFolders, value);
                SaveState();
            }
        }

        /// <summary>
        /// Constant false for this class; nothing backs it.
        /// </summary>
        public bool IsCoBi
        {
            get { return false; }
        }


        private bool _isValid =true;

        /// <summary>
        /// Each read reruns CheckIsValid over all conditions and actions and overwrites _isValid. A
        /// value stored through the setter therefore lasts only until the next read.
        /// </summary>
        public bool IsValid
        {
            get
            {
                _isValid = CheckIsValid();
                return _isValid;
            }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }

       
        public string _validationIssuesText;

        public string ValidationIssuesText
        {
            get { return _validationIssuesText; }
            set
            {
                SetProperty(ref _validationIssuesText, value);
            }
        }

        /// <summary>
        /// Conditions combine with AND: a file qualifies only if every condition's Matches returns
        /// true. An empty list therefore lets every file through.
        /// </summary>
        private SerializableThreadSafeObservableCollection<ConditionViewModel> _conditions = new SerializableThreadSafeObservableCollection<ConditionViewModel>();
        public SerializableThreadSafeObservableCollection<ConditionViewModel> Conditions
        {
            get { return _conditions; }
            set
            {
                SetProperty(ref _conditions, value);
            }
        }

        /// <summary>
        /// Actions run in list order on each operation that passed all conditions; see
        /// CheckConditionsAndExecuteActions.
        /// </summary>
        private SerializableThreadSafeObservableCollection<ActionViewModel> _actions = new SerializableThreadSafeObservableCollection<ActionViewModel>();
        public SerializableThreadSafeObservableCollection<ActionViewModel> Actions
        {
            get { return _actions; }
            set
            {
                SetProperty(ref _actions, value);

            }
        }

        /// <summary>
        /// Builds a report that starts with the translated heading, a colon and two line breaks. It
        /// then adds one block for each invalid condition or action, conditions first: the item's
        /// description, ": ", its own issue text and a blank line. The report is stored in
        /// ValidationIssuesText only when at least one item is invalid; when all items are valid,
        /// the property keeps whatever text it held before.
        /// </summary>
        private bool CheckIsValid()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(AbstractApplication.Language.GetTranslation("pccleaner.RuleView.TooltipValidationIssues") + ":");
            sb.AppendLine();
            sb.AppendLine();

            bool result = true;
            foreach (var item in Conditions)
            {
                if (!item.IsValid)
                {
                    result = false;
                    sb.Append(item.Description);
                    sb.AppendLine(": ");
                    sb.AppendLine(item.ValidationIssuesText);
                    sb.AppendLine();
                }
            }

            foreach (var item in Actions)
            {
                if (!item.IsValid)
                {
                    result = false;
                    sb.Append(item.Description);
                    sb.AppendLine(": ");
                    sb.AppendLine(item.ValidationIssuesText);
                    sb.AppendLine();
                }
            }

            if (!result)
            {
                ValidationIssuesText = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// Collects the folders the rule scans. First come the non-blank ConditionString values of
        /// FileInFolderCondition items; then, when UseOnDefaultFolders is set, every source path
        /// from MainWindowViewModel. Duplicates are dropped by exact, case-sensitive string
        /// comparison, so two spellings that differ only in case both stay.
        /// </summary>
        public List<string> TargetFolders
        {
            get
            {
                List<string> folders = new List<string>();
                foreach (var item in Conditions)
                {
                    if (item is FileInFolderCondition && !string.IsNullOrWhiteSpace(item.ConditionString) && !folders.Contains(item.ConditionString))
                    {
                        folders.Add(item.ConditionString);
                    }
                }

                if (UseOnDefaultFolders)
                {
                    foreach (var item in VMContainer.Get<MainWindowViewModel>().Sources)
                    {
                        if (!folders.Contains(item.Path))
                        {
                            folders.Add(item.Path);
                        }
                    }
                }

                return folders;
            }
        }

        /// <summary>
        /// An inactive rule yields an empty list. Otherwise the property gathers the top-level
        /// files of each target folder and keeps those that every condition matches. Every
        /// condition is evaluated for each file, even after one has failed. Directory.GetFiles
        /// throws for a folder that does not exist, and that exception leaves this getter.
        /// </summary>
        public List<string> AffectedFiles
        {
            get
            {
                List<string> files = new List<string>();
                if (!Active)
                {
                    return files;
                }

                List<string> allfiles = new List<string>();
                foreach (var folder in TargetFolders)
                {
                    allfiles.AddRange(Directory.GetFiles(folder));
                }

                foreach (var file in allfiles)
                {
                    bool addFile = true;
                    foreach (var item in Conditions)
                    {
                        if (!item.Matches(file))
                        {
                            addFile = false;
                        }
                    }
                    if (addFile)
                    {
                        files.Add(file);
                    }
                }
                return files;
            }
        }

        /// <summary>
        /// Filters existing operations by their Path using the same all-conditions rule. With
        /// alwaysIgnoreFolderConditions true, every FileInFolderCondition is skipped, so a file
        /// outside that folder still passes. For example, conditions [in folder X, kind Image] then
        /// accept any image anywhere. An inactive rule returns an empty list.
        /// </summary>
        public List<FileOperationViewModel> AffectedOperationsByConditions(List<FileOperationViewModel> files, bool alwaysIgnoreFolderConditions = false)
        {
            List<FileOperationViewModel> affectedFiles = new List<FileOperationViewModel>();
            if (!Active)
            {
                return affectedFiles;
            }

            foreach (var file in files)
            {
                bool addFile = true;
                foreach (var item in Conditions)
                {
                    if (item is FileInFolderCondition && alwaysIgnoreFolderConditions)
                    {
                        System.Console.WriteLine("Ignoring FileInFolderCondition");
                    }
                    else if (!item.Matches(file.Path))
                    {
                        addFile = false;
                    }
                }
                if (addFile)
                {
                    affectedFiles.Add(file);
                }
            }
            return affectedFiles;
        }

        /// <summary>
        /// Same as AffectedOperationsByConditions but for plain path strings, with the same rules
        /// for inactive rules, AND matching and skipped folder conditions.
        /// </summary>
        public List<string> AffectedFilesByConditions(List<string> files, bool alwaysIgnoreFolderConditions = false)
        {
            List<string> affectedFiles = new List<string>();
            if (!Active)
            {
                return affectedFiles;
            }

            foreach (var file in files)
            {
                bool addFile = true;
                foreach (var item in Conditions)
                {
                    if (item is FileInFolderCondition && alwaysIgnoreFolderConditions)
                    {
                        System.Console.WriteLine("Ignoring FileInFolderCondition");
                    }
                    else if (!item.Matches(file))
                    {
                        addFile = false;
                    }
                }
                if (addFile)
                {
                    affectedFiles.Add(file);
                }
            }
            return affectedFiles;
        }

        /// <summary>
        /// Runs this rule over three groups, in this order: operations added by conditions that
        /// implement IAddsFileOperations, then sourcesOperations, then fileOperations. The first
        /// group is skipped entirely when fromDesktopIcon is true. oneSourceUsed keeps conditions
        /// from adding operations, although the loop still runs with empty lists. sourcesOperations
        /// are processed only when UseOnDefaultFolders is set. additionalOperations is both input
        /// and output: it supplies earlier instances to reuse and receives every new extra
        /// operation.
        /// </summary>
        internal void ExecuteActionsOn(List<FileOperationViewModel> fileOperations, List<FileOperationViewModel> sourcesOperations, List<FileOperationViewModel> additionalOperations, bool allowDeletes = true, bool fromDesktopIcon = false, bool oneSourceUsed = false)
        {

            if(!fromDesktopIcon) {

                foreach (var item in Conditions)
                {

                    List<FileOperationViewModel> additionalFilesByConditions = new List<FileOperationViewModel>();
                    if (!oneSourceUsed && item is IAddsFileOperations)
                    {
                        additionalFilesByConditions.AddRange((item as IAddsFileOperations).AdditionalFileOperations(allowDeletes));
                    }


                    // Keeps only operations whose StartingPath survives
                    // FileHelper.FilterBlacklist. The HashSet makes each lookup inside RemoveAll a
                    // constant-time check.
                    var allowedFiles = new HashSet<string>(FileHelper.FilterBlacklist(additionalFilesByConditions, false));
                    additionalFilesByConditions.RemoveAll(op => !allowedFiles.Contains(op.StartingPath));


                    // When an equal operation already exists in additionalOperations, one equal
                    // entry is removed and the existing instance is appended in its place. Actions
                    // then run on the same object used earlier, so its Started and Finished times
                    // are shared. Equality here is whatever FileOperationViewModel.Equals defines.
                    foreach (var x in additionalOperations)
                    {
                        if (additionalFilesByConditions.Contains(x))
                        {
                            additionalFilesByConditions.Remove(x);
                            additionalFilesByConditions.Add(x);
                        }
                    }
                    CheckConditionsAndExecuteActions(additionalFilesByConditions);
                    // Merges the processed operations back without duplicates, so later conditions
                    // in this loop and the caller see each one once.
                    foreach (var op in additionalFilesByConditions)
                    {
                        if (!additionalOperations.Contains(op))
                        {
                            additionalOperations.Add(op);
                        }
                    }
                }

            }


            if (UseOnDefaultFolders)
            {
                CheckConditionsAndExecuteActions(sourcesOperations);
            }

            CheckConditionsAndExecuteActions(fileOperations);
        }

        /// <summary>
        /// For each operation, conditions are tested in order until the first one fails, and the
        /// remaining conditions are not tested. A matching operation gets Started set, runs every
        /// action, then gets Finished set. Skipped operations keep whatever times they had before.
        /// ProgressCurrent rises by one for each operation whether it matched or not; for example,
        /// 10 files with 3 matches add 10.
        /// </summary>
        private void CheckConditionsAndExecuteActions(List<FileOperationViewModel> files)
        {
            MainWindowViewModel avm = VMContainer.Get<MainWindowViewModel>();
            foreach (var item in files)
            {
                bool check = true;
                foreach (var condition in Conditions)
                {
                    if (check)
                    {
                        if (!condition.Matches(item.Path))
                        {
                            check = false;
                        }
                    }
                }

                if (!check)
                {
                    avm.ProgressCurrent++;
                    continue;
                }

                item.Started = System.DateTime.Now;

                foreach (var action in Actions)
                {
                    action.Execute(item);
                }

                avm.ProgressCurrent++;

                item.Finished = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: Active, UseOnDesktopIcon, UseOnDefaultFolders,
        /// FreeRule and _isValid true, with empty lists. No setter runs, so nothing is saved.
        /// </summary>
        public RuleViewModel()
        {

        }

        /// <summary>
        /// Returns the first rule in MainWindowViewModel.Rules whose Conditions contains this
        /// instance (by the list's Contains), or null when no rule holds it.
        /// </summary>
        internal static RuleViewModel FindRuleViewModel(CBFileKindCondition cBFileKindCondition)
        {
            foreach (var item in VMContainer.Get<MainWindowViewModel>().Rules)
            {
                if (item.Conditions.Contains(cBFileKindCondition))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// The conditions and actions are the model's own instances, not copies. Every setter used
        /// here calls SaveState, so a MainWindowViewModel must already be registered in
        /// VMContainer.
        /// </summary>
        public RuleViewModel(Model.Rules.RuleModel vm)
        {
            // FreeRule and LastRun are not carried by the model, so a restored rule keeps FreeRule
            // true and LastRun at its default.
            Name = vm._name;
            Icon = vm._icon;
            Active = vm._active;
            UseOnDesktopIcon = vm._useOnDesktopIcon;
            UseOnDefaultFolders = vm._useOnDefaultFolders;

            foreach (var item in vm._conditions)
            {
                Conditions.Add(item);
            }

            foreach (var item in vm._actions)
            {
                Actions.Add(item);
            }
        }

        /// <summary>
        /// vMtoDuplicate must be null or a RuleViewModel. Any other object leaves ruleToDuplicate
        /// null and the first access throws. Null builds a new blank rule named from the "New"
        /// resource.
        /// </summary>
        public RuleViewModel(object vMtoDuplicate, ConcurrentObservableList<RuleViewModel> existingRules)
        {
            if (vMtoDuplicate != null)
            {
                RuleViewModel ruleToDuplicate = vMtoDuplicate as RuleViewModel;
                // The copy gets the first unused name derived from the original; for example,
                // "Photos" becomes "Photos (2)" when "Photos" is taken.
                Name = CopiedName(ruleToDuplicate.Name, existingRules);

                Icon = ruleToDuplicate.Icon;
                Active = ruleToDuplicate.Active;
                UseOnDesktopIcon=ruleToDuplicate.UseOnDesktopIcon;
                UseOnDefaultFolders = ruleToDuplicate.UseOnDefaultFolders;

                // Each condition and action is replaced by the result of its Clone(), not shared
                // as in the RuleModel constructor. FreeRule is not copied and stays true.
                foreach (var item in ruleToDuplicate.Conditions)
                {
                    Conditions.Add(item.Clone());
                }

                foreach (var item in ruleToDuplicate.Actions)
                {
                    Actions.Add(item.Clone());
                }

            }
            else
            {
                // FindResource throws when the key is missing, and the as cast yields null for a
                // resource that is not a string.
                string newName = System.Windows.Application.Current.FindResource("pccleaner.backgroundcode.New") as string;
                Name = CopiedName(newName, existingRules);
                Icon = IconType.Document;
                UseOnDefaultFolders = true;
            }
        }


        /// <summary>
        /// Each command getter builds a new RelayCommandGeneric on every read, with a CanExecute
        /// that always returns true. The same pattern holds for every command property below.
        /// </summary>
        public AbCommons.Commands.RelayCommandGeneric<object> ShowPreferencesCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    ShowPreferences,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> AddConditionCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    AddCondition,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> AddActionCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    AddAction,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> CloseCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    Close,
                    (a) => { return true; }
                    );
            }
        }      
        
        public AbCommons.Commands.RelayCommandGeneric<object> DeleteCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    Delete,
                    (a) => { return true; }
                    );
            }
        }          
        
        public AbCommons.Commands.RelayCommandGeneric<object> MissingFeatureCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    MissingFeature,
                    (a) => { return true; }
                    );
            }
        }





        public AbCommons.Commands.RelayCommandGeneric<object> OpenNewActionPanelCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    OpenNewActionPanel,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> OpenNewConditionPanelCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    OpenNewConditionPanel,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> SetFolderCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    SetFolder,
                    (a) => { return true; }
                    );
            }
        }        


        public AbCommons.Commands.RelayCommandGeneric<object> PictureRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    PictureRule,
                    (a) => { return true; }
                    );
            }
        }        
        
        public AbCommons.Commands.RelayCommandGeneric<object> VideoRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    VideoRule,
                    (a) => { return true; }
                    );
            }
        }        
        
        public AbCommons.Commands.RelayCommandGeneric<object> MusicRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    MusicRule,
                    (a) => { return true; }
                    );
            }
        }              
        
        public AbCommons.Commands.RelayCommandGeneric<object> DocumentRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    DocumentRule,
                    (a) => { return true; }
                    );
            }
        }

        public AbCommons.Commands.RelayCommandGeneric<object> CustomRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    CustomRule,
                    (a) => { return true; }
                    );
            }
        }
        
        public AbCommons.Commands.RelayCommandGeneric<object> ImportRuleCommand
        {
            get
            {
                return new AbCommons.Commands.RelayCommandGeneric<object>(
                    ImportRule,
                    (a) => { return true; }
                    );
            }
        }

        private void MissingFeature(object obj)
        {
			VMContainer.Get<MainWindowViewModel>().ShowBuyscreen();
		}

        /// <summary>
        /// Lists only the top-level files of the source folder, not its subfolders. It builds
        /// operations from them through FileOperationViewModel.CreateFileOperations, passing
        /// allowDeletes on. A missing folder makes Directory.GetFiles throw.
        /// </summary>
        internal List<FileOperationViewModel> CreateOperations(bool allowDeletes, SourceViewModel source, RuleViewModel rule)
        {
            List<FileOperationViewModel> operations = new List<FileOperationViewModel>();

            string operationFolder = null;
            if (source is UsbFolderViewModel)
            {
                operationFolder = ((source as UsbFolderViewModel).Path);

            }
            else
            {
                operationFolder = source.Path;
            }
            List<string> files = Directory.GetFiles(operationFolder, "*", SearchOption.TopDirectoryOnly).ToList();
            return FileOperationViewModel.CreateFileOperations(files, allowDeletes);
        }

        /// <summary>
        /// Raises PropertyChanged for these two names so that bindings re-read them.
        /// </summary>
        public void UpdateUi()
        {
            InvokePropertyChanged("ExpertSettingsOpen");
            InvokePropertyChanged("ExpertSettingsClosed");
        }

        #region Picker

        /// <summary>
        /// obj is the condition or action whose folder string is edited; any other object is only
        /// saved and revalidated. A cancelled picker still writes a value back: the old path, or
        /// the Downloads folder if the old path was blank or missing. A folder that does not exist
        /// yet is created. SaveState and CheckIsValid run afterwards so the new path is persisted
        /// and ValidationIssuesText is refreshed.
        /// </summary>
        private void SetFolder(object obj)
        {
            if (obj is ConditionViewModel)
            {

                ConditionViewModel vmc = obj as ConditionViewModel;
                vmc.ConditionString = ShowFolderPickerDialog(vmc.ConditionString, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.ChooseFolderForFile"));

                if (vmc.ConditionString != null && !System.IO.Directory.Exists(vmc.ConditionString))
                {
                    System.IO.Directory.CreateDirectory(vmc.ConditionString);
                }
            }
            else if (obj is ActionViewModel)
            {
                ActionViewModel vma = obj as ActionViewModel;
                vma.ActionString = ShowFolderPickerDialog(vma.ActionString, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.ChooseTargetFolderForAction"));

                if (vma.ActionString != null && !System.IO.Directory.Exists(vma.ActionString))
                {
                    System.IO.Directory.CreateDirectory(vma.ActionString);
                }
            }

            SaveState();
            CheckIsValid();
        }

        /// <summary>
        /// Points a new ShortcutAction back at this rule through MyRule, then saves and
        /// revalidates.
        /// </summary>
        private void SetReferencingRule(object obj)
        {
            if (obj is ShortcutAction)
            {
                (obj as ShortcutAction).MyRule =this;
            }
          
            SaveState();
            CheckIsValid();
        }

        /// <summary>
        /// Opens the folder picker at name. It falls back to FileHelper's Downloads folder when
        /// name is blank or does not exist. Returns the picked folder on OK and the starting folder
        /// otherwise; for example, a deleted folder followed by Cancel returns the Downloads path.
        /// </summary>
        private string ShowFolderPickerDialog(string name, string title)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            dialog.Title = title;
            if (string.IsNullOrWhiteSpace(name))
            {
                name = FileHelper.GetDownloadFolderPath();
            }
            if (!System.IO.Directory.Exists(name))
            {
                name = FileHelper.GetDownloadFolderPath();
            }
            dialog.DefaultDirectory = name;

            CommonFileDialogResult result = dialog.ShowDialog();
            if (result == CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }

            return name;
        }      
      #endregion  

        /// <summary>
        /// Shows RulePreferences, bound to this rule, inside AbMessageBox with the
        /// "MessageBoxRuleView" argument. The two panel methods below do the same with
        /// NewActionPanel and NewConditionPanel.
        /// </summary>
        private void ShowPreferences(object showableVM)
        {
            System.Console.WriteLine("ShowPreferences");

            RulePreferences rp = new RulePreferences();

            rp.DataContext = this;
            AbMessageBox.ShowInternal(rp, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxRuleView");
        }

        private void OpenNewActionPanel(object showableVM)
        {
            System.Console.WriteLine("OpenNewActionPanel");

            NewActionPanel np = new NewActionPanel();

            np.DataContext = this;
            AbMessageBox.ShowInternal(np, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxRuleView");
        }

        private void OpenNewConditionPanel(object showableVM)
        {
            System.Console.WriteLine("OpenNewConditionPanel");

            NewConditionPanel np = new NewConditionPanel();

            np.DataContext = this;
            AbMessageBox.ShowInternal(np, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxRuleView");
        }

        /// <summary>
        /// typ is either a ready ConditionViewModel, which is appended and leaves the popup open,
        /// or a Type. A Type derived from ConditionViewModel is instantiated and appended before
        /// any setup, so the SaveState inside SetFolder already includes it. FileInFolderCondition
        /// opens the folder picker at once, and CBFileKindCondition starts as the Document kind.
        /// The Type path always closes the popup, even when nothing was added, and SaveState runs
        /// on both paths.
        /// </summary>
        private void AddCondition(object typ)
        {
            System.Console.WriteLine("AddCondition");

            if (typ is ConditionViewModel)
            {
                Conditions.Add(typ as ConditionViewModel);
            }
            else
            {
                Type t = typ as Type;
                if (t.IsSubclassOf(typeof(ConditionViewModel)))
                {
                    object instance = Activator.CreateInstance(t);
                    ConditionViewModel vm = instance as ConditionViewModel;
                    Conditions.Add(vm);

                    if (t == typeof(FileInFolderCondition))
                    {
                        SetFolder(instance);
                    }
                    else if (t == typeof(CBFileKindCondition))
                    {
                        (instance as CBFileKindCondition).ConditionString = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Document");
                        (instance as CBFileKindCondition).SelectedIndex = (int)FileKind.Document;
                        (instance as CBFileKindCondition).Initialize(free: true, enabledExtensions: true);
                    }
                }
                CloseAndStay(this);
            }

            SaveState();
        }

        private SerializableThreadSafeObservableCollection<ConditionViewModel> _extensions = new SerializableThreadSafeObservableCollection<ConditionViewModel>();
        public SerializableThreadSafeObservableCollection<ConditionViewModel> Extensions
        {
            get { return _extensions; }
            set
            {
                SetProperty(ref _extensions, value);
            }
        }

        /// <summary>
        /// typ must be a Type; one derived from ActionViewModel is instantiated and appended. A
        /// CBFileAction asks for its target folder right away, and a ShortcutAction is pointed at
        /// this rule. The change to Actions is raised explicitly, then the popup closes and the
        /// state is saved.
        /// </summary>
        private void AddAction(object typ)
        {
            System.Console.WriteLine("AddAction");

            Type t = typ as Type;
            if (t.IsSubclassOf(typeof(ActionViewModel)))
            {
                object instance = Activator.CreateInstance(t);
                Actions.Add(instance as ActionViewModel);

                if (t == typeof(CBFileAction))
                {
                    SetFolder(instance);
                }
                else if (t == typeof(ShortcutAction))
                {
                    SetReferencingRule(instance);
                }
            }
            InvokePropertyChanged("Actions");
            CloseAndStay(this);
            SaveState();
        }

        /// <summary>
        /// Static so that property setters and commands alike can use it. Saving goes through the
        /// main view model's SaveCommand rather than through anything held by this rule.
        /// </summary>
        private static void SaveState()
        {
            VMContainer.Get<MainWindowViewModel>().SaveCommand.Execute(null);
        }

        /// <summary>
        /// The argument decides what is deleted. A condition or action is removed from this rule.
        /// Anything else deletes the rule itself: it closes the popup, navigates with a null target
        /// and removes this rule from MainWindowViewModel.Rules. The save runs in every case.
        /// </summary>
        private void Delete(object showableVM)
        {
            System.Console.WriteLine("Delete");
            var main = VMContainer.Get<MainWindowViewModel>();

            if (showableVM is ConditionViewModel)
            {
                Conditions.Remove(showableVM as ConditionViewModel);
            }
            else if (showableVM is ActionViewModel)
            {
                Actions.Remove(showableVM as ActionViewModel);
            }
            else
            {
                Close(showableVM);
                main.NavigateCommand.Execute(null);
                main.Rules.Remove(this);
            }


            main.SaveCommand.Execute(null);
        }

        /// <summary>
        /// Closes the popup and navigates away. CloseAndStay does the same without navigating.
        /// </summary>
        private void Close(object obj)
        {
            System.Console.WriteLine("Close");
            ButtonClicked?.Invoke(MessageBoxResult.OK, new MessageBoxResultArgs(MessageBoxResult.OK));
            var main = VMContainer.Get<MainWindowViewModel>();
            main.ClosePopup();
            main.NavigateCommand.Execute(null);
        }

        /// <summary>
        /// Subscribers to ButtonClicked get OK before ClosePopup runs.
        /// </summary>
        private void CloseAndStay(object obj)
        {
            System.Console.WriteLine("Close");
            ButtonClicked?.Invoke(MessageBoxResult.OK, new MessageBoxResultArgs(MessageBoxResult.OK));
            var main = VMContainer.Get<MainWindowViewModel>();
            main.ClosePopup();
        }

        /// <summary>
        /// Keeps the settings the blank rule already has and marks it free with the document icon.
        /// It then adds this instance to MainWindowViewModel.Rules and closes the popup; no
        /// condition or action is added.
        /// </summary>
        private void CustomRule(object showableVM)
        {
            Icon = IconType.Document;
            FreeRule = true;
            VMContainer.Get<MainWindowViewModel>().Rules.Add(this);
            CloseAndStay(this);
        }

        /// <summary>
        /// Preset: a predefined rule with the Image icon, an image-kind CBFileKindCondition and a
        /// CBFileAction that targets the user's Pictures folder. This same instance is then added
        /// to MainWindowViewModel.Rules.
        /// </summary>
        private void PictureRule(object showableVM)
        {
			Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Pictures");
			Icon = IconType.Image;
			FreeRule = false;
			var kindcondition = new CBFileKindCondition(FileKind.Image, false, true);
			Conditions.Add(kindcondition);
			CBFileAction action = new CBFileAction();
			action.ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			Actions.Add(action);
			VMContainer.Get<MainWindowViewModel>().Rules.Add(this);
			CloseAndStay(this);
		}

		/// <summary>
		/// Same shape as PictureRule, but with the Audio kind, the Music icon and the user's Music
		/// folder as the target.
		/// </summary>
		private void MusicRule(object showableVM)
		{
			FreeRule = false;
			Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Audios");
			Icon = IconType.Music;
			var kindcondition = new CBFileKindCondition(FileKind.Audio, false, true);
			Conditions.Add(kindcondition);
			CBFileAction action = new CBFileAction();
			action.ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
			Actions.Add(action);
			VMContainer.Get<MainWindowViewModel>().Rules.Add(this);
			CloseAndStay(this);
		}

		/// <summary>
		/// Same shape as PictureRule, but with the Video kind, the Video icon and the user's Videos
		/// folder as the target.
		/// </summary>
		private void VideoRule(object showableVM)
		{
			FreeRule = false;
			Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Videos");
			Icon = IconType.Video;
			var kindcondition = new CBFileKindCondition(FileKind.Video, false, true);
			Conditions.Add(kindcondition);
			CBFileAction action = new CBFileAction();
			action.ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
			Actions.Add(action);
			VMContainer.Get<MainWindowViewModel>().Rules.Add(this);
			CloseAndStay(this);
		}

		/// <summary>
		/// Same shape as PictureRule, but with the Document kind. SpecialFolder.Personal is the
		/// user's Documents folder.
		/// </summary>
		private void DocumentRule(object showableVM)
		{
			FreeRule = false;
			Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Documents");
			Icon = IconType.Document;
			var kindcondition = new CBFileKindCondition(FileKind.Document, false, true);
			Conditions.Add(kindcondition);
			CBFileAction action = new CBFileAction();
			action.ActionString = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Actions.Add(action);
			VMContainer.Get<MainWindowViewModel>().Rules.Add(this);
			CloseAndStay(this);
		}

		/// <summary>
		/// A null path from the picker means the user cancelled. After Serializer.LoadRule, the
		/// Rules change is raised and the state is saved. The last entry of Rules is then taken as
		/// the imported rule and opened.
		/// </summary>
		private void ImportRule(object importRule)
        {
            string path = FileHelper.ShowFilePickerDialog(null, AbstractApplication.Language.GetTranslation("pccleaner.MainWindow.Menu.ImportRule"), null);
            if (path == null)
            {
                return;
            }

            var main = VMContainer.Get<MainWindowViewModel>();

            Serializer.LoadRule(main, path);
            main.InvokePropertyChanged("Rules");
            main.SaveState(null);

            RuleViewModel ruleVM = main.Rules[main.Rules.Count - 1];
            main.NavigateCommand.Execute(ruleVM);
        }

        /// <summary>
        /// Asks every condition and action to recheck itself. This rule's own ValidationIssuesText
        /// is rebuilt only when IsValid is next read.
        /// </summary>
        public void TriggerConditionAndActionsValidation()
        {
            foreach (var item in Conditions)
            {
                item.CheckIsValid();
            }

            foreach (var item in Actions)
            {
                item.CheckIsValid();
            }
        }

        /// <summary>
        /// Finds a name not used in existingRules by recursion. A free name is returned as is. A
        /// taken name ending in ")" has its last bracketed number raised by one; any other taken
        /// name gets " (2)" appended. For example, with "Rule" and "Rule (2)" taken, "Rule" becomes
        /// "Rule (2)" and then "Rule (3)", which is free. If the text inside the last brackets is
        /// not a number, the exception is logged and the name being tried is returned, even though
        /// it is taken.
        /// </summary>
        private string CopiedName(string name, pccleaner.Helper.Collections.ConcurrentObservableList<RuleViewModel> existingRules)
        {
            try
            {
                if (NameExists(name, existingRules))
                {

                    if (name.EndsWith(")"))
                    {
                        int lastnumberinbrackets = GetLastNumberInBracketsFromString(name);
                        lastnumberinbrackets++;
                        // Everything from the last '(' onward is replaced, so any space before it
                        // is kept: "Rule (2)" gives "Rule " plus "(3)".
                        name = name.Remove(name.LastIndexOf('(')) + "(" + lastnumberinbrackets + ")";
                        return CopiedName(name, existingRules);
                    }
                    else
                    {
                        name = name + " (2)";
                        return CopiedName(name, existingRules);
                    }
                }

                return name;

            }
            catch (Exception ex)
            {
                AbstractApplication.Log.Warn(ex);
            }

            return name;
        }

        /// <summary>
        /// Reads the text between the last '(' and the last ')'. For example, in "Rule (12)" they
        /// sit at 5 and 8, so Substring(6, 2) gives "12" and the result is 12. Non-numeric text
        /// there, or a missing '(', makes the method throw.
        /// </summary>
        private static int GetLastNumberInBracketsFromString(string name)
        {
            int firstBracket = name.LastIndexOf('(');
            int secondBracket = name.LastIndexOf(')');

            return int.Parse(name.Substring(firstBracket + 1, secondBracket - (firstBracket + 1)));
        }

        /// <summary>
        /// Compares exactly and case-sensitively with each rule's Name. A null list counts as no
        /// clash.
        /// </summary>
        private bool NameExists(string name, pccleaner.Helper.Collections.ConcurrentObservableList<RuleViewModel> existingRules)
        {
            if (existingRules != null)
            {
                foreach (var item in existingRules)
                {
                    if (name == item.Name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The model's lists get the same condition and action instances this rule holds.
        /// </summary>
        public Model.Rules.RuleModel CreateModel()
        {
            // FreeRule and LastRun are not written to the model. Restoring through the RuleModel
            // constructor therefore yields FreeRule true, even for a preset.
            Model.Rules.RuleModel model = new Model.Rules.RuleModel()
            {
                _name = Name,
                _icon = Icon,
                _active = Active,
                _useOnDesktopIcon = UseOnDesktopIcon,
                _useOnDefaultFolders = UseOnDefaultFolders
            };

            model._conditions.AddRange(Conditions);
            model._actions.AddRange(Actions);

            return model;

        }
    }
}
