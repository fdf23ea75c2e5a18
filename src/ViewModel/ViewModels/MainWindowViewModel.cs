/*
 * Drives the cleaner's main window: it holds the watched source folders, the rules, the log of
 * file operations and the running counters, and saves itself through Serializer.Save after most
 * changes. A cleaning run starts in CleaningOperation, which picks the active and valid rules on
 * the calling thread. It builds file operations from the given files and from the top level of
 * each source folder, then runs the rules on a pool thread. The results go back through the
 * Dispatcher to Evaluate, which fills Logs, updates the counters and deletes originals marked for
 * removal. Progress moves through ProgressStartWorking, ProgressTarget and ProgressCurrent, and
 * ProgressStopWorking. Two WMI watchers report USB volumes; their handlers use the Dispatcher to
 * attach drives to USB sources, detach them, or show, clean or clean without deleting as each
 * source asks.
 */
using AbCommons.Commands;
using AbCommons.Models;
using AbDefault;
using AbDefault.Model.TrialScreen;
using AbDefault.View.Controls.TrialScreen;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbLog.Commons.Interfaces;
using AbNotification;
using Microsoft.WindowsAPICodePack.Dialogs;
using pccleaner.Helper;
using pccleaner.Helper.Collections;
using pccleaner.Model;
using pccleaner.Model.Rules;
using pccleaner.View.Controls;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using pccleaner.ViewModel.ViewModels.Rules.Conditions;
using pccleaner.ViewModel.ViewModels.Rules.Helper;
using pccleaner.ViewModel.ViewModels.Sources;
using pccleaner.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.ViewModel.ViewModels
{
    /// <summary>
    /// Serializable together with the NonSerialized markers decides what SaveState writes. Rules,
    /// sources, logs, known drives, extension assignments, counters and LastRun are kept. Logger,
    /// watchers, notification manager, update flags, progress and Working are left out.
    /// </summary>
    [Serializable]
    public class MainWindowViewModel : SerializableBaseViewModel, IDisposable
    {
        /// <summary>
        /// Set only by the two-argument constructor; Navigate writes its warnings through it and
        /// the USB handlers log caught exceptions with it.
        /// </summary>
        [NonSerialized]
        IAbLog _logger = null;
        [NonSerialized]
        AppInformation _appInformation;

        /// <summary>
        /// The model shown in the main area. Navigate and PopupUsbDrivePanel set it, and
        /// CanNavigate and Navigate compare against it. It is not saved.
        /// </summary>
        [NonSerialized]
        SerializableBaseViewModel _selectedViewModel;
        public SerializableBaseViewModel SelectedViewModel { get => _selectedViewModel; set => SetProperty<SerializableBaseViewModel>(ref _selectedViewModel, value, "SelectedViewModel"); }
        /// <summary>
        /// Holds plain folder sources and UsbFolderViewModel sources side by side. ExecuteAllRules
        /// copies it before a run, and Dispose disposes it.
        /// </summary>
        SerializableThreadSafeObservableCollection<FolderViewModel> _sources = new SerializableThreadSafeObservableCollection<FolderViewModel>();
        public SerializableThreadSafeObservableCollection<FolderViewModel> Sources { get => _sources; set { SetProperty<SerializableThreadSafeObservableCollection<FolderViewModel>>(ref _sources, value, "Sources"); } }

        /// <summary>
        /// Created on a pool thread by StartUsbDetector to listen for volume arrivals; Dispose
        /// releases it.
        /// </summary>
        [NonSerialized]
        public System.Management.ManagementEventWatcher watcher;

        /// <summary>
        /// Created on a second pool thread by StartUsbDetector to listen for volume removals;
        /// Dispose releases it before the arrival watcher.
        /// </summary>
        [NonSerialized]
        public System.Management.ManagementEventWatcher removedWatcher;

        /// <summary>
        /// CleaningOperation runs these when it gets no explicit rule list, the LastRun getter
        /// scans them, and ExportRule appends to them for a moment.
        /// </summary>
        ConcurrentObservableList<RuleViewModel> _rules = new ConcurrentObservableList<RuleViewModel>();
        public ConcurrentObservableList<RuleViewModel> Rules { get => _rules; set { SetProperty<ConcurrentObservableList<RuleViewModel>>(ref _rules, value, "Rules"); } }
        /// <summary>
        /// ClosePopup raises this with OK to close whatever popup has subscribed. The field target
        /// keeps subscribers out of the saved object graph.
        /// </summary>
        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;
        /// <summary>
        /// Gates the delete and save commands for the log. Being computed, it reaches the view only
        /// when DeleteLogs or Evaluate raise "HasLogs".
        /// </summary>
        public bool HasLogs { get => Logs.Count > 0; }
        public bool IsLanveNex { get => false; }

        NewExtensionsViewModel _extensions;
        /// <summary>
        /// Created on first read, so an instance restored without saved extensions still has one to
        /// show and fill.
        /// </summary>
        public NewExtensionsViewModel Extensions { get { if (_extensions == null) { _extensions = new NewExtensionsViewModel(); } return _extensions; } set => SetProperty<NewExtensionsViewModel>(ref _extensions, value, "Extensions"); }

        ConcurrentObservableList<FileOperationViewModel> _logs = new ConcurrentObservableList<FileOperationViewModel>();
        /// <summary>
        /// Evaluate leaves this sorted newest first by Finished. Entries may own undo backup files,
        /// which DeleteLogs and RemoveOldUndoneLogs delete along with them.
        /// </summary>
        public ConcurrentObservableList<FileOperationViewModel> Logs { get => _logs; set { SetProperty<ConcurrentObservableList<FileOperationViewModel>>(ref _logs, value, "Logs"); InvokePropertyChanged("CanUndoAll"); } }

        System.Windows.Point _iconLocation;
        public System.Windows.Point IconLocation { get => _iconLocation; set => SetProperty<System.Windows.Point>(ref _iconLocation, value, "IconLocation"); }

        /// <summary>
        /// False while LastRun still holds the DateTime default, that is, before any rule or run
        /// has set a time.
        /// </summary>
        public bool LastRunVisible { get => default != LastRun; }
        /// <summary>
        /// Reading can only move the stored time forward: it takes the latest of _lastRun and every
        /// rule's LastRun and keeps it. With _lastRun 10:00 and rules at 09:00 and 11:00, the
        /// getter returns 11:00 and stores it. The setter writes the value directly.
        /// </summary>
        public System.DateTime LastRun
        {
            get
            {
                foreach (RuleViewModel r in Rules)
                {
                    if (r.LastRun > _lastRun) { _lastRun = r.LastRun; }
                }
                return _lastRun;
            }
            set => SetProperty<System.DateTime>(ref _lastRun, value, "LastRun");
        }

        /// <summary>
        /// The translated label, ": ", then the short date and short time of the same LastRun
        /// value. SaveLogs also uses it as the second header line of the protocol.
        /// </summary>
        public string LastRunString { get => string.Format(AbstractApplication.Language.GetTranslation("pccleaner.MainView.LastAction") + ": {0:d}, {0:t}", LastRun); }

        /// <summary>
        /// Serialized, so the last run time survives a restart.
        /// </summary>
        public System.DateTime _lastRun = default;

        /// <summary>
        /// Evaluate adds to this only the positive BytesSaved of the entries it shows.
        /// </summary>
        public long _bytesSaved = 0;
        public long BytesSaved { get => _bytesSaved; set => SetProperty<long>(ref _bytesSaved, value, "BytesSaved"); }

        [NonSerialized]
        public NotificationManager Manager = new NotificationManager();

        /// <summary>
        /// ToggleTutorial flips this between Collapsed and Visible.
        /// </summary>
        [NonSerialized]
        public Visibility _tutorialVisible = Visibility.Collapsed;
        public Visibility TutorialVisible { get => _tutorialVisible; set => SetProperty<Visibility>(ref _tutorialVisible, value, "TutorialVisible"); }

        bool _focus = false;
        public bool Focus { get => _focus; set => SetProperty<bool>(ref _focus, value, "Focus"); }

        /// <summary>
        /// Evaluate raises this by one per run that has at least one shown entry without
        /// exceptions.
        /// </summary>
        public int _numberOperations = 0;
        /// <summary>
        /// The setter also raises the time estimates and NumberFiles, because MinutesSaved,
        /// HoursSaved and BigSaveTimes are computed from these counters.
        /// </summary>
        public int NumberOperations { get => _numberOperations; set { SetProperty<int>(ref _numberOperations, value, "NumberOperations"); InvokePropertyChanged("NumberFiles"); InvokePropertyChanged("MinutesSaved"); InvokePropertyChanged("HoursSaved"); InvokePropertyChanged("BigSaveTimes"); } }

        /// <summary>
        /// Paths kept from automatic rules. DeleteLogs clears the whole list, and
        /// RemoveOldUndoneLogs drops the path of each entry it prunes.
        /// </summary>
        public List<string> _protectedFromAutomaticRulesOnce = new List<string>();
        /// <summary>
        /// Recreated when restored state left the field null.
        /// </summary>
        public List<string> ProtectedFromAutomaticRulesOnce { get { if (_protectedFromAutomaticRulesOnce == null) { _protectedFromAutomaticRulesOnce = new List<string>(); } return _protectedFromAutomaticRulesOnce; } }

        /// <summary>
        /// USB source models that watcher_EventArrived consults when no entry in Sources matches a
        /// newly attached drive. Created on first read.
        /// </summary>
        public Dictionary<string, UsbFolderViewModel> _knownDrives = null;
        public Dictionary<string, UsbFolderViewModel> KnownDrives { get { if (_knownDrives == null) { _knownDrives = new Dictionary<string, UsbFolderViewModel>(); } return _knownDrives; } set => SetProperty<Dictionary<string, UsbFolderViewModel>>(ref _knownDrives, value, "KnownDrives"); }

        /// <summary>
        /// While true, the commands that start cleaning report that they cannot run.
        /// </summary>
        [NonSerialized]
        public bool _working = false;

        public bool Working { get => _working; set => SetProperty<bool>(ref _working, value, "Working"); }

        /// <summary>
        /// Evaluate sets this after a successful run unless NotAwaitingAnimation was set for that
        /// run.
        /// </summary>
        public bool _done = false;
        public bool Done { get => _done; set => SetProperty<bool>(ref _done, value, "Done"); }

        /// <summary>
        /// A one-shot flag: ExecuteAllRulesFromDesktopIcon sets it, and the next successful
        /// Evaluate clears it instead of setting Done.
        /// </summary>
        public bool _notAwaitingAnimation = false;
        public bool NotAwaitingAnimation { get => _notAwaitingAnimation; set { SetProperty<bool>(ref _notAwaitingAnimation, value, "NotAwaitingAnimation"); } }

        [NonSerialized]
        public bool _update = false;

        [NonSerialized]
        public bool _freeUpdate = false;

        [NonSerialized]
        public bool _paidUpdate = false;

        public bool Update { get => _update; set => SetProperty<bool>(ref _update, value, "Update"); }
        public bool FreeUpdate { get => _freeUpdate; set => SetProperty<bool>(ref _freeUpdate, value, "FreeUpdate"); }
        public bool PaidUpdate { get => _paidUpdate; set => SetProperty<bool>(ref _paidUpdate, value, "PaidUpdate"); }

        /// <summary>
        /// Counts shown log entries that finished without exceptions.
        /// </summary>
        public int _numberFiles = 0;
        public int NumberFiles { get => _numberFiles; set => SetProperty<int>(ref _numberFiles, value, "NumberFiles"); }

        /// <summary>
        /// Sums the FileOperations count of every shown log entry.
        /// </summary>
        public int _numberFileOperations = 0;
        public int NumberFileOperations { get => _numberFileOperations; set => SetProperty<int>(ref _numberFileOperations, value, "NumberFileOperations"); }

        /// <summary>
        /// Total progress steps. CleaningOperation adds operations times selected rules to it, and
        /// Evaluate sets it to 100.
        /// </summary>
        [NonSerialized]
        int _progressTarget = 0;
        /// <summary>
        /// ProgressValue, ProgressText and ProgressBarVisibility are derived from target and
        /// current, so the setter raises them too.
        /// </summary>
        public int ProgressTarget { get => _progressTarget; set { SetProperty<int>(ref _progressTarget, value, "ProgressTarget"); InvokePropertyChanged("ProgressValue"); InvokePropertyChanged("ProgressText"); InvokePropertyChanged("ProgressBarVisibility"); } }

        /// <summary>
        /// Counts the rules picked for the current run; ProgressStartWorking sets it back to 0.
        /// </summary>
        [NonSerialized]
        int _progressMultiplier = 0;
        public int ProgressMultiplier { get => _progressMultiplier; set => SetProperty<int>(ref _progressMultiplier, value, "ProgressMultiplier"); }

        /// <summary>
        /// Steps done so far. UndoAll adds one per log entry, and Evaluate sets it to 100.
        /// </summary>
        [NonSerialized]
        int _progressCurrent = 0;
        public int ProgressCurrent { get => _progressCurrent; set { SetProperty<int>(ref _progressCurrent, value, "ProgressCurrent"); InvokePropertyChanged("ProgressValue"); InvokePropertyChanged("ProgressText"); InvokePropertyChanged("ProgressBarVisibility"); } }

        /// <summary>
        /// The highest percentage reached in this run; ProgressStartWorking resets it.
        /// </summary>
        [NonSerialized]
        int _progressValue = 0;
        /// <summary>
        /// Integer percent, current * 100 / target, that does not fall within a run because the
        /// getter keeps the peak. With 3 of 8 steps it gives 300 / 8 = 37; a later read with fewer
        /// steps still returns 37. A target of 0 yields 0 without touching the peak.
        /// </summary>
        public int ProgressValue { get { if (_progressTarget == 0) { return 0; } else { int v = _progressCurrent * 100 / _progressTarget; if (v > _progressValue) { _progressValue = v; } } return _progressValue; } }

        public string AppTitle { get => AbstractApplication.AppInformation.Title; }
        public string ProgressText { get => $"{ProgressValue} %"; }
        /// <summary>
        /// Shown only for 1 to 100 percent, so both the reset state and a value past 100 hide the
        /// bar.
        /// </summary>
        public bool ProgressBarVisibility { get => ProgressValue > 0 && ProgressValue <= 100; }

        /// <summary>
        /// Sizes scale with this factor; at 2 they come to 66 for the inner circle, 200 for the
        /// circle, 105 for the circular bar and a stroke of 10.
        /// </summary>
        public int CircleModifier { get => 2; }
        public int InnerCircleDiameter { get => 33 * CircleModifier; }
        public int CircleDiameter { get => 100 * CircleModifier; }
        public int CircularProgressBarDiameter { get => 50 * CircleModifier + 5; }
        public double CircularProgressBarStrokeThickness { get => CircleModifier * 5; }

        /// <summary>
        /// The weighted sum NumberOperations * 8 + NumberFiles * 3 + NumberFileOperations is
        /// divided by 60 for minutes, less the whole hours. A sum of 3580 gives 59 minutes and 0
        /// hours; a sum of 3960 gives 66, then 66 - 60 = 6 minutes with 1 hour.
        /// </summary>
        public int MinutesSaved { get { int minutes = (int)Math.Floor((double)(NumberOperations * 8 + NumberFiles * 3 + NumberFileOperations) / 60); if (HoursSaved > 0) { return minutes - 60 * HoursSaved; } return minutes; } }
        /// <summary>
        /// The same sum divided by 3600 and floored, so 3960 yields 1.
        /// </summary>
        public int HoursSaved { get => (int)Math.Floor((double)(NumberOperations * 8 + NumberFiles * 3 + NumberFileOperations) / 60 / 60); }
        public bool BigSaveTimes { get => HoursSaved >= 1; }
        #region commands
        /// <summary>
        /// Each getter builds a new command on every read, and its CanExecute lambda reads the
        /// current state. RefreshDashboardView raises the names of the cleaning commands so
        /// bindings fetch fresh ones while Working changes.
        /// </summary>
        public RelayCommandGeneric<object> AddSourceCommand { get => new RelayCommandGeneric<object>(AddSource, (a) => { return true; }); }
        public RelayCommandGeneric<object> AddUsbSourceCommand { get => new RelayCommandGeneric<object>(AddUsbSource, (a) => { return true; }); }
        public RelayCommandGeneric<object> CleanSingleSourceCommand { get => new RelayCommandGeneric<object>(CleanSingleSource, (a) => { return !Working; }); }
        public RelayCommandGeneric<object> CleanSingleSourceWithoutDeletingCommand { get => new RelayCommandGeneric<object>(CleanSingleSourceWithoutDeleting, (a) => { return !Working; }); }

        public RelayCommandGeneric<object> DeleteSourceCommand { get => new RelayCommandGeneric<object>(DeleteSource, (a) => { return true; }); }
        /// <summary>
        /// Deleting or saving the log needs at least one entry.
        /// </summary>
        public RelayCommandGeneric<object> DeleteLogsCommand { get => new RelayCommandGeneric<object>(DeleteLogs, (a) => { return HasLogs; }); }
        public RelayCommandGeneric<object> SaveLogsCommand { get => new RelayCommandGeneric<object>(SaveLogs, (a) => { return HasLogs; }); }
        public RelayCommandGeneric<object> ExecuteAllRulesCommand { get => new RelayCommandGeneric<object>(ExecuteAllRules, (a) => { return !Working; }); }
        /// <summary>
        /// Runs NewRule, the same as NewRuleCommand.
        /// </summary>
        public RelayCommandGeneric<object> LoadCommand { get => new RelayCommandGeneric<object>(NewRule, (a) => { return true; }); }
        public RelayCommandGeneric<object> NavigateCommand { get => new RelayCommandGeneric<object>(Navigate, CanNavigate); }
        public RelayCommandGeneric<object> NewRuleCommand { get => new RelayCommandGeneric<object>(NewRule, (a) => { return true; }); }
        public RelayCommandGeneric<object> ExportRuleCommand { get => new RelayCommandGeneric<object>(ExportRule, (a) => { return true; }); }
        public RelayCommandGeneric<object> GenerateRuleCommand { get => new RelayCommandGeneric<object>(GenerateRule, (a) => { return true; }); }
        public RelayCommandGeneric<object> PopupUsbDrivePanelCommand { get => new RelayCommandGeneric<object>(PopupUsbDrivePanel, (a) => { return true; }); }
        public RelayCommandGeneric<object> SaveCommand { get => new RelayCommandGeneric<object>(SaveState, (a) => { return true; }); }
        public RelayCommandGeneric<object> ShowMainWindowCommand { get => new RelayCommandGeneric<object>(ShowMainWindow, (a) => { return true; }); }
        public RelayCommandGeneric<object> ShutdownApplicationCommand { get => new RelayCommandGeneric<object>(ShutdownApplication, (a) => { return true; }); }
        public RelayCommandGeneric<object> ToggleTutorialCommand { get => new RelayCommandGeneric<object>(ToggleTutorial, (a) => { return true; }); }
        /// <summary>
        /// CanOpenInExplorer checks the path before OpenInExplorer runs.
        /// </summary>
        public RelayCommandGeneric<object> OpenInExplorerCommand { get => new RelayCommandGeneric<object>(OpenInExplorer, CanOpenInExplorer); }

        /// <summary>
        /// Enabled while at least one log entry can be undone.
        /// </summary>
        public RelayCommandGeneric<object> UndoAllCommand { get => new RelayCommandGeneric<object>(UndoAll, CanUndoAll); }
        public RelayCommandGeneric<object> ReselectFileextensionsCommand { get => new RelayCommandGeneric<object>(ReselectFileextensions, (a) => { return true; }); }

        public RelayCommandGeneric<object> _updateCommand;
        /// <summary>
        /// Unlike the other commands, this one is stored and assigned from outside, and a new value
        /// is raised to the view.
        /// </summary>
        public RelayCommandGeneric<object> UpdateCommand { get => _updateCommand; set => SetProperty<RelayCommandGeneric<object>>(ref _updateCommand, value, "UpdateCommand"); }


        #endregion

        #region private members

        /// <summary>
        /// Leaves the logger null and starts neither USB detection nor the exit hook.
        /// </summary>
        public MainWindowViewModel() { }

        /// <summary>
        /// Lists removable drives to the console, starts both WMI watchers, and makes Dispose run
        /// on process exit.
        /// </summary>
        public MainWindowViewModel(AppInformation appInformation, IAbLog logger)
        {

            _logger = logger;

            _appInformation = appInformation;


            CheckUsbDrives();
            StartUsbDetector();

            // On ProcessExit, AppCloses calls Dispose, which releases Sources and both watchers.
            System.AppDomain.CurrentDomain.ProcessExit += new EventHandler(AppCloses);

        }

        /// <summary>
        /// The target is the number of entries, and each entry counts one step whether or not it
        /// could be undone, so the bar ends at 100 percent. With 4 entries of which 1 is undoable,
        /// there are 4 steps and one undo.
        /// </summary>
        private void UndoAll(object obj)
        {
            ProgressStartWorking(Logs.Count);
            foreach (FileOperationViewModel ovm in Logs)
            {
                if (ovm.CanUndo)
                {
                    ovm.UndoCommand.Execute(null);
                }
                ProgressCurrent++;
            }
            ProgressStopWorking();
        }

        /// <summary>
        /// Returns true at the first undoable entry and false for an empty log.
        /// </summary>
        private bool CanUndoAll(object obj)
        {
            foreach (FileOperationViewModel ovm in Logs)
            {
                if (ovm.CanUndo) { return true; }
            }
            return false;
        }

        private void ToggleTutorial(object obj)
        {
            if (TutorialVisible == Visibility.Collapsed)
            {
                TutorialVisible = Visibility.Visible;
            }
            else
            {
                TutorialVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Restores, shows and activates the main window. A non-null argument must be the
        /// ContextMenu that sent the command, and that menu is closed.
        /// </summary>
        private void ShowMainWindow(object obj)
        {
            System.Windows.Window mainWindow = Application.Current.MainWindow;
            mainWindow.WindowState = WindowState.Normal;
            mainWindow.Visibility = Visibility.Visible;
            mainWindow.Activate();
            if (obj != null)
            {
                (obj as System.Windows.Controls.ContextMenu).IsOpen = false;
            }
        }

        /// <summary>
        /// Collects the extensions of the given files that Extensions.IsListed does not know, each
        /// once, and adds them to NewExtensionsView before showing the assignment box. "a.PDF" and
        /// "b.pdf" both yield "pdf" and appear once. The rules run in the box callback, so a true
        /// result tells the caller that the run is already arranged and must not be started again.
        /// </summary>
        internal bool CheckForNewFileTypes(List<string> files)
        {
            List<string> extensions = new List<string>();

            List<FileExtensionViewModel> extensionsVMs = new List<FileExtensionViewModel>();
            foreach (string next in files)
            {
                string extension = System.IO.Path.GetExtension(next);
                extension = extension.ToLower();
                // Lowering and stripping the dot makes ".JPG" and "jpg" compare alike.
                extension = extension.TrimStart(new char[] { '.' });
                if (!Extensions.IsListed(extension))
                {
                    if (!extensions.Contains(extension))
                    {
                        extensions.Add(extension);
                    }

                }
            }
            foreach (string extension in extensions)
            {
                extensionsVMs.Add(new FileExtensionViewModel(extension));
            }

            if (extensionsVMs.Count > 0)
            {
                NewExtensions ne = new NewExtensions();
                foreach (FileExtensionViewModel fileExtensionViewModel in extensionsVMs)
                {
                    Extensions.NewExtensionsView.Add(fileExtensionViewModel);
                }
                ne.DataContext = Extensions;

                // When the box returns, the callback resets the file types of each file-kind
                // condition in every rule. It then runs the rules on the same files.
                AbMessageBox.Show(ne, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.AssignFiletypes"), MessageBoxButton.OKCancel, null, null, null, null, (boxResult) =>
                {
                    foreach (RuleViewModel ruleViewModel in Rules)
                    {
                        foreach (ConditionViewModel conditionViewModel in ruleViewModel.Conditions)
                        {
                            if (conditionViewModel is CBFileKindCondition)
                            {
                                (conditionViewModel as CBFileKindCondition).ResetFileTypes();
                            }
                        }
                    }
                    // auto is false, so Evaluate may show the "nothing to clean" notice.
                    ExecuteRules(files, auto: false);
                }, true);
                return true;
            }

            return false;
        }

        private void ShutdownApplication(object obj)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The backup temp files are deleted before the log is cleared, while the entries still
        /// hold their paths. The protected list is emptied too, then both properties are raised and
        /// the state is saved.
        /// </summary>
        private void DeleteLogs(object obj)
        {
            foreach (FileOperationViewModel logEntry in Logs)
            {
                if (logEntry.UndoBackup != null && !String.IsNullOrWhiteSpace(logEntry.UndoBackup.TempBackupPath) && System.IO.File.Exists(logEntry.UndoBackup.TempBackupPath))
                {
                    System.IO.File.Delete(logEntry.UndoBackup.TempBackupPath);
                }
            }
            ProtectedFromAutomaticRulesOnce.Clear();
            Logs.Clear();
            InvokePropertyChanged("Logs");
            InvokePropertyChanged("HasLogs");
            SaveState(null);
        }

        private void SaveLogs(object obj)
        {
            // The file name carries today's date in the culture's short format.
            String name = "log_" + System.DateTime.Now.ToShortDateString() + ".txt";
            String path = FileHelper.ShowFileSaveDialog(null, AbstractApplication.Language.GetTranslation("pccleaner.MainView.SaveProtocol"), name);

            // A null path means the dialog was cancelled, and nothing is written.
            if (path == null)
            {
                return;
            }
            String lognames = "";
            // The layout is the file name, LastRunString and a blank line, then one line per
            // successful entry: "Finished: StartingPath -> operations -> Path". Failed entries are
            // gathered apart, marked "-> ERROR!", and written after a dashed separator.
            string logstring = name + "\r\n" + LastRunString + "\r\n\r\n";
            for (int i = 0; i < Logs.Count; ++i)
            {
                if (!Logs[i].HasErrors)
                {
                    logstring += Logs[i].Finished.ToString() + ": ";
                    logstring = logstring + Logs[i].StartingPath;
                    logstring = logstring + " -> " + Logs[i].SuccessfulOperationsString + " -> ";
                    logstring = logstring + Logs[i].Path + "\r\n";

                }
                else
                {
                    lognames += Logs[i].Finished.ToString() + ": ";
                    lognames += Logs[i].StartingPath;
                    lognames = lognames + " -> " + Logs[i].SuccessfulOperationsString + " -> ";
                    lognames += Logs[i].Path;
                    lognames += " -> ERROR!\r\n";
                }
            }

            if (lognames.Length > 0)
            {
                logstring += "----------\r\n" + lognames;
            }

            // StreamWriter with a bare path overwrites an existing file and writes UTF-8.
            StreamWriter sw = new StreamWriter(path);
            sw.Write(logstring);
            sw.Close();
        }

        /// <summary>
        /// The argument must be a FolderViewModel from Sources.
        /// </summary>
        private void DeleteSource(object obj)
        {
            var source = obj as FolderViewModel;
            // Turning its automation off stops the source's watcher first.
            source.DesiredAutomationOn = false;
            Sources.Remove(source);

            // The collection itself changed, so "Sources" is raised for bindings on the property,
            // and the state is saved.
            InvokePropertyChanged("Sources");
            SaveState(null);
        }

        /// <summary>
        /// Adds the USB model shown in the connection panel, then closes that panel through
        /// MainViewModel's CloseCommand.
        /// </summary>
        private void AddUsbSource(object obj)
        {
            UsbFolderViewModel newSource = obj as UsbFolderViewModel;
            AddSourceToModel(newSource);
            VMContainer.Get<MainViewModel>().CloseCommand.Execute(null);
        }
        /// <summary>
        /// A blank result from the folder picker means cancel. A path on a removable drive becomes
        /// a USB source built from the drive, not from the picked folder: choosing "E:\Photos" on
        /// removable E:\ adds a source for E:\. Any other path becomes a plain FolderViewModel.
        /// </summary>
        private void AddSource(object obj)
        {
            string path = FileHelper.ShowFolderPickerDialog(null, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.ChooseFolderToMonitor"));

            if (string.IsNullOrWhiteSpace(path)) { return; }

            UsbFolderViewModel folder = null;
            DriveInfo[] devices = DriveInfo.GetDrives();
            foreach (var curr in devices)
            {
                if (curr.DriveType == DriveType.Removable && path.StartsWith(curr.Name))
                {
                    folder = new UsbFolderViewModel(curr);
                }
            }

            if (folder != null)
            {
                AddSourceToModel(folder);
                return;
            }

            var newSource = new FolderViewModel(path);


            AddSourceToModel(newSource);

        }

        /// <summary>
        /// Appends the source, raises "Sources" and saves at once, without checking for an entry
        /// with the same path.
        /// </summary>
        private void AddSourceToModel(FolderViewModel model)
        {
            Sources.Add(model);

            InvokePropertyChanged("Sources");
            SaveState(null);
        }

        /// <summary>
        /// The argument is either the source itself or an array of the source and the ContextMenu
        /// that sent the command; that menu is closed first. Deleting is switched off for this run.
        /// </summary>
        private void CleanSingleSourceWithoutDeleting(object obj)
        {
            if (obj.GetType().IsArray)
            {
                object[] array = obj as object[];
                (array[1] as System.Windows.Controls.ContextMenu).IsOpen = false;
                Clean(array[0], false);
            }
            else
            {
                Clean(obj, false);
            }
        }

        /// <summary>
        /// Same argument forms as the method above, but with deletes allowed.
        /// </summary>
        private void CleanSingleSource(object obj)
        {
            if (obj.GetType().IsArray)
            {
                object[] array = obj as object[];
                (array[1] as System.Windows.Controls.ContextMenu).IsOpen = false;
                Clean(array[0]);
            }
            else
            {
                Clean(obj);
            }
        }

        /// <summary>
        /// Only SourceViewModel arguments start a run. The single source goes in as a one-element
        /// list with no extra files and all rules, and fromDesktopIcon is false so its folder is
        /// scanned.
        /// </summary>
        private void Clean(Object obj, bool allowDeletes = true)
        {
            if (obj is SourceViewModel)
            {
                SourceViewModel folder = obj as SourceViewModel;
                var sources = new List<SourceViewModel>();
                sources.Add(folder);
                CleaningOperation(sources, null, null, false, allowDeletes);
            }
        }

        /// <summary>
        /// When new extensions are found, the box callback runs the rules later and
        /// NotAwaitingAnimation stays unset. Otherwise the flag is set first, so Evaluate does not
        /// raise Done for this run.
        /// </summary>
        public void ExecuteAllRulesFromDesktopIcon(List<string> files)
        {
            Console.WriteLine("ExecuteAllRules");
            if (CheckForNewFileTypes(files)) { }
            else
            {
                NotAwaitingAnimation = true;
                ExecuteRules(files);
            }
        }

        /// <summary>
        /// fromDesktopIcon is true, so only rules marked UseOnDesktopIcon run and no source folders
        /// are scanned: just the given files.
        /// </summary>
        public void ExecuteRules(List<string> files, bool auto = false)
        {
            CleaningOperation(null, files, null, true, true, auto);
        }

        /// <summary>
        /// An argument that is a ContextMenu is closed. The copied list is what the run uses, so
        /// later changes to Sources do not affect it.
        /// </summary>
        private void ExecuteAllRules(object obj)
        {
            Console.WriteLine("ExecuteAllRules");

            if (obj is ContextMenu) { (obj as ContextMenu).IsOpen = false; }

            //thread-safe List copy:
            List<SourceViewModel> sourcesCopy = new List<SourceViewModel>();
            foreach (FolderViewModel fVM in Sources)
            {
                sourcesCopy.Add(fVM);
            }

            CleaningOperation(sourcesCopy, null, null);
        }

        /// <summary>
        /// The first half runs on the calling thread and may show a warning box for each invalid
        /// rule. The rules then run on a pool thread, and the results come back through the
        /// Dispatcher to Evaluate and SaveState. A null rules argument means all Rules.
        /// </summary>
        public void CleaningOperation(List<SourceViewModel> sources,
                                      List<String> files,
                                      List<RuleViewModel> rules,
                                      bool fromDesktopIcon = false,
                                      bool allowDeletes = true,
                                      bool auto = false)
        {
            // Resets progress and the rule count; the target is built further down.
            ProgressStartWorking(0);

            List<RuleViewModel> validLanvenexRules = new List<RuleViewModel>();
            List<RuleViewModel> manualRules = new List<RuleViewModel>();

            // The cast gives both sides of ?? the same type, so an explicit list replaces Rules.
            foreach (RuleViewModel ruleViewModel in (IEnumerable<RuleViewModel>)rules ?? Rules)
            {
                // Inactive rules are skipped silently.
                if (!(ruleViewModel.Active)) { continue; }

                // An invalid rule shows its name and its validation text in a warning box, waits
                // for it to be closed, and is left out.
                if (!(ruleViewModel.IsValid)) { AbMessageBox.ShowDialog(ruleViewModel.Name.ToString() + "\r\n" + ruleViewModel.ValidationIssuesText.ToString(), null, MessageBoxButton.OK, AbMessageBoxImage.Warning); continue; }

                // Desktop-icon runs keep only rules marked for the icon; other runs keep every
                // active and valid rule.
                if (!fromDesktopIcon || ruleViewModel.UseOnDesktopIcon)
                {
                    // Each picked rule adds one to the multiplier, whichever list it joins.
                    ProgressMultiplier++;
                    // PredefinedCobiRule rules run before the manual ones, and only they receive
                    // oneSourceUsed.
                    if (ruleViewModel.PredefinedCobiRule)
                    {
                        validLanvenexRules.Add(ruleViewModel);
                    }
                    else
                    {
                        manualRules.Add(ruleViewModel);
                    }
                }
            }

            // Explicit files go through the blacklist filter with true, while the source scan
            // below passes its own per-source flag.
            files = FileHelper.FilterBlacklist(files, true);

            List<FileOperationViewModel> fileOperations = FileOperationViewModel.CreateFileOperations(files, allowDeletes);
            List<FileOperationViewModel> defaultSourcesOperations = new List<FileOperationViewModel>();

            // Only files directly in each source folder are taken; subfolders are not entered, and
            // desktop-icon runs skip sources entirely.
            if (sources != null && !fromDesktopIcon)
            {
                foreach (SourceViewModel sourceViewModel in sources)
                {
                    // A source with no path or a missing folder is skipped without notice.
                    if (sourceViewModel.Path == null || !Directory.Exists(sourceViewModel.Path)) { continue; }
                    List<String> filesDirectlyInFolder = Directory.GetFiles(sourceViewModel.Path, "*", SearchOption.TopDirectoryOnly).ToList();
                    bool allowProtecteds = allowDeletes;
                    // A USB source set to clean without deleting forces the flag to false, even
                    // when the caller allowed deletes.
                    if ((sourceViewModel is UsbFolderViewModel) && (sourceViewModel as UsbFolderViewModel).ActionWhenConnected == ActionWhenConnected.CleanWithoutDeleting)
                    {
                        allowProtecteds = false;
                    }
                    filesDirectlyInFolder = FileHelper.FilterBlacklist(filesDirectlyInFolder, allowProtecteds);
                    defaultSourcesOperations.AddRange(FileOperationViewModel.CreateFileOperations(filesDirectlyInFolder, allowProtecteds));
                }
            }

            // Set only when exactly one source was passed in.
            bool oneSourceUsed = false;
            if (sources != null && sources.Count == 1) { oneSourceUsed = true; }

            // Each operation counts once per picked rule: with 2 rules, 5 files and 10 source
            // files the target is (5 + 10) * 2 = 30.
            ProgressTarget += fileOperations.Count * ProgressMultiplier;
            ProgressTarget += defaultSourcesOperations.Count * ProgressMultiplier;

            // From here on, the rule lists and operation lists belong to the pool thread; rules
            // may add new operations to additionalOperations.
            ThreadPool.QueueUserWorkItem(delegate
            {
                List<FileOperationViewModel> additionalOperations = new List<FileOperationViewModel>();

                foreach (RuleViewModel ruleViewModel in validLanvenexRules)
                {
                    ruleViewModel.ExecuteActionsOn(fileOperations, defaultSourcesOperations, additionalOperations, allowDeletes, fromDesktopIcon, oneSourceUsed);
                }

                foreach (RuleViewModel ruleViewModel in manualRules)
                {
                    ruleViewModel.ExecuteActionsOn(fileOperations, defaultSourcesOperations, additionalOperations, allowDeletes, fromDesktopIcon);
                }

                // Source operations join the file operations only after every rule has seen both
                // lists apart.
                fileOperations.AddRange(defaultSourcesOperations);

                // Evaluate changes Logs and bound properties, so it and the save run on the UI
                // thread; the operations the rules added join the list there.
                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    fileOperations.AddRange(additionalOperations);
                    Evaluate(fileOperations, auto);
                    SaveState(null);
                }));
                return;
            }, null);
        }

        /// <summary>
        /// Forces progress to 100 of 100. Only entries with at least one successful operation are
        /// shown and counted.
        /// </summary>
        private void Evaluate(List<FileOperationViewModel> operationViewModelList, bool auto = false)
        {
            ProgressTarget = 100;
            ProgressCurrent = 100;

            List<FileOperationViewModel> operationsToBeShown = new List<FileOperationViewModel>();
            bool everythingAlreadyCleaned = true;
            foreach (FileOperationViewModel log in operationViewModelList)
            {
                if (log.SuccessfulOperationsDone.Count >= 1)
                {
                    operationsToBeShown.Add(log);
                    everythingAlreadyCleaned = false;
                }
            }

            if (everythingAlreadyCleaned)
            {
                // The notice appears only when the setting asks for it and the run was not
                // automatic.
                if (VMContainer.Get<SettingsViewModel>().NotifyOnNothingToClean == true && !auto) { AbMessageBox.ShowDialog(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.NothingToClean"), null, MessageBoxButton.OK, AbMessageBoxImage.Warning); }

            }
            else
            {
                int moreThanMax = operationsToBeShown.Count;
                // At most 400 entries of one run are added; the first ones in list order are
                // dropped. With 450 entries, the first 50 go.
                if (moreThanMax > 400)
                {
                    operationsToBeShown.RemoveRange(0, moreThanMax - 400);
                }
                foreach (FileOperationViewModel log in operationsToBeShown)
                {
                    Logs.Add(log);
                }
                // The whole log is sorted newest first by Finished and rebuilt by clearing and
                // re-adding. The cap above applies to this batch only, not to Logs.
                List<FileOperationViewModel> sorted = Logs.OrderByDescending(p => p.Finished).ToList();
                Logs.Clear();

                foreach (FileOperationViewModel p in sorted)
                {
                    Logs.Add(p);

                }
                InvokePropertyChanged("Logs");
                InvokePropertyChanged("HasLogs");


                bool oneSuccessful = false;
                // Entries without exceptions raise NumberFiles. Every shown entry adds its
                // FileOperations, and only positive byte savings count.
                foreach (FileOperationViewModel log in operationsToBeShown)
                {
                    if (log.Exceptions.Count == 0)
                    {
                        NumberFiles++;
                        oneSuccessful = true;
                    }

                    NumberFileOperations += log.FileOperations;
                    if (log.BytesSaved > 0) { BytesSaved += log.BytesSaved; }
                }

                // A run with at least one success counts once in NumberOperations. It also either
                // uses up the desktop-icon flag or sets Done.
                if (oneSuccessful == true)
                {
                    if (NotAwaitingAnimation)
                    {
                        NotAwaitingAnimation = false;
                    }
                    else
                    {
                        Done = true;
                    }
                    NumberOperations++;
                }

            }

            // Originals are deleted for every operation marked for it, shown or not, after the log
            // has been updated; a file already gone is skipped.
            foreach (FileOperationViewModel operation in operationViewModelList)
            {
                if (operation.DeleteOriginalAfterOperations)
                {
                    FileInfo fi = new FileInfo(operation.StartingPath);
                    if (fi.Exists)
                        fi.Delete();
                }
            }

            // Set through the setter even when nothing was cleaned, so the shown last run moves
            // on.
            LastRun = System.DateTime.Now;

            ProgressStopWorking();
        }

        /// <summary>
        /// Raises the computed dashboard values and the cleaning command properties. Bindings then
        /// re-read them, and the commands check Working again.
        /// </summary>
        private void RefreshDashboardView()
        {
            InvokePropertyChanged("MinutesSaved");
            InvokePropertyChanged("HoursSaved");
            InvokePropertyChanged("LastRunVisible");
            InvokePropertyChanged("LastRun");
            InvokePropertyChanged("LastRunString");
            InvokePropertyChanged("BytesSaved");
            InvokePropertyChanged("CleanSingleSourceCommand");
            InvokePropertyChanged("ExecuteAllRulesCommand");
            InvokePropertyChanged("CleanSingleSourceWithoutDeletingCommand");
            InvokePropertyChanged("Working");
        }



        #region Progress Methods

        /// <summary>
        /// The peak is reset before the ProgressTarget setter raises ProgressValue. Otherwise 100
        /// percent from the last run would show at once.
        /// </summary>
        private void ProgressStartWorking(int targetedSteps = 0)
        {
            Working = true;
            // A new run counts its rules and its progress from nothing.
            ProgressMultiplier = 0;
            _progressValue = 0;
            ProgressTarget = targetedSteps;
            ProgressCurrent = 0;
            RefreshDashboardView();

        }
        /// <summary>
        /// Working goes false at once, and the bar stays for 2.5 seconds before a Dispatcher call
        /// clears target and current. The check on Working keeps it from clearing a run that
        /// started meanwhile.
        /// </summary>
        private void ProgressStopWorking()
        {
            Working = false;
            ThreadPool.QueueUserWorkItem(delegate // after 2,5 seconds reset it
             {
                 Thread.Sleep(2500);
                 Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
                 {
                     if (!Working)
                     {
                         ProgressTarget = 0;
                         ProgressCurrent = 0;
                     }
                 }));
                 return;
             }, null);

            RefreshDashboardView();
        }



        #endregion

        /// <summary>
        /// Refuses the rule that is already shown, and refuses a null argument (the main view)
        /// while the main view is shown. Strings and other objects always pass.
        /// </summary>
        private bool CanNavigate(object obj)
        {
            if (obj is RuleViewModel)
            {
                if ((obj as RuleViewModel) == (SelectedViewModel)) { return false; }
            }
            else if (obj == null)
            {
                if (SelectedViewModel == VMContainer.Get<MainViewModel>()) { return false; }
            }
            return true;
        }
        /// <summary>
        /// Any open popup is closed first. null selects the main view. A string is looked up in
        /// VMContainer by key, then by key plus "Model": "Settings" tries "Settings", then
        /// "SettingsModel". A view model object is selected unless it is already current. Anything
        /// unresolved only logs a warning and leaves the selection as it was.
        /// </summary>
        private void Navigate(object showableVM)
        {
            Console.WriteLine("Navigate");
            ClosePopup();
            if (showableVM == null)
            {
                SelectedViewModel = VMContainer.Get<MainViewModel>();
                return;
            }

            string key;
            if (showableVM is String)
            {
                key = showableVM as String;
                SerializableBaseViewModel selected = VMContainer.Get(key) as SerializableBaseViewModel;
                if (selected == null)
                {
                    selected = VMContainer.Get(key + "Model") as SerializableBaseViewModel;
                }
                if (selected != null)
                {
                    SelectedViewModel = selected;
                    return;
                }
                _logger.Warn($"Navigation: {key} VM not found in VMContainer.");
            }
            else
            {
                SerializableBaseViewModel baseVM = showableVM as SerializableBaseViewModel;
                if (baseVM != null)
                {
                    if (SelectedViewModel == baseVM)
                    {
                        _logger.Warn($"Navigation: VM object and current VM object is the same.");
                        return;
                    }
                    SelectedViewModel = baseVM;
                    return;
                }
                _logger.Warn($"Navigation: {showableVM.GetType().ToString()} VM not found in VMContainer.");
            }
        }

        /// <summary>
        /// Raises ButtonClicked with OK so a subscribed popup closes; nothing happens without
        /// subscribers.
        /// </summary>
        public void ClosePopup()
        {
            if (ButtonClicked != null)
                ButtonClicked(MessageBoxResult.OK, new AbGui.Controls.Dialogs.AbMessageBox.Interfaces.MessageBoxResultArgs(MessageBoxResult.OK));
        }
        /// <summary>
        /// Builds a RuleViewModel from the argument and Rules, closes any popup, shows the new rule
        /// and saves. It then opens the rule panel bound to the new rule.
        /// </summary>
        private void NewRule(object vMtoDuplicate)
        {
            Console.WriteLine("NewRule");
            RuleViewModel newRule = new RuleViewModel(vMtoDuplicate, Rules);

            ClosePopup();

            Navigate(newRule);
            SaveState(null);

            AbMessageBox.ShowInternal(new GenerateRule() { DataContext = newRule }, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxRuleView");
        }


        /// <summary>
        /// Builds a rule the same way, then cuts its name back to the text before the last "("
        /// minus one character: "Photos (2)" becomes "Photos". The name must hold a "(" after its
        /// first character for the cut to work.
        /// </summary>
        private void ExportRule(object vMtoDuplicate)
        {
            Console.WriteLine("ExportRule");
            RuleViewModel newRule = new RuleViewModel(vMtoDuplicate, Rules);

            string name = newRule.Name;

            name = name.Substring(0, name.LastIndexOf("(") - 1);

            newRule.Name = name;

            string exportPath = FileHelper.ShowFileSaveDialog(null, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Settings.ChooseExportRuleFile"), name + ".rule");


            // The whole view model from the container is serialized to the export file with the
            // new rule appended, and then its last rule is removed again. The export therefore
            // holds the full state, and this only round-trips when the container's instance is
            // this one.
            MainWindowViewModel mainVM = VMContainer.Get<MainWindowViewModel>();

            Rules.Add(newRule);

            InvokePropertyChanged("Rules");


            Serializer.Save(mainVM, exportPath);

            mainVM.Rules.Remove(mainVM.Rules.Last());

            ClosePopup();

            // The normal save runs after the temporary rule is gone.
            SaveState(null);
        }

        /// <summary>
        /// Opens the rule panel bound to this view model rather than to a single rule; the argument
        /// is not used.
        /// </summary>
        private void GenerateRule(object generateRule)
        {
            Console.WriteLine("GenerateRule");
            AbMessageBox.ShowInternal(new GenerateRule() { DataContext = this }, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxRuleView");
        }



        public void ShowBuyscreen()
        {
            // The flag keeps a second window from opening while the modal one is still shown, and
            // it is cleared once ShowDialog returns.
            if (buyscreenshown) { return; }
            buyscreenshown = true;
            TrialFunctionLimitationScreenWindow infoWindow = new TrialFunctionLimitationScreenWindow(GetTrialScreenParameter(VMContainer.Get<SettingsViewModel>().AppInformation));
            infoWindow.ShowDialog();
            buyscreenshown = false;
        }
        /// <summary>
        /// Fills NewExtensionsView with the ignored extensions and with user-assigned extensions
        /// missing from the built-in lists. Each is preselected by kind: image 1, document 2, video
        /// 3, audio 4; ignored ones keep their default index. Contains relies on
        /// FileExtensionViewModel equality to skip entries already present.
        /// </summary>
        private void ReselectFileextensions(object obj)
        {
            NewExtensions newExtensions = new NewExtensions();

            foreach (string extension in Extensions.IgnoredExtensions)
            {
                FileExtensionViewModel fevm = new FileExtensionViewModel(extension);
                if (!Extensions.NewExtensionsView.Contains(fevm))
                {
                    Extensions.NewExtensionsView.Add(fevm);
                }
            }

            foreach (string extension in Extensions.ImageExtensions)
            {
                if (!FileExtensionHelper.IMAGES.Contains(extension))
                {
                    FileExtensionViewModel fevm = new FileExtensionViewModel(extension);
                    if (!Extensions.NewExtensionsView.Contains(fevm))
                    {
                        fevm.SelectedIndex = 1;
                        Extensions.NewExtensionsView.Add(fevm);
                    }
                }
            }
            foreach (string extension in Extensions.DocumentExtensions)
            {
                if (!FileExtensionHelper.DOCUMENTS.Contains(extension))
                {
                    FileExtensionViewModel fevm = new FileExtensionViewModel(extension);
                    if (!Extensions.NewExtensionsView.Contains(fevm))
                    {
                        fevm.SelectedIndex = 2;
                        Extensions.NewExtensionsView.Add(fevm);
                    }
                }
            }
            foreach (string extension in Extensions.VideoExtensions)
            {
                if (!FileExtensionHelper.VIDEOS.Contains(extension))
                {
                    FileExtensionViewModel fevm = new FileExtensionViewModel(extension);
                    if (!Extensions.NewExtensionsView.Contains(fevm))
                    {
                        fevm.SelectedIndex = 3;
                        Extensions.NewExtensionsView.Add(fevm);
                    }
                }
            }
            foreach (string extension in Extensions.AudioExtensions)
            {
                if (!FileExtensionHelper.AUDIOS.Contains(extension))
                {
                    FileExtensionViewModel fevm = new FileExtensionViewModel(extension);
                    if (!Extensions.NewExtensionsView.Contains(fevm))
                    {
                        fevm.SelectedIndex = 4;
                        Extensions.NewExtensionsView.Add(fevm);
                    }
                }
            }

            newExtensions.DataContext = Extensions;
            // The callback takes the edited model back as Extensions, raising the change, and
            // resets the file-kind conditions. Unlike CheckForNewFileTypes, it starts no run.
            AbMessageBox.Show(newExtensions, AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.AssignFiletypes"), MessageBoxButton.OKCancel, null, null, null, null, (boxResult) =>
            {
                Extensions = (newExtensions.DataContext as NewExtensionsViewModel);
                foreach (RuleViewModel ruleViewModel in Rules)
                {
                    foreach (ConditionViewModel conditionViewModel in ruleViewModel.Conditions)
                    {
                        if (conditionViewModel is CBFileKindCondition)
                        {
                            (conditionViewModel as CBFileKindCondition).ResetFileTypes();
                        }
                    }
                }
            }, false);
        }

        /// <summary>
        /// Writes the whole view model through Serializer.Save; the argument is only there so the
        /// method fits the command signature.
        /// </summary>
        public void SaveState(object obj = null)
        {
            pccleaner.Model.Rules.Serializer.Save(this);
        }

        /// <summary>
        /// A WinForms yes/no box; it returns false only when No is chosen.
        /// </summary>
        private bool ShutDownApplicationWhileWorkingDialog(object obj)
        {
            if (System.Windows.Forms.MessageBox.Show(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.CloseWhileActionsRunning"), AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.ApplicationWorking"), System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// DaysLeft and MaxDays are fixed values here. Price and AppInformation are filled only
        /// when appInfo is given.
        /// </summary>
        private TrialScreenParameter GetTrialScreenParameter(AppInformation appInfo)
        {
            TrialScreenParameter tsp = new TrialScreenParameter();
            tsp.Feature1Key = "Feature1Key";
            tsp.Language = AbstractApplication.Language;
            tsp.DaysLeft = 10;
            tsp.MaxDays = 30;
            if (appInfo != null)
            {
                tsp.AppInformation = appInfo;
                tsp.Price = appInfo.Price;
            }
            return tsp;
        }

        /// <summary>
        /// Opens a file dialog, not a folder picker. The default directory is used only when it and
        /// its directory part are non-blank; Path.GetDirectoryName returns null for a root such as
        /// "C:\", so a root is not used. Cancel returns defaultDirectory instead of null.
        /// </summary>
        private string ShowFilePickerDialog(string defaultDirectory, string title)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = false;
            dialog.Title = title;
            if (!String.IsNullOrWhiteSpace(defaultDirectory) && !String.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(defaultDirectory)))
            {
                dialog.DefaultDirectory = defaultDirectory;
            }
            dialog.DefaultExtension = "data";
            dialog.DefaultFileName = AbstractApplication.Language.GetTranslation("pccleaner.Vms.Main.DefaultExportFileName");
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                return dialog.FileName;
            }
            return defaultDirectory;
        }
        #endregion //END private members

        /// <summary>
        /// The recycle bin marker is always allowed. Otherwise an existing folder is accepted, and
        /// a file path is accepted when its folder still exists.
        /// </summary>
        private bool CanOpenInExplorer(object obj)
        {
            if (obj == null) { return false; }
            // An argument that is not a string, such as a USB source model, becomes null here and
            // is refused.
            string path = (obj as String);
            if (path == Constants.RecycleBinFolder) { return true; }
            else if (String.IsNullOrWhiteSpace(path)) { return false; }
            if (Directory.Exists(path)) { return true; }
            // GetFullPath resolves a relative path against the current directory. "C:\Data\a.txt"
            // passes as long as C:\Data exists, even if the file is gone.
            if (Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)))) { return true; } else { return false; }

        }

        /// <summary>
        /// A USB source opens the root of its current drive through a recursive call with a string.
        /// For a string, the recycle-bin marker opens that shell folder and an existing folder
        /// opens as it is. A file path opens its parent folder once the file name is cut off:
        /// "C:\Docs\a.txt" becomes "C:\Docs\". Any other argument is ignored.
        /// </summary>
        private void OpenInExplorer(object obj)
        {
            if (obj is UsbFolderViewModel)
            {
                System.IO.DriveInfo drive = new System.IO.DriveInfo((obj as UsbFolderViewModel).CurrentDriveLetter);
                OpenInExplorer(drive.RootDirectory.ToString() + "//");
            }
            else if (obj is String)
            {
                string path = (obj as String);
                if (path == Constants.RecycleBinFolder)
                {
                    System.Diagnostics.Process.Start("explorer.exe", "shell:RecycleBinFolder");
                    return;
                }
                else if (System.IO.Directory.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                    return;
                }
                else
                {
                    String fileName = System.IO.Path.GetFileName(path);
                    // LastIndexOf cuts at the last place the file name occurs, leaving the folder
                    // part with its trailing separator.
                    path = path.Remove(path.LastIndexOf(fileName));
                    if (System.IO.Directory.Exists(path))
                    {
                        System.Diagnostics.Process.Start(path);
                        return;
                    }
                    else
                    {
                        // The message names the folder that no longer exists.
                        System.Windows.MessageBox.Show(string.Format(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Operations.FolderXdoesntExistAnymore"), path));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Two WMI watchers on pool threads: EventType 2 reports a volume arriving, EventType 3
        /// reports one being removed. Each is kept in its own field, which Dispose uses.
        /// </summary>
        public void StartUsbDetector()
        {
            // Start begins delivering arrivals to watcher_EventArrived, and WaitForNextEvent then
            // blocks this pool thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                watcher = new ManagementEventWatcher();
                WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 2");
                watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);
                watcher.Query = query;
                watcher.Start();
                watcher.WaitForNextEvent();
            }, null);



            ThreadPool.QueueUserWorkItem(delegate // events EventType = 3 (device removed) = 
                                                  //https://docs.microsoft.com/en-us/windows/desktop/wmisdk/wm-devicechange#WPARAM_Parameters
            {
                try
                {
                    removedWatcher = new ManagementEventWatcher();
                    WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 3");
                    removedWatcher.EventArrived += new EventArrivedEventHandler(watcher_EventRemovedArrived);
                    removedWatcher.Query = query;
                    removedWatcher.Start();
                    removedWatcher.WaitForNextEvent();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
            }, null);
        }

        /// <summary>
        /// WMI raises this on a worker thread, so the Sources change is done through the
        /// Dispatcher. Any USB source whose letter contains the removed drive name loses its Drive;
        /// a source without a letter is skipped.
        /// </summary>
        void watcher_EventRemovedArrived(object sender, EventArrivedEventArgs e)
        {
            // The handler runs on a WMI thread, so only the drive name is read here and the rest
            // runs on the Dispatcher.
            String drive = e.NewEvent.Properties["DriveName"].Value.ToString();

            Console.WriteLine("Removed:" + drive);
            Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                DriveInfo disk = new DriveInfo(drive);

                foreach (FolderViewModel source in Sources)
                {
                    if (source is UsbFolderViewModel)
                    {
                        UsbFolderViewModel usbSource = (source as UsbFolderViewModel);
                        if (usbSource.CurrentDriveLetter != null && usbSource.CurrentDriveLetter.Contains(drive))
                        {
                            usbSource.Drive = null;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Runs on a WMI thread and passes the drive name to the Dispatcher. A ready drive is
        /// offered to every USB source, and the last one IsDrive accepts gets the DriveInfo and
        /// decides: show the panel, clean, or clean without deleting. Without such a source,
        /// KnownDrives is searched; a match takes the drive, but only its Popup setting shows the
        /// panel. With no match at all, a panel for a new model of the drive appears. The try
        /// covers only the work before BeginInvoke.
        /// </summary>
        void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {

            try
            {

                string drive = e.NewEvent.Properties["DriveName"].Value.ToString();

                Console.WriteLine("Attached:" + drive);
                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    DriveInfo disk = new DriveInfo(drive);

                    UsbFolderViewModel mostRelatedVM = null;

                    Console.Write(String.Format("({0}) ", disk.Name.Replace("\\", "")));
                    if (disk.IsReady)
                    {
                        Console.WriteLine("Label: " + disk.VolumeLabel + ", Format: " + disk.DriveFormat + ", Size: " + disk.TotalSize + ", Type: " + disk.DriveType);

                        foreach (FolderViewModel source in Sources)
                        {
                            if (source is UsbFolderViewModel)
                            {
                                UsbFolderViewModel usbSource = (source as UsbFolderViewModel);
                                if (usbSource.IsDrive(disk)) { usbSource.Drive = disk; mostRelatedVM = usbSource; }
                            }
                        }
                    }
                    else
                        Console.WriteLine("Drive " + disk.Name + "NOT ready.");

                    if (mostRelatedVM != null)
                    {
                        switch (mostRelatedVM.ActionWhenConnected)
                        {
                            case ActionWhenConnected.Popup:
                                PopupUsbDrivePanel(mostRelatedVM);
                                break;
                            case ActionWhenConnected.Clean:
                                Clean(mostRelatedVM);
                                break;
                            case ActionWhenConnected.CleanWithoutDeleting:
                                Clean(mostRelatedVM, false);
                                break;
                        }
                        // The return keeps KnownDrives from being consulted once a source has
                        // matched.
                        return;
                    }
                    if (mostRelatedVM == null)
                    {
                        foreach (var relatedVM in KnownDrives.Values)
                        {
                            if (relatedVM != null)
                            {
                                if (relatedVM.IsDrive(disk)) { relatedVM.Drive = disk; mostRelatedVM = relatedVM; }
                            }
                        }
                    }

                    if (mostRelatedVM != null)
                    {
                        if (mostRelatedVM.ActionWhenConnected == ActionWhenConnected.Popup) { PopupUsbDrivePanel(mostRelatedVM); }
                    }
                    else { PopupUsbDrivePanel(new UsbFolderViewModel(disk)); }

                }));
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }



        private void PopupUsbDrivePanel(object obj)
        {
            // Arguments that are not USB models are ignored. The window is restored, shown and
            // activated, the main view is selected, and the connection panel opens bound to the
            // model, from where AddUsbSourceCommand can add it.
            if (!(obj is UsbFolderViewModel)) { return; }
            UsbFolderViewModel current = obj as UsbFolderViewModel;
            System.Windows.Window mainWindow = Application.Current.MainWindow;
            mainWindow.WindowState = WindowState.Normal;
            mainWindow.Visibility = Visibility.Visible;
            mainWindow.Activate();

            SelectedViewModel = VMContainer.Get<MainViewModel>();

            AbMessageBox.ShowInternal(new UsbConnected() { DataContext = current }, null, MessageBoxButton.OK, null, null, null, null, false, "MessageBoxPanel2");
        }

        /// <summary>
        /// Only writes the removable drives and their details to the console; no state changes.
        /// </summary>
        internal void CheckUsbDrives()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();

            foreach (var disk in drives)
            {
                if (disk.DriveType == DriveType.Removable)
                {
                    Console.Write(String.Format("({0}) ", disk.Name.Replace("\\", "")));
                    if (disk.IsReady)
                        Console.WriteLine("Label: " + disk.VolumeLabel + ", Format: " + disk.DriveFormat + ", Size: " + disk.TotalSize + ", Type: " + disk.DriveType);

                }

            }
            System.Console.WriteLine("USB Detector ready");
        }

        /// <summary>
        /// First every USB source loses its drive, then each gets any current drive its IsDrive
        /// accepts. A source whose drive is gone therefore ends with none. The drive list is read
        /// again for each source.
        /// </summary>
        internal void UsbUpdate()
        {
            foreach (FolderViewModel folder in Sources)
            {
                if (folder is UsbFolderViewModel)
                {
                    (folder as UsbFolderViewModel).Drive = null;
                }
            }

            foreach (FolderViewModel folder in Sources)
            {
                if (folder is UsbFolderViewModel)
                {
                    UsbFolderViewModel usbSource = (folder as UsbFolderViewModel);

                    DriveInfo[] drives = DriveInfo.GetDrives();

                    foreach (var disk in drives)
                    {
                        if (usbSource.IsDrive(disk)) { usbSource.Drive = disk; }
                    }
                }
            }
        }

        /// <summary>
        /// Removes entries that cannot be undone and finished more than 12 hours ago. One that
        /// finished 13 hours ago goes, one at 11 hours stays, and undoable entries stay whatever
        /// their age. They are gathered first because Logs cannot change while it is being
        /// enumerated.
        /// </summary>
        public void RemoveOldUndoneLogs()
        {
            var oldLogs = new List<FileOperationViewModel>();
            foreach (FileOperationViewModel log in Logs)
            {
                if (!(log.CanUndo))
                {
                    if (System.DateTime.Now - log.Finished > new TimeSpan(12, 0, 0))
                    {
                        oldLogs.Add(log);
                    }
                }
            }
            foreach (FileOperationViewModel ovm in oldLogs)
            {
                // This very entry: Equals compares StartingPath, which a newer entry can share.
                Logs.RemoveAt(Logs.ToList().FindIndex(log => ReferenceEquals(log, ovm)));
                // The path is no longer protected, and the entry's backup temp file is deleted
                // with it.
                if (ProtectedFromAutomaticRulesOnce.Contains(ovm.Path)) { ProtectedFromAutomaticRulesOnce.Remove(ovm.Path); }
                if (ovm.UndoBackup != null && !String.IsNullOrWhiteSpace(ovm.UndoBackup.TempBackupPath) && System.IO.File.Exists(ovm.UndoBackup.TempBackupPath))
                {
                    System.IO.File.Delete(ovm.UndoBackup.TempBackupPath);
                }

            }
        }

        private List<string> _fixesApplied;
        public List<string> FixesApplied { get { if (_fixesApplied == null) { _fixesApplied = new List<string>(); } return _fixesApplied; } }
        /// <summary>
        /// Not saved, so it starts false.
        /// </summary>
        [NonSerialized]
        bool buyscreenshown = false;

        #region ICON Buttons functions

        /// <summary>
        /// The ProcessExit handler registered in the constructor.
        /// </summary>
        private void AppCloses(object sender, EventArgs e)
        {
            Dispose();
        }




        #endregion

        #region IDisposable Support
        /// <summary>
        /// Makes later Dispose calls do nothing.
        /// </summary>
        [NonSerialized]
        private bool disposedValue = false;
        /// <summary>
        /// Runs once. The watchers may already be unset or disposed, which is why their failure
        /// is caught here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Sources is released before the watchers.
                    Sources.Dispose();
                    try
                    {
                        removedWatcher?.Dispose();
                        watcher.Dispose();
                    }
                    catch(Exception ex)
                    {
                        
                    }
                }
                disposedValue = true;
            }
        }
        /// <summary>
        /// Called from AppCloses on process exit and callable directly; the flag turns further
        /// calls into no-ops.
        /// </summary>
        public void Dispose()
        {

            Dispose(true);
        }

        #endregion
    }
}
