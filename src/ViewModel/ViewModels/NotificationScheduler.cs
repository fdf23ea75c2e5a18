/*
 * Extends the tray icon as a process-wide instance that tracks the balloon currently shown and
 * holds a static queue of balloon entries. Each entry pairs a user control with a popup animation
 * and a display time in milliseconds. Every constructor records the new object as the shared
 * instance, and CloseBalloon clears the tracked entry before delegating to the base tray icon.
 */
using System;
using Hardcodet.Wpf.TaskbarNotification;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace pccleaner.ViewModel.ViewModels
{
    public class NotificationScheduler : TaskbarIcon, IDisposable
    {
        public const string ignorePrefix = "IgnoreNotification.";
        public bool PauseNotifications = false;
        private Tuple<System.Windows.Controls.UserControl, PopupAnimation, int> actualTupleShown = null;

        public const string PopupRequest = "PopupRequest";
        public const string PopupAnswer = "PopupAnswer";
        public const string PopupWait = "PopupWait";
        public const string Status = "Status";

        public const string queueSizeIndicator = " (Queue.Count=";
        private string AppName;

        public Tuple<System.Windows.Controls.UserControl, PopupAnimation, int> ActualTupleShown { get { return actualTupleShown; } }

        /// <summary>
        /// Created on first read and titled from the "Title" entry of
        /// Application.Current.Properties. That entry must exist by then, or ToString is called on
        /// null and throws. Any later constructor call replaces the stored instance.
        /// </summary>
        public static NotificationScheduler Instance { get {return _instance ?? (_instance = new NotificationScheduler(System.Windows.Application.Current.Properties["Title"].ToString())); } }

        Dictionary<string, string> AwaitingMessages = new Dictionary<string, string>();
        private static NotificationScheduler _instance = null;

        public NotificationScheduler() : base() {
            _instance = this;
            init();
            this.TrayMouseDoubleClick += NotificationScheduler_TrayMouseDoubleClick;
            this.MouseUp += NotificationScheduler_MouseUp;
        }

        private void NotificationScheduler_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void NotificationScheduler_TrayMouseDoubleClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Console.WriteLine();
        }

        public NotificationScheduler(string appName) : base()
        {
            AppName = appName;
            _instance = this;
            init();
        }

        public bool Balloon(System.Windows.Controls.UserControl balloon, int millisecondsOrZeroTime = 0, PopupAnimation animationType = PopupAnimation.Slide, bool jumpBeforeQueue = false)
        {
            return true;
        }

        private void showBalloonTuple(Tuple<System.Windows.Controls.UserControl, PopupAnimation, int> tuple)
        {
            actualTupleShown = tuple;
            // A time of zero or less shows the balloon without a timeout, and a positive value is
            // passed on as the duration. The balloon is shown on Instance, which is a different
            // object from this one if another scheduler was constructed later.
            if (tuple.Item3 <= 0)
                Instance.ShowCustomBalloon(tuple.Item1, tuple.Item2);
            else
                Instance.ShowCustomBalloon(tuple.Item1, tuple.Item2, tuple.Item3);
        }

        /// <summary>
        /// The field is static, so every scheduler object exposes the same queue through Queue.
        /// </summary>
        static public Queue<Tuple<System.Windows.Controls.UserControl, PopupAnimation, int>> _queueBalloons = new Queue<Tuple<System.Windows.Controls.UserControl, PopupAnimation, int>>();
        public Queue<Tuple<System.Windows.Controls.UserControl, PopupAnimation, int>> Queue { get { return _queueBalloons; } }

        protected void init()
        {
        }

        public void CloseBalloon()
        {
            // Cleared first, so ActualTupleShown reads null once the balloon is closed.
            actualTupleShown = null;
            base.CloseBalloon();
        }

        public void Dispose() {
            base.Dispose();
        }
    }
}
