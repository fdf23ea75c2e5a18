/*
 * A condition that matches no file and reports itself invalid on every check.
 */
using AbDefault;
using System;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class CreatedAfterCondition : ConditionViewModel
	{
		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.CreatedAfter.Description");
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

		public override bool IsValid
		{
			get
			{
				// Each read of IsValid stores the translated tooltip text in ValidationIssuesText
				// through SetProperty before answering false.
				ValidationIssuesText = AbstractApplication.Language.GetTranslation("pccleaner.RuleView.Conditions.CreatedAfter.Tooltip");
				return false;
			}
		}

		public override bool Matches(string filepath)
		{
			return false;
		}
	}
}
