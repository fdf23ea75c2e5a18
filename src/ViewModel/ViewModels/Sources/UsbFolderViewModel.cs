/*
 * Describes a removable drive as a source. At construction it records the drive letter, label,
 * file format, type and size, and keeps the live DriveInfo outside serialized state. Properties
 * check that the drive is present and ready before using it, so Path, the clean commands and the
 * labels reflect whether it is connected. A saved instance can later be matched to a newly seen
 * drive by IsDrive and given that drive through the internal Drive setter. Changing
 * ActionWhenConnected records the source in the main window view model's KnownDrives.
 */
using System;
using System.IO;
using System.Linq;
using AbCommons.Commands;
using pccleaner.ViewModel.ViewModels.Rules;


namespace pccleaner.ViewModel.ViewModels.Sources
{
    [Serializable]
    public class UsbFolderViewModel : FolderViewModel
    {
        [NonSerialized] private string _currentDriveLetter;
        private string _driveName;
        private string _driveFileSystem;
        private string _driveType;
        private long _driveSize;
        /// <summary>
        /// New drives default to showing a popup when connected.
        /// </summary>
        private ActionWhenConnected _actionWhenConnected = ActionWhenConnected.Popup;
        [NonSerialized] private DriveInfo _drive;

        public UsbFolderViewModel(DriveInfo d)
        {
            // Reading these from a drive that is not ready throws IOException. The error is
            // logged, the fields read so far are kept, and Drive is still set.
            try
            {
                _currentDriveLetter = d.Name;
                _driveName = d.VolumeLabel;
                _driveFileSystem = d.DriveFormat;
                _driveType = d.DriveType.ToString();
                _driveSize = d.TotalSize;
            }
            catch (IOException e)
            {
                AbDefault.AbstractApplication.Log?.Error("Drive not accessible: " + e.ToString());
            }
            this.Drive = d;
        }

        public RelayCommandGeneric<object> CleanSingleSourceCommand
        {
            get
            {
                // Both clean commands are enabled only while the drive is present and ready. Each
                // runs the main window view model's command on this source and then closes the
                // popup.
                return new RelayCommandGeneric<object>(CleanSingleSourceAndClose,
                a => { return Drive != null && Drive.IsReady; });
            }
        }


        public RelayCommandGeneric<object> CleanSingleSourceWithoutDeletingCommand
        {
            get
            {
                return new RelayCommandGeneric<object>(CleanSingleSourceWithoutDeletingAndClose,
                a => { return Drive != null && Drive.IsReady; });
            }
        }


        public RelayCommandGeneric<object> AddUsbSourceCommand
        {
            get
            {
                return VMContainer.Get<MainWindowViewModel>().AddUsbSourceCommand;
            }
        }

        public RelayCommandGeneric<object> CloseCommand
        {
            get
            {
                return VMContainer.Get<MainViewModel>().CloseCommand;
            }
        }

        public RelayCommandGeneric<object> OpenInExplorerCommand
        {
            get
            {
                return VMContainer.Get<MainWindowViewModel>().OpenInExplorerCommand;
            }
        }

        public ActionWhenConnected ActionWhenConnected
        {
            get
            {
                return _actionWhenConnected;
            }
            set
            {
                // The source is stored under its volume label in KnownDrives, so drives with the
                // same label share one entry. The two labels derived from the action are refreshed
                // and the state is saved.
                SetProperty(ref _actionWhenConnected, value);
                var vm = VMContainer.Get<MainWindowViewModel>();
                InvokePropertyChanged("CleanButtonLabel");
                InvokePropertyChanged("IsCopyLabel");
                vm.KnownDrives[DriveName] = this;
                vm.SaveState(null);
            }
        }

        public string CleanButtonLabel
        {
            get
            {
                // Gives the not-connected text unless the drive is ready. Otherwise it gives the
                // drive name plus a copy or clean word, e.g. E:\ followed by the translated copy
                // text when the action is CleanWithoutDeleting.
                if (Drive == null || !Drive.IsReady) return AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.UsbFolder.NotConnected");
                if (ActionWhenConnected == ActionWhenConnected.CleanWithoutDeleting)
                {
                    return string.Format("{0} {1}", Drive.Name, AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.UsbFolder.Copy"));
                }
                else
                {
                    return string.Format("{0} {1}", Drive.Name, AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.UsbFolder.Clean"));
                }
            }
        }
        
        public string ShowSettingsForUSBXTooltip 
        {
            get
            {
                // The not-connected text appears only when no label is known and the drive is
                // absent; a known label is shown even while the drive is disconnected.
                if (string.IsNullOrWhiteSpace(DriveName))
                {
                    if (Drive == null || !Drive.IsReady) return AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.Vms.UsbFolder.ShowSettingsForNotConnectedDrive");
                }
                return string.Format(AbDefault.AbstractApplication.Language.GetTranslation("pccleaner.MainView.Folders.ShowSettingsForUsbSource"), DriveName);
            }
        }

        public string CurrentDriveLetter
        {
            get
            {
                // Filled lazily from the drive when empty; once set, it keeps the last letter even
                // after the drive goes away.
                if (string.IsNullOrWhiteSpace(_currentDriveLetter))
                    if (Drive != null && Drive.IsReady) _currentDriveLetter = Drive.Name;

                return _currentDriveLetter;
            }
            set
            {
                SetProperty(ref _currentDriveLetter, value);
                InvokePropertyChanged("CleanButtonLabel");
            }
        }

        public override string Path
        {
            get
            {
                // Null whenever the drive is missing or not ready; otherwise the root directory,
                // such as E:\.
                return IsEnabled ? Drive?.RootDirectory.FullName: null;
            }
        }

        public bool IsCopyLabel
        {
            get
            {
                if (ActionWhenConnected == ActionWhenConnected.CleanWithoutDeleting) return true;
                return false;
            }
        }

        public bool IsEnabled
        {
            get
            {
                if (Drive == null || !Drive.IsReady) return false;
                else
                    return true;
            }
        }

        public string DriveName
        {
            get
            {
                // While the drive is ready, the cached label is refreshed from it, so a saved
                // instance keeps showing its last known label when disconnected.
                if (Drive != null && Drive.IsReady) _driveName = Drive.VolumeLabel;
                return _driveName;
            }
            set
            {
                // When the drive is ready, setting DriveInfo.VolumeLabel renames the volume
                // itself, not only the cached text.
                if (Drive != null && Drive.IsReady) Drive.VolumeLabel = value;
                SetProperty(ref _driveName, value);
                InvokePropertyChanged("CleanButtonLabel");
            }
        }

        public string DriveFileSystem
        {
            get
            {
                return _driveFileSystem;
            }
            set
            {
                SetProperty(ref _driveFileSystem, value);
            }
        }

        public string DriveType
        {
            get
            {
                return _driveType;
            }
            set
            {
                SetProperty(ref _driveType, value);
            }
        }

        public long DriveSize
        {
            get
            {
                return _driveSize;
            }
            set
            {
                SetProperty(ref _driveSize, value);
            }
        }

        public bool IsInSources
        {
            get
            {
                if (VMContainer.Get<MainWindowViewModel>().Sources.Contains(this)) return true;
                return false;
            }
        }

        public DriveInfo Drive
        {
            get
            {
                return _drive;
            }
            internal set
            {
                // The letter is updated under the notification name Drive, and the properties that
                // depend on the drive are announced afterwards.
                SetProperty(ref _drive, value);
                if (value != null)
                    SetProperty(ref _currentDriveLetter, value.Name, "Drive");
                InvokePropertyChanged("CurrentDriveLetter");
                InvokePropertyChanged("IsEnabled");
                InvokePropertyChanged("Path");
            }
        }

        /// <summary>
        /// Matches only by file format and total size, e.g. NTFS with the same byte count. The
        /// label and letter are ignored, so two drives alike in both count as the same.
        /// </summary>
        internal bool IsDrive(DriveInfo d)
        {
            if (!d.IsReady) return false;
            return (DriveFileSystem == d.DriveFormat
                && DriveSize == d.TotalSize);
        }

        private void CleanSingleSourceAndClose(object obj)
        {
            VMContainer.Get<MainWindowViewModel>().CleanSingleSourceCommand.Execute(this);
            CloseCommand.Execute(null);
        }

        private void CleanSingleSourceWithoutDeletingAndClose(object obj)
        {
            VMContainer.Get<MainWindowViewModel>().CleanSingleSourceWithoutDeletingCommand.Execute(this);
            CloseCommand.Execute(null);
        }
    }
}
