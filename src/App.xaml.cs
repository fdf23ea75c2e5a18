using AbApi.Models;
using AbCommons.Models;
using AbDefault;
using AbLanguage;
using AbLog.Commons;
using pccleaner.Helper;
using pccleaner.Model;
using pccleaner.Model.Rules;
using pccleaner.View.Controls;
using pccleaner.View.Windows;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Sources;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace pccleaner
{
    /// <summary>
    /// The start: sets up what the whole application shares, loads the settings and the saved
    /// state, and shows the main window, the desktop icon and the tray icon.
    /// </summary>
    public partial class App : Application
    {
        public static AppSettings Settings { get; private set; }

        /// <summary>
        /// Where the settings and the state are kept for this user.
        /// </summary>
        public static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), pccleaner.Properties.Settings.Default.CompanyName, pccleaner.Properties.Settings.Default.AppName);

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var properties = pccleaner.Properties.Settings.Default;
            AbstractApplication.AppInformation = new AppInformation { Title = properties.Title, CompanyName = properties.CompanyName, Price = properties.Price, SetupAppId = properties.SetupAppId };
            // The log goes to a file beside the settings.
            Directory.CreateDirectory(DataFolder);
            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(DataFolder, "pccleaner.log")));
            Trace.AutoFlush = true;
            AbstractApplication.Log = new TraceLog();
            AbstractApplication.Language = new Language(Resources);
            Properties["Title"] = properties.Title;
            Settings = AppSettings.Load(Path.Combine(DataFolder, "settings.xml"));
            // The update service hands its update events to this handler.
            AbApiService.Register(new DownloadUpdateHandler());

            var main = new MainWindowViewModel(AbstractApplication.AppInformation, AbstractApplication.Log);
            VMContainer.Add(main);
            if (File.Exists(Serializer.StateFilePath))
            {
                Serializer.Load(main, Serializer.StateFilePath);
            }
            else
            {
                DefaultRules.CreateDefaultLanvenexRules(main);
                main.SaveState();
            }
            main.UsbUpdate();
            main.RemoveOldUndoneLogs();
            foreach (FolderViewModel source in main.Sources)
            {
                // Reading AutomationOn starts the folder's watcher when its automation is on.
                Console.WriteLine("Automation for path " + source.Path + ": " + source.AutomationOn);
            }

            VMContainer.Add(new SettingsViewModel());
            var mainViewModel = new MainViewModel();
            VMContainer.Add(mainViewModel);
            main.SelectedViewModel = mainViewModel;

            MainWindow = new MainWindow();
            // The autostart entry starts the program with -minimized.
            if (!e.Args.Contains("-minimized"))
            {
                MainWindow.Show();
            }

            ShowDesktopIcon(main);

            var tray = NotificationScheduler.Instance;
            tray.ToolTipText = properties.Title;
            // The system's application icon stands in for the missing tray art.
            tray.Icon = System.Drawing.SystemIcons.Application;
            tray.TrayPopup = new NotifyIconPopup { DataContext = main };
            tray.ForceCreate(false);
        }

        /// <summary>
        /// Settings' SelectedIndex names the icon: 0 normal, 1 small, 2 big, 3 none.
        /// </summary>
        private static void ShowDesktopIcon(MainWindowViewModel main)
        {
            Window icon = null;
            switch (Settings.SelectedIndex)
            {
                case 0:
                    icon = new DesktopIcon();
                    break;
                case 1:
                    icon = new DesktopIconSmall();
                    break;
                case 2:
                    icon = new DesktopIconBig();
                    break;
            }
            if (icon != null)
            {
                icon.DataContext = main;
                icon.Show();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            NotificationScheduler.Instance.Dispose();
            base.OnExit(e);
        }
    }
}
