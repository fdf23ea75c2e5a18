/*
 * Represents a watched folder source. Setting DesiredAutomationOn saves the main state and, by
 * reading AutomationOn, creates or removes a FileSystemWatcher for the folder. Watchers live in
 * one static dictionary keyed by path and shared by all instances. Each new file a watcher reports
 * goes to the main window view model's ExecuteRules, unless its path was marked to be skipped
 * once.
 */
using AbCommons.Commands;
using pccleaner.ViewModel.ViewModels.Rules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels.Sources
{
    [Serializable]
    public class FolderViewModel : SourceViewModel
    {
        /// <summary>
        /// The key is the exact path string, so two instances with the same path share one watcher,
        /// and turning automation off in either one removes it.
        /// </summary>
        [NonSerialized]
        public static Dictionary<string, System.IO.FileSystemWatcher> Watchers = new Dictionary<string, System.IO.FileSystemWatcher>();
        public bool _desiredAutomationOn;
        private string _path;

        public FolderViewModel()
        { }

        public FolderViewModel(string pathString)
        {
            this.Path = pathString;
        }

        /// <summary>
        /// Builds a source from a rule's condition, taking the condition string as the path and
        /// linking the rule.
        /// </summary>
        public FolderViewModel(RuleViewModel rule, ConditionViewModel cond)
        {
            this.Path = cond.ConditionString;
            ConnectedRules.Add(rule);

        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread. A path listed in
        /// ProtectedFromAutomaticRulesOnce is removed from the list and skipped, so it is spared
        /// one time only; a later creation of the same path runs the rules.
        /// </summary>
        private void Watcher_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            if (e.ChangeType == System.IO.WatcherChangeTypes.Created)
            {
                var vm = VMContainer.Get<MainWindowViewModel>();
                if (vm.ProtectedFromAutomaticRulesOnce.Contains(e.FullPath))
                {
                    vm.ProtectedFromAutomaticRulesOnce.Remove(e.FullPath);
                    return;
                }

                vm.ExecuteRules(new List<string>() { e.FullPath }, true);
            }
        }

        /// <summary>
        /// The getter has side effects: it makes the watcher match DesiredAutomationOn. When
        /// automation is wanted and no watcher exists, it adds a non-recursive watcher for new
        /// files. Otherwise it disables, removes and disposes the existing one. Any exception, such
        /// as a folder that does not exist, yields false.
        /// </summary>
        public bool AutomationOn
        {
            get
            {
                System.IO.FileSystemWatcher w = null;
                try
                {
                    if (DesiredAutomationOn)
                    {
                        if (Watchers.ContainsKey(this.Path))
                        {
                            return true;
                        }

                        w = new System.IO.FileSystemWatcher(this.Path);
                        w.Filter = "";
                        w.IncludeSubdirectories = false;
                        w.Created += Watcher_Created;
                        w.EnableRaisingEvents = true;
                        Watchers.Add(this.Path, w);
                        return true;
                    }
                    else
                    {
                        if (Watchers.ContainsKey(this.Path))
                        {
                            w = Watchers[this.Path];
                            w.EnableRaisingEvents = false;
                            Watchers.Remove(this.Path);
                            w.Dispose();
                        }
                        return false;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool DesiredAutomationOn
        {
            get { return _desiredAutomationOn; }
            set
            {
                // Reading AutomationOn after storing the flag is what starts or stops the watcher;
                // the result is then announced and the main state saved.
                this.SetProperty(ref _desiredAutomationOn, value);
                var automationOn = AutomationOn;
                System.Console.WriteLine("Automation for path " + this.Path + " is now " + automationOn);
                InvokePropertyChanged("AutomationOn");
                VMContainer.Get<MainWindowViewModel>().SaveState(null);
            }
        }


        public RelayCommandGeneric<object> AutomateToggleCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(AutomateToggle,
                a => { return true; });
            }
        }

        private void AutomateToggle(Object obj)
        {
            this.DesiredAutomationOn = !this.DesiredAutomationOn;
        }


        public override string Path
        {
            get
            {
                return _path;

            }
            set
            {
                this.SetProperty(ref _path, value);
            }

        }
    }
}
