/*
 * Holds the application's persisted user settings on top of BaseSettings: a custom settings path,
 * a selected index and four switches, all plain field-backed properties that raise no change
 * notification. Instances come either from the path constructor or from Load, which forwards to
 * the base class's generic Load with this type.
 */
using AbCommons.Models;

namespace pccleaner.Model
{
    public class AppSettings : BaseSettings
    {
        private string _customSettingsPath;
        private int _selectedIndex;
        /// <summary>
        /// A fresh instance starts with all four switches on, while the path starts as null and the
        /// index as zero.
        /// </summary>
        private bool _startWithWindows = true;
        private bool _undoEnabled = true;
        private bool _showDesktopIcon = true;
        private bool _topmostIcon = true;

        public AppSettings(string path) : base(path)
        {
        }

        public AppSettings()
        {

        }

        /// <summary>
        /// A static shortcut so that callers need not name the type argument of the base Load.
        /// </summary>
        public static AppSettings Load(string filePath)
        {
            return Load<AppSettings>(filePath);
        }

        public string CustomSettingsPath
        {
            get => _customSettingsPath;
            set => _customSettingsPath = value;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => _selectedIndex = value;
        }

        public bool StartWithWindows
        {
            get => _startWithWindows;
            set => _startWithWindows = value;
        }

        public bool UndoEnabled
        {
            get => _undoEnabled;
            set => _undoEnabled = value;
        }

        public bool ShowDesktopIcon
        {
            get => _showDesktopIcon;
            set => _showDesktopIcon = value;
        }

        public bool TopmostIcon
        {
            get => _topmostIcon;
            set => _topmostIcon = value;
        }
    }
}
