// Stand-in for the maker's AbCommons library (not served by any registry): the members this
// program calls, written from its callers. RelayCommandGeneric is a real ICommand and BaseSettings
// really loads and saves its XML file; ApplicationPathHelper is a plain stand-in for the lookup of
// the maker's launcher.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Serialization;

namespace AbCommons.Commands
{
    public class RelayCommandGeneric<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommandGeneric(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}

namespace AbCommons.Models
{
    /// <summary>
    /// The application's identity, filled from Properties.Settings at start.
    /// </summary>
    public class AppInformation
    {
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public double Price { get; set; }
        public string SetupAppId { get; set; }

        public AppInformation DeepCopy()
        {
            return (AppInformation)MemberwiseClone();
        }
    }

    /// <summary>
    /// Settings kept as an XML file at the path they were created or loaded with.
    /// </summary>
    public abstract class BaseSettings
    {
        private string _filePath;

        protected BaseSettings() { }

        protected BaseSettings(string path)
        {
            _filePath = path;
        }

        /// <summary>
        /// The file these settings are kept in; null until they are loaded from a path.
        /// </summary>
        internal string FilePath => _filePath;

        /// <summary>
        /// Reads the file when it exists; otherwise returns new settings that will be written there.
        /// </summary>
        public static T Load<T>(string filePath) where T : BaseSettings, new()
        {
            T settings = new T();
            if (File.Exists(filePath))
            {
                using (var stream = File.OpenRead(filePath))
                {
                    settings = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            settings._filePath = filePath;
            return settings;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            using (var stream = File.Create(_filePath))
            {
                new XmlSerializer(GetType()).Serialize(stream, this);
            }
        }
    }
}

namespace AbCommons.Helper
{
    using AbCommons.Models;

    /// <summary>
    /// Plain stand-in for the lookup of the maker's launcher, which starts this program: the
    /// launcher is not installed here, so the program's own executable is the one to start.
    /// </summary>
    public static class ApplicationPathHelper
    {
        public static string GetAbLauncherPath(AppInformation appInformation)
        {
            return Assembly.GetEntryAssembly()?.Location;
        }
    }
}

namespace AbCommons.Interfaces { }
namespace AbCommons.Definitions.Enums { }
namespace AbCommons.Models.ResourceData { }
