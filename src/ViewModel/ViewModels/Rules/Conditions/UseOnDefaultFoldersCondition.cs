/*
 * A condition that is always valid and matches every path it is given, whatever
 * IncludeSubdirectories holds. Its Description is fixed German text with no translation lookup.
 */
using AbDefault;
using System;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class UseOnDefaultFoldersCondition : ConditionViewModel
	{
		private bool _includeSubdirectories;

		public override string Description
		{
			get
			{
				return "Bedingung, dass die Datei in einem der Standardordner liegen soll";
			}
		}

		public bool IncludeSubdirectories
		{
			get
			{
				return this._includeSubdirectories;
			}
			set
			{
				base.SetProperty<bool>(ref this._includeSubdirectories, value, "IncludeSubdirectories");
			}
        }

		public override bool IsValid
		{
			get
			{
				return true;
			}
		}

		public override bool Matches(string filepath)
		{
            return true;
		}
	}
}
