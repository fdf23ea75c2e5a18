/*
 * Backs a tutorial popup whose close command reports OK through the message-box interface, then
 * closes the main window's popup and executes its navigate command with a null parameter.
 * Subscribing through the interface also hooks the handler to the main window's ButtonClicked.
 */
using System;
using pccleaner.Helper;
using pccleaner.ViewModels;
using AbCommons.Commands;
using pccleaner.Properties;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using System.Windows;

namespace pccleaner.ViewModel.ViewModels
{
    public class TutorialViewModel : SerializableBaseViewModel, IAbMessageBoxResultCommand, IDisposable
    {
        public RelayCommandGeneric<Object> CloseCommand
        {
            get { return new RelayCommandGeneric<object>(Close, a => true); }
        }

        public int ZIndexMessageBoxPanel => 101;

        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;

        event ButtonClicked IAbMessageBoxResultCommand.ButtonClicked
        {
            add { VMContainer.Get<MainWindowViewModel>().ButtonClicked += value; ButtonClicked += value; }
            remove { VMContainer.Get<MainWindowViewModel>().ButtonClicked -= value; ButtonClicked -= value; }
        }

        [NonSerialized]
        private bool disposedValue;

        /// <summary>
        /// OK reaches subscribers before the main window closes the popup and returns to the
        /// overview.
        /// </summary>
        private void Close(Object obj)
        {
            Console.WriteLine("Close");
            ButtonClicked?.Invoke(MessageBoxResult.OK, new MessageBoxResultArgs(MessageBoxResult.OK));
            var main = VMContainer.Get<MainWindowViewModel>();
            main.ClosePopup();
            main.NavigateCommand.Execute(null);
        }

        /// <summary>
        /// Only records that disposal happened, and both the finalizer and Dispose end here. The
        /// flag is not serialized, so a deserialized instance starts with it false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        ~TutorialViewModel()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
