// Plain stand-ins for the maker's services that can't be had here (none is served by a registry):
// AbNotification's manager, the Windows task scheduler entry behind autostart (AbAutostartManager)
// and the sign-in/registration facade (AbRegistration, no user is signed in).
using AbCommons.Models;
using AbAutostartManager.Model;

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
            return new AutostartTaskSchedulerEntry();
        }
    }
}

namespace AbAutostartManager.Model
{
    /// <summary>
    /// Remembers for this run whether the entry was created; nothing is written to the scheduler.
    /// </summary>
    public class AutostartTaskSchedulerEntry
    {
        public bool IsAutostartEnabled { get; private set; }

        public void CreateEntry() => IsAutostartEnabled = true;

        public void DeleteEntry() => IsAutostartEnabled = false;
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
