// Stand-in for Hardcodet.NotifyIcon.Wpf (not served here): its TaskbarIcon is the one of
// H.NotifyIcon.Wpf, a served tray icon library with the same API, plus the overload without a
// timeout that this program calls.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation)
        {
            ShowCustomBalloon(balloon, animation, null);
        }
    }
}
