/*
 * Matches an existing file whose creation time, in UTC, lies further back than the period that
 * ConditionString names in TimeSpans. It uses the same labels and periods as the last-write
 * condition, and ConditionString must equal one of the translated labels exactly. SelectedIndex
 * starts at 3 and is saved on every change, but Matches does not read it.
 */
using AbDefault;
using System;
using System.Collections.Generic;
using System.IO;

namespace pccleaner.ViewModel.ViewModels.Rules.Conditions
{
	[Serializable]
	public class CreatedMoreThanTimeAgoCondition : ConditionViewModel
	{
		private int _selectedIndex = 3;

		public string _validationIssuesText;

		public override string Description
		{
			get
			{
				return AbstractApplication.Language.GetTranslation("pccleaner.Vms.Rules.Conditions.CreatedSomeTimeAgoDescription");
			}
		}

		public Dictionary<string, TimeSpan> TimeSpans
		{
			get
			{
				// A new dictionary is built on each read, so the keys follow the language in use
				// at the moment Matches runs.
				return new Dictionary<string, TimeSpan>()
				{
					{ "5 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Minutes"), new TimeSpan(0, 0, 5, 0, 0)},
					{ "30 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Minutes"), new TimeSpan(0, 0, 30, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hour"), new TimeSpan(0, 1, 0, 0, 0)},
					{ "6 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hours"), new TimeSpan(0, 6, 0, 0, 0)},
					{ "12 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Hours"), new TimeSpan(0, 12, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Day"), new TimeSpan(1, 0, 0, 0, 0)},
					{ "3 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Days"), new TimeSpan(3, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Week"), new TimeSpan(7, 0, 0, 0, 0)},
					{ "2 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Weeks"), new TimeSpan(14, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Month"), new TimeSpan(30, 0, 0, 0, 0)},
					{ "6 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Months"), new TimeSpan(182, 0, 0, 0, 0)},
					{ "1 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Year"), new TimeSpan(365, 0, 0, 0, 0)},
					{ "2 " + AbstractApplication.Language.GetTranslation("pccleaner.Time.Years"), new TimeSpan(730, 0, 0, 0, 0)},
				};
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

		public override bool IsValid
		{
			get
			{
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
			// A blank path is turned away before FileInfo is built, so it never reaches the catch.
			if (string.IsNullOrWhiteSpace(filepath))
			{
				return false;
			}
			try
			{
				FileInfo fileInfo = new FileInfo(filepath);
				if (fileInfo.Exists)
				{
					// Example: the label "3 " plus the translated Days word selects 3 days, so a
					// file created 4 days ago matches and one created 2 days ago does not. A label
					// with no key throws KeyNotFoundException, and the empty catch turns that into
					// false.
					return DateTime.UtcNow - fileInfo.CreationTimeUtc > this.TimeSpans[ConditionString];
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}
}
