/*
 * Base for the sources the cleaner works on, holding the path, the linked rules, and flags for
 * including subdirectories and for being a default source. Message box results are routed by
 * event. Handlers subscribed through the interface go to the main window view model's event, while
 * Close raises this class's own event.
 */
using AbCommons.Commands;
using pccleaner.ViewModels;
using pccleaner.Helper;
using pccleaner.Helper.Collections;
using System;
using System.Windows;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using pccleaner.ViewModel.ViewModels.Rules;

namespace pccleaner.ViewModel.ViewModels.Sources
{
    [Serializable]
    public abstract class SourceViewModel : SerializableBaseViewModel, IAbMessageBoxResultCommand
    {
        /// <summary>
        /// Left out of serialized state, so the links to rules are not saved with the source.
        /// </summary>
        [NonSerialized]
        private ConcurrentObservableList<RuleViewModel> _connectedRules = new ConcurrentObservableList<RuleViewModel>();

        public abstract string Path { get; set; }

        public ConcurrentObservableList<RuleViewModel> ConnectedRules
        {
            get
            {
                return _connectedRules;
            }
            set
            {
                SetProperty(ref _connectedRules, value);
            }
        }

        public RelayCommandGeneric<object> CloseCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(Close,
                a => { return true; });
            }
        }

        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;

        event ButtonClicked IAbMessageBoxResultCommand.ButtonClicked
        {
            add
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked += value;
            }
            remove
            {
                VMContainer.Get<MainWindowViewModel>().ButtonClicked -= value;
            }
        }
        private bool _includeSubdirectories;

        public bool IncludeSubdirectories
        {
            get { return _includeSubdirectories; }
            set { SetProperty(ref _includeSubdirectories, value); }
        }

        private bool _default;
        public bool Default
        {
            get { return _default; }
            set { SetProperty(ref _default, value); }
        }

        public bool IsCoBi => VMContainer.Get<MainWindowViewModel>().IsLanveNex;

        public SourceViewModel() { }

        /// <summary>
        /// Returns the last segment of Path, for example Docs for C:\Temp\Docs; for a drive root
        /// such as E:\, DirectoryInfo.Name gives E:\ itself. A blank path gives null.
        /// </summary>
        public virtual string DirectoryName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Path))
                {
                    var dirInfo = new System.IO.DirectoryInfo(Path);
                    return dirInfo.Name;
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Raises the local event with only the OK result, passed through DynamicInvoke.
        /// </summary>
        private void Close(Object obj)
        {
            Console.WriteLine("Close");
            
            ButtonClicked?.DynamicInvoke(new object[] { MessageBoxResult.OK });
        }
    }
}
