/*
 * Holds one extension name for a view and shows it upper-case after a dot, so pdf is displayed as
 * .PDF. Equality compares Extension with string ==, which is ordinal and case-sensitive, and each
 * change of SelectedIndex is saved through the main window.
 */
using AbDefault;
using pccleaner.ViewModels;
using System;

namespace pccleaner.ViewModel.ViewModels.Rules.Helper
{
	[Serializable]
	public class FileExtensionViewModel : SerializableBaseViewModel, IEquatable<FileExtensionViewModel>
	{
		private string _extension;

		private int _selectedIndex;

		public string Extension
		{
			get
			{
				return this._extension;
			}
			set
			{
				base.SetProperty<string>(ref this._extension, value, "Extension");
			}
		}

		public string ExtensionViewName
		{
			get
			{
				return "." + _extension.ToUpper();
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
				VMContainer.Get<MainWindowViewModel>().SaveState();
			}
		}

		public bool Equals(FileExtensionViewModel other)
		{
			return this.Extension == other.Extension;
		}

		public FileExtensionViewModel(string name)
		{
			_extension = name;
		}
	}
}
