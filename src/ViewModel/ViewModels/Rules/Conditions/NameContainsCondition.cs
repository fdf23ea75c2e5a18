/*
 * Matches a file whose name, without its directory, contains ConditionString, ignoring case.
 * IsValid turns away a blank string, and Description shows the text once one is set.
 */
using AbDefault;
using System;
using System.IO;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class NameContainsCondition : ConditionViewModel
	{
		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				if (string.IsNullOrWhiteSpace(ConditionString))
				{
					return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.NameContainsDescription");
				}
				else
				{
					return string.Format(AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.NameContainsDescriptionFormat"), ConditionString);
				}
			}
		}

		public override bool IsValid
		{
			get
			{
				if (string.IsNullOrWhiteSpace(ConditionString))
				{
					ValidationIssuesText = AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.NameContainsValidation");
					return false;
				}
				return true;
			}
		}

		public override string ValidationIssuesText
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

		public override bool Matches(string filepath)
		{
			if (!string.IsNullOrWhiteSpace(filepath))
			{
				string fileName = Path.GetFileName(filepath).ToLowerInvariant();
				// Example: for C:\Docs\Invoice_old.pdf and ConditionString invoice, the lowered
				// name invoice_old.pdf contains it. IsValid is not checked here, and an empty
				// ConditionString is contained in every name.
				if (fileName.Contains(ConditionString.ToLowerInvariant()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Declared with new, so the save after setting happens only when the setter is reached
		/// through this class; a set through a ConditionViewModel reference runs the base property
		/// alone.
		/// </summary>
		public new string ConditionString
		{
			get
			{
				return base.ConditionString;
			}
			set
			{
				base.ConditionString = value;
				VMContainer.Get<MainWindowViewModel>().SaveState();
			}
		}
    }
}
