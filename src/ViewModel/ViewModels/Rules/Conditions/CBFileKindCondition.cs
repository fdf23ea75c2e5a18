/*
 * Matches a file when its extension is one of the ticked entries in a list built for the chosen
 * file kind. SelectedIndex picks the kind, and construction and every change of it go through
 * ResetFileTypes. That method refills SelectedFileExtensions from GetFileExtensions with every
 * entry ticked, so earlier ticks are lost. The names come from the registered main window's lists,
 * or from the built-in FileExtensionHelper arrays while none is registered. Matches compares the
 * path's extension with the ticked entries, and CheckAll ticks or unticks them all at once.
 */
using AbCommons.Commands;
using AbDefault;
using pccleaner.Helper;
using pccleaner.Helper.Collections;
using pccleaner.Model;
using pccleaner.Model.Enums;
using pccleaner.ViewModel.ViewModels.Rules.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class CBFileKindCondition : ConditionViewModel
	{
		private SerializableThreadSafeObservableCollection<SelectedFileExtension> _selectedFileExtensions = new SerializableThreadSafeObservableCollection<SelectedFileExtension>();

		private bool _expertSettingsVisible;

		/// <summary>
		/// True unless a constructor passes false; Initialize writes this field directly, so no
		/// change notification is raised during construction.
		/// </summary>
		private bool _free = true;

		private int _selectedIndex;

		public string _validationIssuesText;

		/// <summary>
		/// A new command is built on each read; it can always run and only toggles
		/// ExpertSettingsVisible.
		/// </summary>
		public RelayCommandGeneric<object> ShowFileKindsCommand
		{
			get
			{
				return new RelayCommandGeneric<object>(ShowFileKinds, (object a) => { return true; });
			}
		}

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.FileTypeConditions") + ":";
			}
		}

		private void ShowFileKinds(object obj)
		{
			ExpertSettingsVisible = !ExpertSettingsVisible;
		}

		public SerializableThreadSafeObservableCollection<SelectedFileExtension> SelectedFileExtensions
		{
			get
			{
				// A null list is never handed out: ResetFileTypes recreates it and fills it for
				// the current kind before the getter returns it.
				if (_selectedFileExtensions == null)
				{
					ResetFileTypes();
				}
				return this._selectedFileExtensions;
			}
			set
			{
				base.SetProperty<SerializableThreadSafeObservableCollection<SelectedFileExtension>>(ref this._selectedFileExtensions, value, "SelectedFileExtensions");
			}
		}

		public bool ExpertSettingsVisible
		{
			get
			{
				return this._expertSettingsVisible;
			}
			set
			{
				base.SetProperty<bool>(ref this._expertSettingsVisible, value, "ExpertSettingsVisible");
			}
		}

		public bool CheckAll
		{
			get
			{
				// True only when every entry is ticked, so an empty list gives true.
				bool retVal = true;
				foreach (SelectedFileExtension extension in SelectedFileExtensions)
				{
					if (!extension.IsSelected)
					{
						retVal = false;
					}
				}
				return retVal;
			}
			set
			{
				// Each IsSelected setter already saves on its own; raising CheckAll afterwards
				// makes bindings read the recomputed getter.
				foreach (SelectedFileExtension extension in SelectedFileExtensions)
				{
					extension.IsSelected = value;
				}
				VMContainer.Get<MainWindowViewModel>()?.SaveState();
				InvokePropertyChanged("CheckAll");
			}
		}

		public bool Free
		{
			get
			{
				return this._free;
			}
			set
			{
				base.SetProperty<bool>(ref this._free, value, "Free");
			}
		}

		public int SelectedIndex
		{
			get
			{
				return this._selectedIndex;
			}
			set
			{
				base.SetProperty<int>(ref this._selectedIndex, value, "SelectedIndex");
				// Changing the kind discards the current list and its ticks and rebuilds it for
				// the new index; the save is skipped while no main window is registered.
				this.ResetFileTypes();
				VMContainer.Get<MainWindowViewModel>()?.SaveState();
			}
		}

		public List<string> FileKinds
		{
			get
			{
                // Built anew on each read, so the labels follow the current language.
                return new List<string>()
					{
						AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Document"),
						AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Picture"),
						AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Audio"),
						AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Video"),
						AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Misc"),
						
					};
			}
		}

		public CBFileKindCondition(bool free = true, bool enabledExtensions = true)
		{
			Initialize(free, enabledExtensions);
		}

		/// <summary>
		/// A call with no arguments binds to this constructor rather than to the one whose
		/// parameters are all optional.
		/// </summary>
		public CBFileKindCondition()
		{
			Initialize(true, true);
		}

		public CBFileKindCondition(FileKind type, bool free = true, bool enabledExtensions = true)
		{
			// SelectedIndex is set first so that the reset inside Initialize builds the list for
			// the given kind; the setter has already reset and saved once, so the list is built
			// twice.
			SelectedIndex = (int)type;
			Initialize(free, enabledExtensions);
		}

		/// <summary>
		/// Takes free; enabledExtensions is not used.
		/// </summary>
		public void Initialize(bool free = true, bool enabledExtensions = true)
		{
			_free = free;
			ResetFileTypes();
		}

		/// <summary>
		/// Index follows the FileKinds order: 0 document, 1 picture, 2 audio, 3 video, 4 misc; any
		/// other index yields an empty list. Falls back to the built-in lists while no main window
		/// is registered.
		/// </summary>
		public List<string> GetFileExtensions()
		{
			switch (SelectedIndex)
			{
				case (int)FileKind.Document:
				{
					MainWindowViewModel mainWindow = VMContainer.Get<MainWindowViewModel>();
					if (mainWindow == null)
					{
						return FileExtensionHelper.DOCUMENTS.ToList();
					}
					return mainWindow.Extensions.DocumentExtensions;
				}

				case (int)FileKind.Image:
				{
					MainWindowViewModel mainWindow = VMContainer.Get<MainWindowViewModel>();
					if (mainWindow == null)
					{
						return FileExtensionHelper.IMAGES.ToList();
					}
					return mainWindow.Extensions.ImageExtensions;
				}

				case (int)FileKind.Audio:
				{
					MainWindowViewModel mainWindow = VMContainer.Get<MainWindowViewModel>();
					if (mainWindow == null)
					{
						return FileExtensionHelper.AUDIOS.ToList();
					}
					return mainWindow.Extensions.AudioExtensions;
				}

				case (int)FileKind.Video:
				{
					MainWindowViewModel mainWindow = VMContainer.Get<MainWindowViewModel>();
					if (mainWindow == null)
					{
						return FileExtensionHelper.VIDEOS.ToList();
					}
					return mainWindow.Extensions.VideoExtensions;
				}

				case (int)FileKind.Misc:
				{
					MainWindowViewModel mainWindow = VMContainer.Get<MainWindowViewModel>();
					if (mainWindow == null)
					{
						return FileExtensionHelper.MISCS.ToList();
					}
					return mainWindow.Extensions.MiscExtensions;
				}

				default:
					return new List<string> { };
			}
		}

		internal void ResetFileTypes()
		{
			// The field is checked here rather than through the getter, because the getter calls
			// this method when the field is null and the two would call each other without end.
			if (_selectedFileExtensions == null)
			{
				_selectedFileExtensions = new SerializableThreadSafeObservableCollection<SelectedFileExtension>();
			}
			SelectedFileExtensions.Clear();
			var fileExtensions = GetFileExtensions();
			foreach (string name in fileExtensions)
			{
				var extension = new SelectedFileExtension(name);
				// An entry that the collection already reports as contained is not added; its name
				// goes to the console instead.
				if (!SelectedFileExtensions.Contains(extension))
				{
					SelectedFileExtensions.Add(extension);
				}
				else
				{
					Console.WriteLine("double extension in list: " + name);
				}
			}
			// Raised after the refill so that bindings read the whole list again.
			InvokePropertyChanged("SelectedFileExtensions");
		}

		public override bool Matches(string filepath)
		{

			// IsValid is always true here, so only a null, empty or white-space path is turned
			// away up front.
			if (!IsValid || string.IsNullOrWhiteSpace(filepath))
			{
				return false;
			}

			try
			{
				foreach (SelectedFileExtension s in SelectedFileExtensions)
				{
					if (s.IsSelected)
					{
						// Example: for Report.PDF the extension .PDF becomes pdf, which equals a
						// ticked entry named pdf or PDF; a path without an extension gives an
						// empty string.
						if (Path.GetExtension(filepath).Trim(new char[] { '.' }).ToLower() == s.ExtensionName.ToLower())
						{
							return true;
						}
					}
				}
			}
			catch (InvalidOperationException e)
			{
				// An InvalidOperationException while walking the list is logged, if a log exists,
				// and the file then counts as not matching.
				AbstractApplication.Log?.Error(e);
			}

			return false;
		}

		/// <summary>
		/// The copy gets its own extension list with the same ticks.
		/// </summary>
		public override ConditionViewModel Clone()
		{
			var copy = (CBFileKindCondition)base.Clone();
			copy._selectedFileExtensions = new SerializableThreadSafeObservableCollection<SelectedFileExtension>();
			foreach (SelectedFileExtension extension in SelectedFileExtensions)
			{
				// Built with the constructor, which writes the fields directly, so copying neither
				// saves state nor raises notifications on the entries.
				copy._selectedFileExtensions.Add(new SelectedFileExtension(extension.ExtensionName, extension.IsSelected));
			}
			return copy;
		}

		public string ValidationIssuesText
		{
			get
			{
				return this._validationIssuesText;
			}
			set
			{
				base.SetProperty<string>(ref this._validationIssuesText, value, "ValidationIssuesText");
			}
		}

		public override bool IsValid
		{
			get
			{
				// Always valid, so Matches depends only on the path and the ticks.
				return true;
			}
		}
	}
}
