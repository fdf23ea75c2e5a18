/*
 * Backs a popup that closes itself by reporting an OK result and asking the main window's view
 * model to close the popup. Handlers subscribed through the message box interface are attached
 * both to the main window view model's event and to this class's own event, so either event
 * reaches them. Close raises only the local event. The file also holds a small record of one
 * stored file copy and the rule involved.
 */
using System;
using System.IO;
using System.Windows;
using pccleaner.ViewModels;
using AbCommons.Commands;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using pccleaner.ViewModel.ViewModels.Rules;

namespace pccleaner.ViewModel.ViewModels
{
    /// <summary>
    /// Pairs the path a file came from with the path of its stored copy and the rule involved;
    /// CanUndo depends only on the stored copy being present on disk.
    /// </summary>
    class UndoFileOperation

    {
        private string originalFilePath;
        private string storedFilePath;
        private RuleViewModel rule;

        public UndoFileOperation(string file, string targetfilepath, RuleViewModel rule)
        {
            originalFilePath = file;
            storedFilePath = targetfilepath;
            this.rule = rule;
        }

        /// <summary>
        /// Checks if a stored copy of the file exists
        /// </summary>
        public bool CanUndo
        {
            get
            {
                // A blank stored path is rejected before File.Exists is called, and a copy deleted
                // after it was stored also gives false.
                if (string.IsNullOrWhiteSpace(storedFilePath ) ||
                    !File.Exists(storedFilePath))
                    return false;
                return true;
            }
        }

        public void Execute()
        {
            
        }
    }

    public class MainViewModel : SerializableBaseViewModel, IAbMessageBoxResultCommand, IDisposable
    {
        public RelayCommandGeneric<object> CloseCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(Close,
                a => { return true; });
            }
        }

        /// <summary>
        /// The attribute targets the compiler-generated backing field, which keeps subscriber
        /// delegates out of serialized state.
        /// </summary>
        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;

        event ButtonClicked IAbMessageBoxResultCommand.ButtonClicked
        {
            add
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked += value;
                ButtonClicked += value;
            }
            remove
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked -= value;
                ButtonClicked -= value;
            }
        }
        [NonSerialized] 
        private bool disposedValue;

        public int ZIndexMessageBoxPanel => 101;

        public bool IsCoBi
        {
            get { return false; }
        }

        private void Close(Object obj)
        {
            Console.WriteLine("Close"); 

            ButtonClicked?.Invoke(MessageBoxResult.OK, new MessageBoxResultArgs(MessageBoxResult.OK));

            VMContainer.Get<MainWindowViewModel>().ClosePopup();
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

         ~MainViewModel()
        {
            Dispose(disposing: false);
        }
    }
}
