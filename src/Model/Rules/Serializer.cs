using pccleaner.Helper.Collections;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace pccleaner.Model.Rules
{
    /// <summary>
    /// Saves and loads the main view model's state: its serializable fields, with the rules as
    /// RuleModels and the log as a plain list, because a ConcurrentObservableList does not come
    /// back from a file. A null or missing path does nothing, as a cancelled file dialog gives.
    /// </summary>
    public static class Serializer
    {
        private const string RulesField = "_rules";
        private const string LogsField = "_logs";

        private static IEnumerable<FieldInfo> StateFields => typeof(MainWindowViewModel)
            .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(field => !field.IsNotSerialized && field.FieldType.IsSerializable);

        /// <summary>
        /// The state file: Settings' CustomSettingsPath when it is set, else one in the user's
        /// application data folder.
        /// </summary>
        public static string StateFilePath
        {
            get
            {
                string custom = App.Settings?.CustomSettingsPath;
                if (string.IsNullOrWhiteSpace(custom))
                {
                    return Path.Combine(App.DataFolder, "state.data");
                }
                return Directory.Exists(custom) ? Path.Combine(custom, "state.data") : custom;
            }
        }

        public static void Save(MainWindowViewModel vm)
        {
            Save(vm, StateFilePath);
        }

        public static void Save(MainWindowViewModel vm, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            var state = StateFields.ToDictionary(field => field.Name, field => field.GetValue(vm));
            state[RulesField] = vm.Rules.Select(rule => rule.CreateModel()).ToList();
            state[LogsField] = vm.Logs.ToList();

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, state);
            }
        }

        /// <summary>
        /// Puts the saved state into the live view model, with new lists of rules and log entries,
        /// and saves it as the state from now on.
        /// </summary>
        public static void Load(MainWindowViewModel vm, string path)
        {
            var state = Read(path);
            if (state == null)
            {
                return;
            }
            foreach (var field in StateFields.Where(field => state.ContainsKey(field.Name) && field.Name != RulesField && field.Name != LogsField))
            {
                field.SetValue(vm, state[field.Name]);
            }
            // New lists, so a caller that holds the old log keeps it as it was.
            var logs = new ConcurrentObservableList<FileOperationViewModel>();
            foreach (var log in (List<FileOperationViewModel>)state[LogsField])
            {
                logs.Add(log);
            }
            vm.Logs = logs;
            var rules = new ConcurrentObservableList<RuleViewModel>();
            foreach (var model in (List<RuleModel>)state[RulesField])
            {
                rules.Add(new RuleViewModel(model));
            }
            vm.Rules = rules;
            Save(vm);
        }

        /// <summary>
        /// Appends the rule that a .rule export holds: the last rule of the state saved in it.
        /// </summary>
        public static void LoadRule(MainWindowViewModel vm, string path)
        {
            var state = Read(path);
            var model = (state?[RulesField] as List<RuleModel>)?.LastOrDefault();
            if (model != null)
            {
                vm.Rules.Add(new RuleViewModel(model));
            }
        }

        private static Dictionary<string, object> Read(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return null;
            }
            using (var stream = File.OpenRead(path))
            {
                return (Dictionary<string, object>)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
