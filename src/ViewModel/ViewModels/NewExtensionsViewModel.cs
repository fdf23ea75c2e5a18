/*
 * Backs a dialog where the user enters file extensions, picks a category for each and commits the
 * choices into the category lists that file-kind rule conditions read. AddExtension normalizes the
 * text in ConditionString, drops duplicates, presets a category from the lists the extension
 * already appears in, and appends it to NewExtensionsView. Close moves every pending extension
 * into the list its SelectedIndex names, resets every CBFileKindCondition in the main window's
 * rules, and then raises ButtonClicked with OK. Cancel raises Cancel and changes no list.
 * AddExtension and EmptyList save the main window state after each change.
 */
using AbCommons.Commands;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using pccleaner.Helper;
using pccleaner.Properties;
using pccleaner.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using pccleaner.ViewModel.ViewModels.Rules.Conditions;
using pccleaner.ViewModel.ViewModels.Rules.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace pccleaner.ViewModel.ViewModels
{
    [Serializable]
    public class NewExtensionsViewModel : SerializableBaseViewModel, IAbMessageBoxResultCommand
    {
        /// <summary>
        /// Each read builds a new command object, so a binding gets a fresh instance whenever it
        /// reads the property again; the other commands below work the same way.
        /// </summary>
        public RelayCommandGeneric<Object> CloseCommand
        {
            get { return new RelayCommandGeneric<object>(Close, a => true); }
        }

        public RelayCommandGeneric<Object> AddExtensionCommand
        {
            get { return new RelayCommandGeneric<object>(AddExtension, a => true); }
        }
        public RelayCommandGeneric<Object> EmptyListCommand
        {
            // The command can execute only while at least one pending extension is listed.
            get { return new RelayCommandGeneric<object>(EmptyList, a => NewExtensionsView.Count > 0); }
        }
        public RelayCommandGeneric<Object> CancelCommand
        {
            get { return new RelayCommandGeneric<object>(Cancel, a => true); }
        }

        public int ZIndexMessageBoxPanel => 101;

        private List<FileExtensionViewModel> _newExtensions = new List<FileExtensionViewModel>();
        public List<FileExtensionViewModel> NewExtensions {
            get
            {
                return this._newExtensions;
            }
            set
            {
                this.SetProperty<List<FileExtensionViewModel>>(ref this._newExtensions, value, "NewExtensions");
            }
        }

        private ObservableCollection<FileExtensionViewModel> _newExtensionsView = new ObservableCollection<FileExtensionViewModel>();
        public ObservableCollection<FileExtensionViewModel> NewExtensionsView
        {
            get
            {
                // A null field is replaced on read with an empty collection, so AddExtension,
                // Close and IsListed can enumerate it and add to it without null checks.
                if (this._newExtensionsView == null)
                {
                    this._newExtensionsView = new ObservableCollection<FileExtensionViewModel>();
                }
                return this._newExtensionsView;
            }
            set
            {
                this.SetProperty<ObservableCollection<FileExtensionViewModel>>(ref this._newExtensionsView, value, "NewExtensionsView");
            }
        }

        private List<string> _ignoredExtensions = new List<string>();
        public List<string> IgnoredExtensions
        {
            get
            {
                return this._ignoredExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._ignoredExtensions, value, "IgnoredExtensions");
            }
        }

        private List<string> _imageExtensions;
        public List<string> ImageExtensions
        {
            get
            {
                // On first read the field is seeded with a copy of FileExtensionHelper.IMAGES, so
                // Close adds to and removes from this instance's list and not from the helper's
                // collection. A list already set through the setter is kept as it is, and the
                // other category getters follow the same pattern.
                if (_imageExtensions == null)
                {
                    _imageExtensions = new List<string>(FileExtensionHelper.IMAGES);
                }
                return this._imageExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._imageExtensions, value, "ImageExtensions");
            }
        }

        private List<string> _documentExtensions;
        public List<string> DocumentExtensions
        {
            get
            {
                if (_documentExtensions == null)
                {
                    _documentExtensions = new List<string>(FileExtensionHelper.DOCUMENTS);
                }
                return this._documentExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._documentExtensions, value, "DocumentExtensions");
            }
        }

        private List<string> _audioExtensions;
        public List<string> AudioExtensions
        {
            get
            {
                if (_audioExtensions == null)
                {
                    _audioExtensions = new List<string>(FileExtensionHelper.AUDIOS);
                }
                return this._audioExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._audioExtensions, value, "AudioExtensions");
            }
        }

        private List<string> _videoExtensions;
        public List<string> VideoExtensions
        {
            get
            {
                if (_videoExtensions == null)
                {
                    _videoExtensions = new List<string>(FileExtensionHelper.VIDEOS);
                }
                return this._videoExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._videoExtensions, value, "VideoExtensions");
            }
        }

        private List<string> _miscExtensions;
        public List<string> MiscExtensions
        {
            get
            {
                if (_miscExtensions == null)
                {
                    _miscExtensions = new List<string>(FileExtensionHelper.MISCS);
                }
                return this._miscExtensions;
            }
            set
            {
                this.SetProperty<List<string>>(ref this._miscExtensions, value, "MiscExtensions");
            }
        }

        /// <summary>
        /// Handlers are not serialized with the view model.
        /// </summary>
        [field: NonSerialized]
        public event ButtonClicked ButtonClicked;

        /// <summary>
        /// Subscribing through the message-box interface also hooks the handler to the main
        /// window's ButtonClicked, and unsubscribing removes it from both.
        /// </summary>
        event ButtonClicked IAbMessageBoxResultCommand.ButtonClicked
        {
            add { VMContainer.Get<MainWindowViewModel>().ButtonClicked += value; ButtonClicked += value; }
            remove { VMContainer.Get<MainWindowViewModel>().ButtonClicked -= value; ButtonClicked -= value; }
        }

        private string _conditionString;
        public string ConditionString {
            get {
                return this._conditionString;
            }
            set {
                this.SetProperty<string>(ref this._conditionString, value, "ConditionString");
            }
        }

        /// <summary>
        /// Clears the ignored list, NewExtensions and every pending entry, then saves. The image,
        /// document, video, audio and misc lists keep their contents.
        /// </summary>
        private void EmptyList(Object obj)
        {
            this.IgnoredExtensions.Clear();
            this.NewExtensions.Clear();
            this.NewExtensionsView.Clear();

            VMContainer.Get<MainWindowViewModel>().SaveState();
        }

        private void AddExtension(Object obj)
        {
            // Blank input returns without clearing ConditionString. For example, "  .PNG " trims
            // to ".PNG" and then loses its dot to become "PNG". A lone "." becomes empty and is
            // rejected at the third check.
            if (String.IsNullOrWhiteSpace(ConditionString))
            {
                return;
            }

            string extension = ConditionString.Trim();

            if (String.IsNullOrWhiteSpace(extension))
            {
                return;
            }

            // Only one leading dot is removed, so "..png" is kept as ".png".
            if (extension.StartsWith("."))
            {
                extension = extension.Substring(1);
            }

            if (String.IsNullOrWhiteSpace(extension))
            {
                return;
            }

            var newExtensionViewModel = new FileExtensionViewModel(extension);

            // This duplicate check lowercases both sides, so "PNG" entered after "png" is dropped.
            // The input box is cleared, but nothing is added or saved.
            foreach (var pendingExtension in NewExtensionsView)
                if (!String.IsNullOrWhiteSpace(pendingExtension.Extension))
                    if (pendingExtension.Extension.ToLowerInvariant() == newExtensionViewModel.Extension.ToLowerInvariant())
                    {
                        this.ConditionString = "";
                        return;
                    }

            // These checks compare case-sensitively, so "JPG" matches only if it is stored in that
            // case. The indexes follow Close's switch (0 ignored, 1 image, 2 document, 3 video, 4
            // audio), and misc also maps to 0. When several lists hold the extension, the last
            // matching check decides. An extension found only in DocumentExtensions gets 2.
            if (IsListed(extension))
            {
                if (IgnoredExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 0;

                if (ImageExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 1;

                if (DocumentExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 2;

                if (VideoExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 3;

                if (AudioExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 4;

                if (MiscExtensions.Contains(extension))
                    newExtensionViewModel.SelectedIndex = 0;
            }

            // The entry goes only into the view collection and stays pending until Close commits
            // it to a category list.
            NewExtensionsView.Add(newExtensionViewModel);
            this.ConditionString = "";

            VMContainer.Get<MainWindowViewModel>().SaveState();
        }

        /// <summary>
        /// Raises Cancel to subscribers. The pending entries stay in NewExtensionsView, and no
        /// category list changes.
        /// </summary>
        private void Cancel(Object obj)
        {
            Console.WriteLine("Cancel");
            ButtonClicked?.Invoke(MessageBoxResult.Cancel, new MessageBoxResultArgs(MessageBoxResult.Cancel));
        }

        /// <summary>
        /// First reclassifies every pending extension, then resets the rule conditions while the
        /// lists already hold the new choices, and only then reports OK.
        /// </summary>
        private void Close(Object obj)
        {
            foreach (FileExtensionViewModel ext in NewExtensionsView)
            {
                // The extension is removed from the ignored, image, document, video and audio
                // lists before being added to one of them, so reclassifying moves it instead of
                // duplicating it. List.Remove drops only the first occurrence.
                if (IgnoredExtensions.Contains(ext.Extension))
                {
                    IgnoredExtensions.Remove(ext.Extension);
                }

                if (ImageExtensions.Contains(ext.Extension))
                {
                    ImageExtensions.Remove(ext.Extension);
                }

                if (DocumentExtensions.Contains(ext.Extension))
                {
                    DocumentExtensions.Remove(ext.Extension);
                }

                if (VideoExtensions.Contains(ext.Extension))
                {
                    VideoExtensions.Remove(ext.Extension);
                }

                if (AudioExtensions.Contains(ext.Extension))
                {
                    AudioExtensions.Remove(ext.Extension);
                }

                // For example, "webp" with SelectedIndex 1 is removed from any of the five lists
                // and appended to ImageExtensions. With index 5, or any value outside 0 to 5, it
                // is only removed.
                switch (ext.SelectedIndex)
                {
                    case 0:
                        IgnoredExtensions.Add(ext.Extension);
                        break;
                    case 1:
                        ImageExtensions.Add(ext.Extension);
                        break;
                    case 2:
                        DocumentExtensions.Add(ext.Extension);
                        break;
                    case 3:
                        VideoExtensions.Add(ext.Extension);
                        break;
                    case 4:
                        AudioExtensions.Add(ext.Extension);
                        break;
                    case 5:
                        //ignore
                        break;
                }
            }

            // Only CBFileKindCondition instances are reset, across every rule of the main window.
            // Other condition kinds are skipped.
            foreach (RuleViewModel r in VMContainer.Get<MainWindowViewModel>().Rules)
            {
                foreach (ConditionViewModel c in r.Conditions)
                {
                    if (c is CBFileKindCondition)
                    {
                        (c as CBFileKindCondition).ResetFileTypes();
                    }
                }
            }

            Console.WriteLine("Close");
            ButtonClicked?.Invoke(MessageBoxResult.OK, new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        /// <summary>
        /// Checks pending entries by exact, case-sensitive match first, then checks every category
        /// list, including misc and ignored. AddExtension uses the result only to decide whether to
        /// preset a category.
        /// </summary>
        internal bool IsListed(string extension)
        {
            foreach (FileExtensionViewModel ext in NewExtensionsView)
            {
                if (extension == ext.Extension)
                {
                    return true;
                }
            }

            return DocumentExtensions.Contains(extension) ||
                ImageExtensions.Contains(extension) ||
                AudioExtensions.Contains(extension) ||
                VideoExtensions.Contains(extension) ||
                MiscExtensions.Contains(extension) ||
                IgnoredExtensions.Contains(extension);
        }
    }
}
