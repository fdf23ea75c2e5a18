// Stand-ins for the maker's services that can't be had here (none is served by a registry):
// AbNotification's manager and the sign-in/registration facade (AbRegistration, no user is signed
// in) are plain stand-ins; the autostart entry (AbAutostartManager) is a small working replacement
// that starts the program with Windows through the current user's Run key.
using AbCommons.Models;
using AbAutostartManager.Model;
using Microsoft.Win32;

namespace AbNotification
{
    public class NotificationManager { }
}

namespace AbNotification.Model.Interfaces { }
namespace AbNotification.Model.Enums { }

namespace AbAutostartManager
{
    public static class AutostartEntryFactory
    {
        public static AutostartTaskSchedulerEntry GetAutostartTaskSchedulerEntry(AppInformation appInformation, string taskName, string path, string arguments)
        {
            return new AutostartTaskSchedulerEntry(taskName, path, arguments);
        }
    }
}

namespace AbAutostartManager.Model
{
    /// <summary>
    /// A value named after the task under the current user's Run key, holding the quoted path and
    /// the arguments: Windows starts it at sign-in.
    /// </summary>
    public class AutostartTaskSchedulerEntry
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private readonly string _taskName;
        private readonly string _command;

        public AutostartTaskSchedulerEntry(string taskName, string path, string arguments)
        {
            _taskName = taskName;
            _command = "\"" + path + "\" " + arguments;
        }

        public bool IsAutostartEnabled
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
                {
                    return key?.GetValue(_taskName) != null;
                }
            }
        }

        public void CreateEntry()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                key.SetValue(_taskName, _command);
            }
        }

        public void DeleteEntry()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey, true))
            {
                key?.DeleteValue(_taskName, false);
            }
        }
    }
}

namespace AbAutostartManager.Enum { }

namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        public static string GetUserEmail() => null;
    }
}
