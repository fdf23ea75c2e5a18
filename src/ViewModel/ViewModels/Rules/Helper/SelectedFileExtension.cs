/*
 * One entry of a file kind's extension list together with its tick states, shown upper-case after
 * a dot. Changing IsSelected saves the main window's state. Changing IsSelectedType first makes
 * every rule of the main window revalidate its conditions and actions, and then saves.
 */
using AbDefault;
using pccleaner.ViewModels;
using System;

namespace pccleaner.ViewModel.ViewModels.Rules.Helper
{
	[Serializable]
	public class SelectedFileExtension : SerializableBaseViewModel
	{
		private bool _isSelected = true;

		private bool _isSelectedType = true;

		private string _extensionName;

		public string ExtensionName
		{
			get
			{
				return this._extensionName;
			}
			set
			{
				base.SetProperty<string>(ref this._extensionName, value, "ExtensionName");
			}
		}

		public string ExtensionViewName
		{
			get
			{
				return "."+ _extensionName.ToUpper();
			}
		}

		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				base.SetProperty<bool>(ref this._isSelected, value, "IsSelected");
				VMContainer.Get<MainWindowViewModel>().SaveState();
			}
		}

		public bool IsSelectedType
		{
			get
			{
				return this._isSelectedType;
			}
			set
			{
				base.SetProperty<bool>(ref this._isSelectedType, value, "IsSelectedType");
				MainWindowViewModel mw = VMContainer.Get<MainWindowViewModel>();
				foreach(var rule in mw.Rules)
				{
					rule.TriggerConditionAndActionsValidation();
				}
				mw.SaveState();
			}
		}

		/// <summary>
		/// Writes the fields directly, so building many entries, as a list reset or a clone does,
		/// raises no notifications and triggers no saves.
		/// </summary>
		public SelectedFileExtension(string name, bool selected = true)
		{
			_isSelected = selected;
			_extensionName = name;
		}
    }
}
