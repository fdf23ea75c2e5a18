/*
 * Exposes the application's settings to the settings screen: most properties read and write a
 * shared settings object, raise a change notification and save at once. Autostart is handled by a
 * task scheduler entry that runs the launcher executable with -minimized. Finding that executable
 * can fall back from a helper lookup through fixed setup ids to a file picker, so building this
 * view model may show dialogs. Commands reach into the main window view model taken from the
 * container to import, export or reset rules and sources, and the desktop icon choice switches
 * between three icon windows.
 */
using AbLanguage.Model;
using AbLanguage;
using pccleaner.Model;
using pccleaner.View.Windows;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using AbAutostartManager;
using AbAutostartManager.Enum;
using AbAutostartManager.Model;
using AbCommons.Commands;
using AbCommons.Definitions.Enums;
using AbCommons.Models;
using AbDefault.Model.Interfaces.ApplicationData;
using AbDefault.ViewModel.ViewModels.Settings;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AbLog.Commons;
using pccleaner.Helper;
using pccleaner.Model.Rules;

namespace pccleaner.ViewModel.ViewModels
{
    public class SettingsViewModel : SerializableSettingsViewModelBase
    {
        private AutostartTaskSchedulerEntry _autostartTaskSchedulerEntryCurrentUser;

        /// <summary>
        /// The scheduler entry is built first so that, when the saved flag asks to start with
        /// Windows, SwitchTaskScheduler(true) can recreate the entry on every launch.
        /// </summary>
        public SettingsViewModel() : base(AbDefault.AbstractApplication.AppInformation, App.Settings, AbDefault.AbstractApplication.Log, AbDefault.AbstractApplication.Language, AbRegistration.AbRegistrationFacade.GetUserEmail())
        {
            ActivateWindowsAutomation();
            AbDefault.AbstractApplication.Language.LanguageChanged += Language_LanguageChanged;
            if (Settings.StartWithWindows)
            {
                SwitchTaskScheduler(true);
            }
        }

        /// <summary>
        /// DesktopIconChoice builds a new list from resources on each read, so raising its change
        /// makes bindings re-read the labels in the new language.
        /// </summary>
        private void Language_LanguageChanged(LanguageMeta newLanguage)
        {
            InvokePropertyChanged("DesktopIconChoice");
        }
        /// <summary>
        /// Reading AbLauncherExePath may prompt the user; when it ends with null the entry stays
        /// null, so StartWithWindows reports false and switching does nothing. The entry name joins
        /// company name and title with a space.
        /// </summary>
        private void ActivateWindowsAutomation()
        {
            var launcherPath = AbLauncherExePath;
            if (launcherPath != null)
            {
                _autostartTaskSchedulerEntryCurrentUser = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(AppInformation,
                    AppInformation.CompanyName + " " + AppInformation.Title,
                    launcherPath, "-minimized");
            }
        }


        private string _abLauncherExePath;

        /// <summary>
        /// Resolves the launcher executable in stages, each reached only when the previous one gave
        /// no existing file: the cached field, the helper lookup for this app, the Program Files
        /// folder, the helper lookup with two fixed setup ids, and finally a file picker.
        /// </summary>
        public string AbLauncherExePath
        {
            get
            {
                if (_abLauncherExePath != null &&
                    File.Exists(_abLauncherExePath)) return _abLauncherExePath;

                string path = null;
                // A security exception from the lookup is logged. The path saved earlier is
                // returned only if it still exists and ends with AbLauncher.exe; otherwise path
                // stays null, File.Exists(null) is false, and the search goes on.
                try
                {
                    path = AbCommons.Helper.ApplicationPathHelper.GetAbLauncherPath(AppInformation);
                }
                catch (System.Security.SecurityException e)
                {
                    AbDefault.AbstractApplication.Log?.Error(e);

                    if (!string.IsNullOrWhiteSpace(_storedPath) &&
                        File.Exists(_storedPath) &&
                        _storedPath.EndsWith("AbLauncher.exe")) return _storedPath;
                }

                // A path from the helper is used directly when its file exists, and it is not
                // stored in the settings.
                if (File.Exists(path)) return path;

                var file = Path.Combine(FileHelper.ProgramFilesx86(), "Obrotia File Organizer", "AbLauncher.exe");
                if (File.Exists(file))
                {
                    path = file;
                }
                else
                {
                    // The deep copy lets the setup id change for the lookup without altering the
                    // shared AppInformation.
                    var tempAppInformation = AppInformation.DeepCopy();
                    tempAppInformation.SetupAppId = "c0d99062-8e53-412d-967e-2305517866b1";
                    path = AbCommons.Helper.ApplicationPathHelper.GetAbLauncherPath(tempAppInformation);
                    
                    if (path == null || !File.Exists(path))
                    {
                        tempAppInformation.SetupAppId = "c0d99062-8e53-412d-967e-2305517866b0";
                        path = AbCommons.Helper.ApplicationPathHelper.GetAbLauncherPath(tempAppInformation);
                    }

                    if (path == null || !File.Exists(path))
                    {
                        // The message comes before the picker so the user knows which file to look
                        // for; its text takes the app title.
                        MessageBox.Show(string.Format(
                            AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.ChooseAbLauncherPath"),
                            AppInformation.Title));
                        path = FileHelper.ShowFilePickerDialog(FileHelper.ProgramFilesx86(), AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.ChoosePath"), "AbLauncher.exe");
                    }

                    // Only paths found through the setup ids or the picker are stored and saved, and
                    // only those are returned. A path found under Program Files is returned without
                    // being stored.
                    if (File.Exists(path) && path.EndsWith("AbLauncher.exe"))
                    {
                        _storedPath = path;
                        SaveSettings();
                    }
                    else
                    {
                        path = null;
                    }
                }


                // This is null when the user cancels the picker or picks another file.
                return path;
            }
        }

        private bool _initialTutorial;
        private string _storedPath;

        /// <summary>
        /// Every setting property below reads through this cast, and the as cast yields null
        /// instead of throwing when the type differs.
        /// </summary>
        AppSettings Settings
        {
            get { return au as AppSettings; }
        }

        public string CustomSettingsPath
        {
            get
            {
                return Settings.CustomSettingsPath;
            }
            set
            {
                Settings.CustomSettingsPath = value;
                InvokePropertyChanged("CustomSettingsPath");
                SaveSettings();
            }
        }

        public bool TopmostIcon => true;

        /// <summary>
        /// The getter reports whether the scheduler entry is actually enabled, not the stored flag.
        /// </summary>
        public bool StartWithWindows
        {
            get
            {
                if (_autostartTaskSchedulerEntryCurrentUser == null) return false;
                return _autostartTaskSchedulerEntryCurrentUser.IsAutostartEnabled;
            }
            // Stores the wish, then applies it to the scheduler. The notification that follows
            // makes the getter report the entry's actual state, which stays false if no entry
            // could be built.
            set
            {
                Settings.StartWithWindows = value;
                SwitchTaskScheduler(value);
                InvokePropertyChanged("StartWithWindows");
                SaveSettings();
            }
        }

        /// <summary>
        /// Enabling first tries to build a missing entry. Without a launcher path there is no
        /// entry, and nothing is switched.
        /// </summary>
        public void SwitchTaskScheduler(bool value)
        {
            if (_autostartTaskSchedulerEntryCurrentUser == null && value)
            {
                ActivateWindowsAutomation();
            }
            if (value)
            {
                _autostartTaskSchedulerEntryCurrentUser?.CreateEntry();
            }
            else
            {
                _autostartTaskSchedulerEntryCurrentUser?.DeleteEntry();
            }
        }

        public bool UndoEnabled
        {
            get
            {
                return Settings.UndoEnabled;
            }
            set
            {
                Settings.UndoEnabled = value;
                InvokePropertyChanged("UndoEnabled");
                SaveSettings();
            }
        }

        /// <summary>
        /// Only the normal icon window is shown or hidden here; the small and big icon windows are
        /// handled through SelectedIndex.
        /// </summary>
        public bool ShowDesktopIcon
        {
            get
            {
                return Settings.ShowDesktopIcon;
            }
            set
            {
                Settings.ShowDesktopIcon = value;
                if (value)
                {
                    DesktopIcon.Instance.Visibility = Visibility.Visible;
                    DesktopIcon.Instance.Topmost = TopmostIcon;
                    DesktopIcon.Instance.Show();
                }
                else
                {
                    DesktopIcon.Instance.Visibility = Visibility.Hidden;
                }
                InvokePropertyChanged("ShowDesktopIcon");
                SaveSettings();
            }
        }

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read with a CanExecute that is
        /// always true, so these buttons are never disabled.
        /// </summary>
        public RelayCommandGeneric<object> ShowTutorialCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(ShowTutorial,
                a => { return true; });
            }
        }

        public RelayCommandGeneric<object> PickSettingsFolderCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(PickSettingsFolder,
                a => { return true; });
            }
        }


        public RelayCommandGeneric<object> ExportSettingsCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(ExportSettings,
                a => { return true; });
            }
        }


        public RelayCommandGeneric<object> ImportSettingsCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(ImportSettings,
                a => { return true; });
            }
        }


        public RelayCommandGeneric<object> ResetSettingsCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(ResetSettings,
                a => { return true; });
            }
        }


        /// <summary>
        /// Returns the main window view model's own command, so executing it here acts on that view
        /// model.
        /// </summary>
        public RelayCommandGeneric<object> ReselectFileextensionsCommand
        {
            get
            {
                return VMContainer.Get<MainWindowViewModel>().ReselectFileextensionsCommand;
            }
        }


        public bool IsCoBi
        {
            get { return false; }
        }

        /// <summary>
        /// This value and NotifyOnNothingToClean live in fields of this view model rather than in
        /// the settings object. SetProperty raises the change notification before the save.
        /// </summary>
        public bool InitialTutorial
        {
            get { return _initialTutorial; }
            set
            {
                SetProperty(ref _initialTutorial, value);
                SaveSettings();
            }
        }

        public ObservableCollection<string> DesktopIconChoice
        {
            get
            {
                return new ObservableCollection<string>()
                {
                    Application.Current.FindResource("pccleaner.Settings.NormalDesktopIcon") as string,
                    Application.Current.FindResource("pccleaner.Settings.SmallDesktopIcon") as string,
                    Application.Current.FindResource("pccleaner.Settings.BigDesktopIcon") as string,
                    Application.Current.FindResource("pccleaner.Settings.NoDesktopIcon") as string
                };
            }
        }

        private bool _notifyOnNothingToClean = true;

        public bool NotifyOnNothingToClean
        {
            get
            {
                return _notifyOnNothingToClean;
            }
            set
            {
                SetProperty(ref _notifyOnNothingToClean, value);
                SaveSettings();
            }
        }

        /// <summary>
        /// The index follows the order of DesktopIconChoice: 0 normal, 1 small, 2 big, 3 none.
        /// Picking 2, for example, hides the normal and small windows and shows the big one on top.
        /// Setting the current value again returns early, so no window is re-shown. A value outside
        /// 0 to 3 is stored and saved but changes no window.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return Settings.SelectedIndex;
            }
            set
            {
                if (Settings.SelectedIndex == value) return;
                Settings.SelectedIndex = value;
                switch (Settings.SelectedIndex)
                {
                    // Desktop Icon
                    case 0:
                        // A window is created and given the main window view model as data context
                        // only when none exists yet; after that the code reaches it through
                        // Instance again.
                        if (DesktopIcon.Instance == null)
                        {
                            var dt = new DesktopIcon();
                            dt.DataContext = VMContainer.Get<MainWindowViewModel>();
                        }
                        DesktopIcon.Instance.Visibility = Visibility.Visible;
                        if (DesktopIconBig.Instance != null)
                            DesktopIconBig.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconSmall.Instance != null)
                            DesktopIconSmall.Instance.Visibility = Visibility.Hidden;
                        DesktopIcon.Instance.Topmost = TopmostIcon;
                        DesktopIcon.Instance.Show();
                        break;
                    // Small Icon
                    case 1:
                        if (DesktopIcon.Instance != null)
                            DesktopIcon.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconBig.Instance != null)
                            DesktopIconBig.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconSmall.Instance == null)
                        {
                            var dt = new DesktopIconSmall();
                            dt.DataContext = VMContainer.Get<MainWindowViewModel>();
                        }
                        DesktopIconSmall.Instance.Visibility = Visibility.Visible;
                        DesktopIconSmall.Instance.Topmost = TopmostIcon;
                        DesktopIconSmall.Instance.Show();
                        break;
                    // Big Icon
                    case 2:
                        if (DesktopIcon.Instance != null)
                            DesktopIcon.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconBig.Instance == null)
                        {
                            var dt = new DesktopIconBig();
                            dt.DataContext = VMContainer.Get<MainWindowViewModel>();
                        }
                        DesktopIconBig.Instance.Visibility = Visibility.Visible;
                        if (DesktopIconSmall.Instance != null)
                            DesktopIconSmall.Instance.Visibility = Visibility.Hidden;
                        DesktopIconBig.Instance.Topmost = TopmostIcon;
                        DesktopIconBig.Instance.Show();
                        break;
                    // No Icon
                    case 3:
                        if (DesktopIcon.Instance != null)
                            DesktopIcon.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconBig.Instance != null)
                            DesktopIconBig.Instance.Visibility = Visibility.Hidden;
                        if (DesktopIconSmall.Instance != null)
                            DesktopIconSmall.Instance.Visibility = Visibility.Hidden;
                        break;
                }
                InvokePropertyChanged("SelectedIndex");
                SaveSettings();
            }
        }

        /// <summary>
        /// Loading a file replaces the main window view model's serialized state, so the logs and
        /// statistics are read first and put back afterwards. An import therefore brings in rules
        /// and sources but keeps this machine's history.
        /// </summary>
        private void ImportSettings(object obj)
        {
            var result = FileHelper.ShowFilePickerDialog(null, AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ChooseImportFile"));

            var mainVm = VMContainer.Get<MainWindowViewModel>();
            var logs = mainVm.Logs;
            var lastRun = mainVm.LastRun;
            var bytesSaved = mainVm.BytesSaved;
            var numberOperations = mainVm.NumberOperations;
            var numberFiles = mainVm.NumberFiles;
            var numberFileOperations = mainVm.NumberFileOperations;

            Serializer.Load(mainVm, result);
            mainVm.Logs = logs;
            mainVm.LastRun = lastRun;
            mainVm.BytesSaved = bytesSaved;
            mainVm.NumberOperations = numberOperations;
            mainVm.NumberFiles = numberFiles;
            mainVm.NumberFileOperations = numberFileOperations;
            // Rules and Sources are announced explicitly so bindings re-read the loaded
            // collections, then the merged state is saved.
            mainVm.InvokePropertyChanged("Rules");
            mainVm.InvokePropertyChanged("Sources");
            mainVm.SaveState(null);
        }

        /// <summary>
        /// A reset happens only on a Yes answer. Rules, sources and extension choices are then
        /// replaced by defaults built on the main window view model, announced and saved.
        /// </summary>
        private void ResetSettings(object obj)
        {
            if (AbMessageBox.ShowDialog(AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ResetAll"),
                AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ResetAllDialog"),
                MessageBoxButton.YesNo, AbMessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                var mainVm = VMContainer.Get<MainWindowViewModel>();
                mainVm.Rules.Clear();
                // Turning their automation off stops the cleared sources' watchers.
                foreach (var source in mainVm.Sources)
                {
                    source.DesiredAutomationOn = false;
                }
                mainVm.Sources.Clear();
                mainVm.Extensions = new NewExtensionsViewModel();
                DefaultRules.CreateDefaultLanvenexRules(mainVm);
                mainVm.InvokePropertyChanged("Rules");
                mainVm.InvokePropertyChanged("Sources");
                mainVm.SaveState(null);
            }
        }

        /// <summary>
        /// Writes the whole main window view model, statistics included, to the chosen file; an
        /// import from such a file keeps the local statistics.
        /// </summary>
        private void ExportSettings(object obj)
        {
            var result = FileHelper.ShowFileSaveDialog(null, AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ChooseExportFile"), AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.DefaultExportFileNameAndExtension"));
            var mainVm = VMContainer.Get<MainWindowViewModel>();
            Serializer.Save(mainVm, result);
        }

        /// <summary>
        /// The picker starts in the current custom path, and its result is assigned through
        /// CustomSettingsPath, which notifies and saves.
        /// </summary>
        private void PickSettingsFolder(object obj)
        {
            var result = FileHelper.ShowFilePickerDialog(CustomSettingsPath, AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ChooseFolderWhereTheFileHasToBe"));
            CustomSettingsPath = result;
            SaveSettings();
        }

        /// <summary>
        /// Navigates the main window to a new tutorial view model each time.
        /// </summary>
        private void ShowTutorial(object obj)
        {
            VMContainer.Get<MainWindowViewModel>().NavigateCommand.Execute(new TutorialViewModel());
        }
    }
}
