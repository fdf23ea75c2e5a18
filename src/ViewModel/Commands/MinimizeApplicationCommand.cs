/*
 * Minimizes the main window; it can always run, and its empty accessors keep no subscribers, so
 * CanExecuteChanged never fires.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace pccleaner.ViewModel.Commands
{
    public class MinimizeApplicationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
    }
}
