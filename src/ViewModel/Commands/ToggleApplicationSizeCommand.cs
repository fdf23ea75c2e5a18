using System;
using System.Windows;
using System.Windows.Input;

namespace pccleaner.ViewModel.Commands
{
    /// <summary>
    /// Maximizes the main window, or restores it when it is maximized.
    /// </summary>
    public class ToggleApplicationSizeCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Window mainWindow = Application.Current.MainWindow;
            mainWindow.WindowState = mainWindow.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
