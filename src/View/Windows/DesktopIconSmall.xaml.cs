/*
 * Provides a small always-on-top desktop window that accepts dropped files and reopens the main
 * window. The starting position comes from MainWindowViewModel.IconLocation, falling back to the
 * bottom-right of the work area when that is (0, 0). When the window loads, it starts a one-second
 * timer whose handler runs on the dispatcher. The handler starts the ani animation when the view
 * model's Done flag is set, and it saves the window position after a drag. A file drop runs
 * ExecuteAllRulesFromDesktopIcon on the expanded paths, a mouse release shows a context menu bound
 * to the view model, and a double-click executes ShowMainWindowCommand.
 */
using pccleaner.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace pccleaner.View.Windows
{
    /// <summary>
    /// Interaction logic for DesktopIconSmall.xaml
    /// </summary>
    public partial class DesktopIconSmall : Window
    {
        /// <summary>
        /// The constructor sets this, so it always points at the latest DesktopIconSmall created.
        /// </summary>
        private static DesktopIconSmall _instance;

        public static DesktopIconSmall Instance
        {
            get
            {
                return _instance;
            }
        }
        private System.Timers.Timer timer = null;
        /// <summary>
        /// This is the position last saved through the view model, and HandleTimer compares against
        /// it.
        /// </summary>
        private double lastTop;
        private double lastLeft;
        public DesktopIconSmall()
        {
            InitializeComponent();
            _instance = this;
            // This variant always stays on top, whatever the settings say.
            this.Topmost = true;
            Point location = VMContainer.Get<MainWindowViewModel>().IconLocation;
            // A stored (0, 0) counts as unset and is replaced by the spot above the tray.
            if (location == new Point(0, 0))
            {
                location = PointOverTray();
            }
            this.Left = location.X;
            this.Top = location.Y;
            lastTop = location.Y;
            // Starting from the initial location keeps an unmoved window from being saved on the
            // first tick.
            lastLeft = location.X;
        }

        private void HandleTimer()
        {
            // System.Timers.Timer fires on a worker thread. Window properties and ani must be used
            // on the UI thread, so the body is queued with BeginInvoke.
            Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                var viewModel = VMContainer.Get<MainWindowViewModel>();
                if (viewModel != null && viewModel.Done)
                {
                    // Done is cleared first, so one completion gives one animation run.
                    viewModel.Done = false;
                    ani.Start();
                }
                if (Top != lastTop || Left != lastLeft)
                {
                    // If no view model is available, lastTop and lastLeft are left alone and the
                    // move is noticed again on the next tick.
                    if (viewModel != null)
                    {
                        viewModel.IconLocation = new Point(Left, Top);
                        viewModel.SaveState(null);
                        lastTop = Top;
                        lastLeft = Left;
                    }
                }

            }));
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // This runs on every drop, whether or not the data contains files.
            ani.Start();
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Debug.WriteLine("DesktopIcon: Drop detected");
                // Note that you can have more than one file.

                List<string> files = new List<string>((string[])e.Data.GetData(DataFormats.FileDrop));
                List<string> files_from_directories = Helper.FileHelper.FoldersToFiles(files);

                VMContainer.Get<MainWindowViewModel>().ExecuteAllRulesFromDesktopIcon(new List<string>(files_from_directories));
            }
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            // The work item sleeps about 100 ms off the UI thread, then dispatches ani.Start.
            ThreadPool.QueueUserWorkItem(new WaitCallback((a) =>
            {
                Thread.Sleep(100);
                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    ani.Start();
                }));
            }));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            timer?.Stop();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The timer is built once; later Loaded events only re-enable it if it was stopped.
            if (timer == null)
            {
                timer = new System.Timers.Timer(1000);
                timer.Elapsed += (timerSender, args) =>
                {
                    HandleTimer();
                };
                timer.Start();
            }
            else if (!timer.Enabled)
            {
                timer.Enabled = true;
            }
        }
        /// <summary>
        /// Example: with the work area ending at 1920 by 1040 and a 64 by 64 window, this gives
        /// (1856, 976).
        /// </summary>
        private Point PointOverTray()
        {
            Rect workingArea = SystemParameters.WorkArea;
            return new Point(workingArea.Right - this.Width, workingArea.Bottom - this.Height);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenu();
        }
        private void ShowContextMenu()
        {
            // A missing menu is created and given the view model as its DataContext. Existing
            // values are left as they are.
            if (ContextMenu == null)
            {
                ContextMenu = new ContextMenu();
            }
            if (ContextMenu.DataContext == null)
            {
                ContextMenu.DataContext = VMContainer.Get<MainWindowViewModel>();
            }
            ContextMenu.IsOpen = true;
        }
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowContextMenu();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, and the timer stores the new location
            // afterwards.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();

        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VMContainer.Get<MainWindowViewModel>().ShowMainWindowCommand.Execute(null);
        }
    }
}
