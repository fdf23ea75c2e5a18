/*
 * Main application window that takes its DataContext from the view-model container and replaces it
 * when a MainViewModel is added. Closing hides the window instead of ending the application, and
 * the taskbar button shows only while the window is neither hidden nor minimized. When the window
 * initializes, it runs the tutorial command if the settings request the initial tutorial.
 */
using AbCommons.Models;
using pccleaner.ViewModel.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace pccleaner.View.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private AppInformation appInformation;

        public MainWindow()
        {
            InitializeComponent();

            DataContext = VMContainer.Get<MainWindowViewModel>();
            // ViewModelChanged is called on MainViewModel changes and may replace the DataContext
            // set just above.
            VMContainer.RegisterForChanges<MainViewModel>(ViewModelChanged);
        }

        public MainWindow(AppInformation appInformation)
        {
            this.appInformation = appInformation;
        }

        private void ViewModelChanged(ViewModelEventEnum eventType, object viewModel)
        {
            switch (eventType)
            {
                case ViewModelEventEnum.Added:
                    // Only Added swaps the DataContext; Removed leaves the current one
                    // in place.
                    DataContext = viewModel;
                    break;

                case ViewModelEventEnum.Removed:
                default:
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive so it can be shown again later.
            e.Cancel = true;
            this.Visibility = Visibility.Hidden;
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A hidden window is kept out of the taskbar as well, not just a minimized one.
            if (this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden)
            {
                this.ShowInTaskbar = false;
            }
            else
            {
                this.ShowInTaskbar = true;
            }
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            SettingsViewModel vm = VMContainer.Get<SettingsViewModel>();
            if (vm.InitialTutorial)
            {
                vm.ShowTutorialCommand.Execute(null);
            }
        }
    }
}
