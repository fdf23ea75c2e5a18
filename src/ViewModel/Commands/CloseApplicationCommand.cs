using System;
using System.Windows;
using System.Windows.Input;

namespace pccleaner.ViewModel.Commands
{
    /// <summary>
    /// Closes the main window; the window hides itself in the tray instead of ending the program.
    /// </summary>
    public class CloseApplicationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Application.Current.MainWindow.Close();
        }
    }
}
